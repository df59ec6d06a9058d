/*
 * Drives the SiliBili menu through Play's command helpers: choosing a hero, finding and cycling
 * the language, quitting, the rate prompt and the story. Button state is checked through the name
 * of each GUITexture's texture, and saved choices through PlayerPrefs and GlobalVars.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void ChoosingAHeroThemesTheMenuAndGoesToThePlanets()
    {
        // Equip prefs are kept per hero, so choosing Sili must copy SiliHammerEquip=2 and
        // SiliShieldEquip=3 into hammerName and shieldName.
        Program.Start("SiliBili", "--pref", "SiliHammerEquip=2", "--pref", "SiliShieldEquip=3");
        Do("wait 0.1", "click next");
        Assert.Equal("SiliBili", Application.loadedLevelName);

        // Choosing Bili switches the buttons to b-prefixed textures and sets Bili's y scale to 0.5
        // × 1.13 = 0.565. Choosing Sili shrinks Bili to 0.3 in x.
        Do("click bili", "wait 1");
        Assert.Equal("bnext", Texture("next"));
        Assert.Equal("bstory", Texture("story"));
        Assert.Equal(0.5f * 1.13f, Find("bili").transform.localScale.y, 3);

        Do("click sili", "wait 1");
        Assert.Equal(0.3f, Find("bili").transform.localScale.x, 3);
        Do("click next");
        Assert.Equal("Sili", PlayerPrefs.GetString("silibili"));
        Assert.Equal("Sili", GlobalVars.playerName);
        Assert.Equal(2, GlobalVars.hammerName);
        Assert.Equal(3, GlobalVars.shieldName);
        Assert.Equal("Planets", Application.loadedLevelName);
    }

    [Fact]
    public void TappingTheChosenHeroAgainAlsoStarts()
    {
        Program.Start("SiliBili", "--pref", "silibili=Bili", "--pref", "BiliShieldEquip=1");
        // With Bili already stored, one click on bili goes straight to Planets.
        Do("wait 0.1", "click bili", "wait 0.1");
        Assert.Equal("Planets", Application.loadedLevelName);
        Assert.Equal(1, GlobalVars.shieldName);
    }

    [Theory]
    [InlineData("Russian", "ru", "brussian")]
    [InlineData("French", "en", "benglish")]
    public void FirstRunTakesTheSystemLanguage(string system, string lang, string texture)
    {
        Program.Start("SiliBili", "--lang", system);
        Do("wait 0.1");
        Assert.Equal(lang, GlobalVars.lang);
        Assert.Equal(lang, PlayerPrefs.GetString("lang"));
        Assert.Equal(texture, Texture("lang"));
    }

    [Fact]
    public void LanguageButtonCyclesAndIsStored()
    {
        Program.Start("SiliBili", "--pref", "lang=en", "--pref", "silibili=Sili", "--lang", "Russian");
        Do("wait 0.1");
        // A stored lang=en overrides the Russian system language. With Sili chosen, the textures
        // take the s prefix, and six clicks run through the list back to en, which is stored.
        var seen = Enumerable.Range(0, 6).Select(_ => { Do("click lang"); return GlobalVars.lang + " " + Texture("lang"); });
        Assert.Equal(new[] { "es sespanol", "cn schinese", "ru srussian", "pr sportugues", "it sitaliano", "en senglish" }, seen.ToArray());
        Assert.Equal("en", PlayerPrefs.GetString("lang"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Program.Start("SiliBili");
        Do("wait 0.1", "key escape");
        Assert.True(Application.quit);
    }

    [Fact]
    public void RatePromptAfterThreeVisitsInTheLanguage()
    {
        // RateIt=3 shows the short Spanish prompt in place of the hero buttons.
        Program.Start("SiliBili", "--pref", "RateIt=3", "--pref", "lang=es");
        Do("wait 0.1");
        Assert.Null(Find("sili"));
        Assert.StartsWith("Parece que estás disfrutando", Find("rate").guiText.text);
    }

    [Fact]
    public void FullRatePromptOnceAfterAHeroFinished()
    {
        // A finished hero together with RateIt=5 gives the full prompt once, recorded as Once=1.
        // The next load shows the short prompt.
        Program.Start("SiliBili", "--pref", "FinishBili=1", "--pref", "RateIt=5");
        Do("wait 0.1");
        Assert.StartsWith("Congratulations!", Find("rate").guiText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Once"));

        Do("load SiliBili", "wait 0.1");
        Assert.StartsWith("Looks you are enjoying", Find("rate").guiText.text);
    }

    [Fact]
    public void RateOkOpensTheChosenStorePage()
    {
        Program.Start("SiliBili", "--pref", "RateIt=3");
        // OK opens the store page once, stores -1 and removes the prompt, so the menu shows again.
        Do("wait 0.1", "click ok", "wait 0.1");
        Assert.Equal(new[] { "market://details?id=com.sili.bili.lite" }, Application.openedURLs);
        Assert.Equal(-1, PlayerPrefs.GetInt("RateIt"));
        Assert.Null(Find("RateIt(Clone)"));
        Assert.NotNull(Find("sili"));
    }

    [Fact]
    public void RateCancelStoresZeroAndShowsTheMenu()
    {
        Program.Start("SiliBili", "--pref", "RateIt=4");
        // Cancel opens nothing and stores 0.
        Do("wait 0.1", "click cancel", "wait 0.1");
        Assert.Empty(Application.openedURLs);
        Assert.Equal(0, PlayerPrefs.GetInt("RateIt"));
        Assert.NotNull(Find("next"));
    }

    [Fact]
    public void StoryRisesLineByLineAndCloses()
    {
        Program.Start("SiliBili", "--pref", "lang=it");
        // After 1.5 s two Italian story lines are shown, the first above the second. Close
        // destroys the StoryManager clone and brings the hero buttons back.
        Do("wait 0.1", "click story", "wait 1.5");
        Assert.Null(Find("sili"));
        var lines = UnityEngine.Object.FindObjectsOfType<TextMesh>();
        Assert.Equal(new[] { "Lontano lontano, due piccoli pianeti", "galleggiano vicini nel buio." }, lines.Select(l => l.text));
        Assert.True(lines[0].transform.position.y > lines[1].transform.position.y);

        Do("click close", "wait 0.1");
        Assert.Null(Find("StoryManager(Clone)"));
        Assert.NotNull(Find("sili"));
    }
}
