/*
 * Checks the Jungull level map: which level markers exist for a stored progress value, which level
 * the planet turns to face, tapping, dragging and the flag, and the map's buttons. A level counts
 * as faced when its marker lies within 0.05 of (0, 0, -1.5).
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlanetTests : Play
{
    /// The level turned to the camera: the front of the planet, (0, 0, -1.5).
    static bool InFront(string level)
    {
        return Vector3.Distance(Find(level).transform.position, new Vector3(0, 0, -1.5f)) < 0.05f;
    }

    [Fact]
    public void LevelsShowUpToTheLastOneWhosePathLeadsToItAndItPulses()
    {
        // LastLevelPalma=3 makes Level13 the last level. At 0.1 s it is still missing while
        // klevel3 grows: the child counts, parent included, are 2, 3, 4 and 4 over 0.2 s steps.
        // Nothing past it exists.
        Program.Start("Jungull", "--pref", "LastLevelPalma=3");
        Do("wait 0.1");
        Assert.Null(Find("Level13"));
        Assert.NotNull(Find("klevel3"));
        var shown = Enumerable.Range(0, 4).Select(_ => { Do("wait 0.2"); return Find("klevel3").GetComponentsInChildren<Transform>().Length; });
        Assert.Equal(new[] { 2, 3, 4, 4 }, shown);
        Assert.All(new[] { "Level14", "Level15", "Level16", "Level17", "Level18", "Level19", "klevel4" }, n => Assert.Null(Find(n)));

        Assert.NotNull(Find("Level11"));
        Assert.NotNull(Find("Level12"));
        // Over thirty 0.02 s samples Level13 must pulse above a scale of 1.1 and be faced.
        var sizes = Enumerable.Range(0, 30).Select(_ => { Do("wait 0.02"); return Find("Level13").transform.localScale.x; });
        Assert.True(sizes.Max() > 1.1f);
        Assert.True(InFront("Level13"));
    }

    [Fact]
    public void WithNoProgressLevelOneIsTheLast()
    {
        // With no progress, 1 is stored and Level11 is faced.
        Program.Start("Jungull");
        Do("wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("LastLevelPalma"));
        Assert.Null(Find("Level12"));
        Assert.True(InFront("Level11"));
    }

    [Fact]
    public void AnotherPlanetReadsLastLevelLava()
    {
        // planetName is set to Lava before the start, so LastLevelLava=2 chooses Level12 and
        // LastLevelPalma=5 is ignored.
        GlobalVars.planetName = "Lava";
        Program.Start("Jungull", "--pref", "LastLevelLava=2", "--pref", "LastLevelPalma=5");
        Do("wait 2.5", "click PlayBili(Clone)");
        Assert.Equal("Level12", GlobalVars.loadingLevel);
    }

    [Fact]
    public void AnUnplayedBonusLevelBecomesTheCurrentOne()
    {
        // With LastLevelPalma=4, Level14 is shown but Level18, the unplayed bonus level, is faced.
        Program.Start("Jungull", "--pref", "LastLevelPalma=4");
        Do("wait 2");
        Assert.NotNull(Find("Level14"));
        Assert.Null(Find("Level15"));
        Assert.True(InFront("Level18"));
    }

    [Fact]
    public void TappingALevelTurnsToItAndPlayLoadsIt()
    {
        Program.Start("SiliBili", "--pref", "silibili=Sili", "--pref", "LastLevelPalma=3");
        // Tapping Level12 hides the Play button during the turn and lights the flag at 0.5 with
        // Sili's sflag texture. After the turn, Play sets loadingLevel and opens the Loading
        // scene.
        Do("load Jungull", "wait 2.5", "click Level12", "wait 0.5");
        Assert.Null(Find("PlaySili(Clone)"));
        Assert.Equal(0.5f, Find("flag").guiTexture.color.a);
        Assert.Equal("sflag", Texture("flag"));

        Do("wait 1.5");
        Assert.True(InFront("Level12"));
        Do("click PlaySili(Clone)", "wait 0.1");
        Assert.Equal("Level12", GlobalVars.loadingLevel);
        Assert.Equal("Loading", Application.loadedLevelName);
    }

    [Fact]
    public void TheFlagTurnsBackToTheLastLevel()
    {
        Program.Start("Jungull", "--pref", "LastLevelPalma=3");
        // After Level11 has been picked, the flag turns back to Level13 and dims to 0.2 with the
        // plain texture.
        Do("wait 2", "click Level11", "wait 2", "click flag", "wait 2");
        Assert.True(InFront("Level13"));
        Assert.Equal(0.2f, Find("flag").guiTexture.color.a);
        Assert.Equal("flag", Texture("flag"));
    }

    [Fact]
    public void BackAndShopLoadTheirScenes()
    {
        Program.Start("Jungull");
        Do("wait 0.1", "click shop", "wait 0.1");
        Assert.Equal("Shop", Application.loadedLevelName);
        Do("load Jungull", "wait 0.1", "click back", "wait 0.1");
        Assert.Equal("Planets", Application.loadedLevelName);
    }

    [Fact]
    public void ModeSwitchesAndIsStored()
    {
        Program.Start("Jungull");
        Do("wait 0.1", "click mode");
        Assert.True(GlobalVars.gameMode);
        Assert.Equal(1, PlayerPrefs.GetInt("GameMode"));
        Assert.Equal("bnormal", Texture("mode"));
        Do("click mode");
        Assert.Equal(0, PlayerPrefs.GetInt("GameMode"));
        Assert.Equal("beasy", Texture("mode"));
    }

    [Fact]
    public void ADragSpinsThePivotAndLightsTheFlag()
    {
        Program.Start("Jungull");
        // The two drags leave the pivot at 30 degrees of yaw, with no Play button and the flag at
        // 0.5.
        Do("wait 2", "touch DragZone", "drag 60 0", "drag 30 0", "wait 1");
        Assert.Equal(30f, Find("pivot").transform.eulerAngles.y, 1);
        Assert.Null(Find("PlayBili(Clone)"));
        Assert.Equal(0.5f, Find("flag").guiTexture.color.a);
    }

    [Fact]
    public void TheBannerShowsAndThePlecaMovesDown()
    {
        Program.Start("Jungull");
        Do("wait 0.1");
        // The map shows the banner and lowers the pleca to y = -0.1.
        Assert.Contains("AdMob hideBanner(False)", Engine.log);
        Assert.Equal(-0.1f, Find("pleca").transform.position.y);
    }
}
