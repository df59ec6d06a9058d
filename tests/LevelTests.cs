/*
 * Plays whole levels through the host's command interface and checks camera, hero and game-flow
 * rules. These cover the camera's spawn and follow bounds, scripted moves, teleport, the bonus
 * timer, HUD, moving and hitting, damage and power-ups, death, pause and the finishing door. Most
 * tests go through Play.Level, which picks Bili, loads the level and waits 6 s for the walk-in, so
 * every wait below counts from after that. Results are read back from GlobalVars, PlayerPrefs and
 * scene objects found by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
    static Transform Camera { get { return UnityEngine.Camera.main.transform; } }
    /// <summary>
    /// The damage flash is read as the _TintColor alpha of this material on the main camera's
    /// Sidescroll component.
    /// </summary>
    static Material Flash { get { return UnityEngine.Camera.main.GetComponent<Sidescroll>().flash; } }

    [Fact]
    public void CameraSpawnsTheHeroAndFollowsWithinBounds()
    {
        // RateIt goes from 1 to 2 across the menu and level load, and the hero spawns at about x =
        // -0.9.
        Level("Level12", "--pref", "RateIt=1");
        Assert.Equal(2, PlayerPrefs.GetInt("RateIt"));
        Assert.Equal(-0.9f, Hero.position.x, 1);
        Do("axis Horizontal 1", "wait 2");
        Assert.True(Camera.position.x > 5);
        Assert.True(Camera.position.z <= -6);
        // With the hero moved far left to x = -30, the camera must stop at its left bound, x = -2.
        Hero.position = new Vector3(-30, 0, 0);
        Do("axis Horizontal 0", "wait 3");
        Assert.Equal(-2, Camera.position.x, 2);
    }

    [Fact]
    public void ScriptedMoveVisitsItsPointAndHandsBack()
    {
        Level("Level12");
        // Action4 is started through a message. At 5 s the scripted move holds control and the
        // camera is past x = 10. By 11 s control is handed back and the camera is near the start
        // again.
        Find("ActionManager").SendMessage("ActionManager", "Action4");
        Do("wait 5");
        Assert.True(GlobalVars.inAction);
        Assert.True(Camera.position.x > 10);
        Do("wait 6");
        Assert.False(GlobalVars.inAction);
        Assert.True(Camera.position.x < 2);
    }

    [Fact]
    public void TeleportFliesTheCameraAndMovesTheHero()
    {
        Level("Level12");
        // Walking right for 3.5 s reaches the teleport. 3 s after stopping, the hero stands at x =
        // 60 with no action running.
        Do("axis Horizontal 1", "wait 3.5", "axis Horizontal 0", "wait 3");
        Assert.True(GlobalVars.teleport);
        Assert.Equal(60, Hero.position.x, 0);
        Assert.False(GlobalVars.inAction);
    }

    [Fact]
    public void BonusTimerCountsDownBlinksAndFinishes()
    {
        // Level18 starts at 3 and must be stored as 4 after the finish.
        Level("Level18", "--pref", "Level18=3", "--pref", "Money=7");
        var timer = Find("Timer(Clone)").guiText;
        // The timer starts at 00:5x. Minus the 51.5 s waited, it shows 00:0x, and the blink must
        // blank the text in at least one of six quarter-second samples.
        Assert.StartsWith("00:5", timer.text);
        Do("wait 50");
        var blink = Enumerable.Range(0, 6).Select(_ => { Do("wait 0.25"); return timer.text; }).ToList();
        Assert.Contains("", blink);
        Assert.Contains(blink, t => t.StartsWith("00:0"));
        Do("wait 8");
        Assert.True(GlobalVars.finish);
        Assert.Equal(4, PlayerPrefs.GetInt("Level18"));
        Do("wait 4");
        Assert.Equal("Jungull", Application.loadedLevelName);
    }

    [Fact]
    public void HudFollowsTheAspectAndShowsAfterTheWalkIn()
    {
        // Program.Start is called directly so the 1024x768 screen applies. The hit button appears
        // only between 2 s and 6 s after load, and the gold text pads 42 to six digits, 000042.
        Program.Start("SiliBili", "--pref", "silibili=Sili", "--screen", "1024x768", "--pref", "Money=42");
        Do("wait 0.1", "load Level12", "wait 2");
        Assert.Null(Find("hit"));
        Do("wait 4");
        Assert.NotNull(Find("HUDSiliP(Clone)"));
        Assert.NotNull(Find("hit"));
        Assert.Equal("<color='#F0A500'>x 000042</color>", Find("goldText").guiText.text);
    }

    [Fact]
    public void WalkInTurnsToAStartMarkerOffItsLine()
    {
        Program.Start("SiliBili", "--pref", "silibili=Bili");
        Do("wait 0.1", "load Level12");
        // The start marker is moved off the hero's line right after the load command. After 8 s
        // setup must be finished, with the hero within 1 unit of the marker.
        Find("PlayerInitPos").transform.position = new Vector3(-2, 0, 3);
        Do("wait 8");
        Assert.False(PlayerMovementMotor.setupPlayer);
        Assert.InRange(Vector3.Distance(Hero.position, new Vector3(-2, 0, 3)), 0, 1);
    }

    [Fact]
    public void MoveJumpDoubleJumpAndLand()
    {
        // --mobile makes jumps touch commands. A second touch within 0.3 s must lift the hero
        // above the single-jump height. After 2 s the hero is back at y = 0, with a Tierra clone
        // and the land sound.
        Level("Level12", "--mobile");
        Do("axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 0.5");
        Assert.True(Hero.position.x > 1.5f);
        Do("touch jump", "wait 0.3");
        var single = Hero.position.y;
        Do("touch jump", "wait 0.3");
        Assert.True(Hero.position.y > single);
        Do("wait 2");
        Assert.Equal(0, Hero.position.y);
        Assert.NotNull(Find("Tierra(Clone)"));
        Assert.Contains("Sounds/land", Hero.GetComponent<AudioSource>().played);
    }

    [Fact]
    public void HitsComboJumpHitAndPowerHit()
    {
        Level("Level12");
        var names = new List<string>();
        // Each state is read right after its key press. Waits of 0.4, 0.7 and 0.4 keep the combo
        // going through hit1, hit2 and hit3, leaving energy at 97. The jump hit then takes 5 more,
        // leaving 92.
        foreach (var wait in new[] { "wait 0.4", "wait 0.7", "wait 0.4" })
        {
            Do("key z");
            names.Add(PlayerMovementMotor.currentAnimState.name);
            Do(wait);
        }
        Assert.Equal(new[] { "hit1 - Queued Clone", "hit2 - Queued Clone", "hit3 - Queued Clone" }, names);
        Assert.Equal(97, GlobalVars.hammerEnergy);

        Do("wait 2", "key space", "key z");
        Assert.Equal("DoubleHit", PlayerMovementMotor.currentAnimState.name);
        Assert.Equal(92, GlobalVars.hammerEnergy);

        Do("wait 2");
        // SetSuperHit arms the power hit, and clicking super spends it, so the state is PowerHit
        // and the flag is cleared.
        Hero.SendMessage("SetSuperHit");
        Do("wait 0.3", "click super", "wait 1");
        Assert.Equal("PowerHit", PlayerMovementMotor.currentAnimState.name);
        Assert.False(PlayerMovementMotor.superHit);
    }

    [Fact]
    public void DamageTakesTheShieldThenHealthAndFlashes()
    {
        Level("Level12");
        // The first h is absorbed by the shield: health stays 100 while the flash alpha reads
        // about 0.4. The second h costs 10 health, and the flash is back at 0 within a second.
        // Holding Vertical at 1 for a second ends at health 0.
        Do("key h");
        Assert.Equal(0.4f, Flash.GetColor("_TintColor").a, 1);
        Assert.Equal(100, GlobalVars.health);
        Do("key h");
        Assert.Equal(90, GlobalVars.health);
        Do("wait 1");
        Assert.Equal(0, Flash.GetColor("_TintColor").a);
        Do("wait 2", "axis Vertical 1", "wait 1");
        Assert.Equal(0, GlobalVars.health);
    }

    [Fact]
    public void PowerUpsReachTheShieldAndTheHammer()
    {
        Level("Level12");
        // Power-ups arrive as float messages. Afterwards health reads 80 and energy is capped at
        // 100, and the next h leaves health at 80 because SetShield has given a shield again.
        Do("key h", "key h", "key h", "key z");
        Hero.SendMessage("SetHealth", 20f);
        Hero.SendMessage("SetShield", 30f);
        Hero.SendMessage("SetHammerEnergy", 50f);
        Assert.Equal(80, GlobalVars.health);
        Assert.Equal(100, GlobalVars.hammerEnergy);
        Do("key h");
        Assert.Equal(80, GlobalVars.health);
    }

    [Fact]
    public void DeathInEasyModeDropsCoinsAndRespawnsAtTheCheckpoint()
    {
        // Walking right for 1.5 s sets the checkpoint at (4, 0, 0). Five h hits in easy mode
        // deactivate the hero and drop coins below 500. After 1.5 s more the hero returns at x = 4
        // with 100 health.
        Level("Level12", "--pref", "Money=500");
        Do("axis Horizontal 1", "wait 1.5", "axis Horizontal 0", "wait 1");
        Assert.Equal(new Vector3(4, 0, 0), GlobalVars.checkPoint);
        Do("key h", "key h", "key h", "key h", "key h", "wait 2.4");
        Assert.False(Hero.gameObject.activeSelf);
        Assert.True(GlobalVars.coins < 500);
        Do("wait 1.5");
        Assert.True(Hero.gameObject.activeSelf);
        Assert.Equal(4, Hero.position.x, 1);
        Assert.Equal(100, GlobalVars.health);
    }

    [Fact]
    public void WaterKillsAndNormalModeReloadsTheLevel()
    {
        // GameMode=1 is normal mode. Holding Vertical at -1 drowns the hero, and the log is
        // cleared afterwards so "Loaded scene Level13" can only come from the reload.
        Program.Start("SiliBili", "--pref", "silibili=Bili", "--pref", "GameMode=1");
        Do("wait 0.1", "load Jungull", "wait 0.1", "load Level13", "wait 6", "axis Vertical -1", "wait 1.5");
        Assert.Equal(0, GlobalVars.health);
        Engine.log.Clear();
        Do("axis Vertical 0", "wait 3");
        Assert.Contains("Loaded scene Level13", Engine.log);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        Level("Level12");
        // Escape toggles pause. PausaMenu exists only while the game is paused, and resuming
        // leaves no action running.
        Do("key escape", "wait 1");
        Assert.True(GlobalVars.isPause);
        Assert.NotNull(Find("PausaMenu"));
        Do("key escape", "wait 1");
        Assert.False(GlobalVars.isPause);
        Assert.False(GlobalVars.inAction);
        Assert.Null(Find("PausaMenu"));
    }

    [Theory]
    [InlineData("Level12", "LastLevelPalma", 3, "Jungull")]
    [InlineData("Level17", "LastLevelLava", 1, "Planets")]
    [InlineData("Level27", "FinishBili", 1, "SiliBili")]
    public void DoorFinishesTheLevel(string level, string key, int value, string next)
    {
        // The stored DragonsKilled of 4 plus the 2 set here must be stored as 6 at the finish. A
        // one-second walk right from x = 65 reaches the door, and Money stays 5.
        Level(level, "--pref", "LastLevelPalma=2", "--pref", "DragonsKilled=4", "--pref", "Money=5");
        GlobalVars.dragonsKilled = 2;
        Hero.position = new Vector3(65, 0, 0);
        Do("axis Horizontal 1", "wait 1");
        Assert.True(GlobalVars.finish);
        Assert.Equal(6, PlayerPrefs.GetInt("DragonsKilled"));
        Do("axis Horizontal 0", "wait 4");
        Assert.Equal(value, PlayerPrefs.GetInt(key));
        Assert.Equal(5, PlayerPrefs.GetInt("Money"));
        Assert.Equal(next, Application.loadedLevelName);
    }

    /// <summary>
    /// Receives ShowText messages on the help manager and records every hint vector.
    /// </summary>
    class Hints : MonoBehaviour
    {
        public List<Vector2> shown = new List<Vector2>();
        void ShowText(Vector2 hint) { shown.Add(hint); }
    }

    [Fact]
    public void FirstLevelMarksTheHeroAndHintsAnEmptySlot()
    {
        Program.Start("SiliBili", "--pref", "silibili=Bili");
        // After the 20 s wait the Bili pref is 1. Standing at (0, 0, 11.5) must give hint (19,
        // 100) but not (18, 100), and no exception may appear in the log.
        GlobalVars.loadingLevel = "Level11";
        Do("wait 0.1", "load Level11", "wait 20");
        Assert.Equal(1, PlayerPrefs.GetInt("Bili"));
        var hints = GlobalVars.helpManager.AddComponent<Hints>();
        Hero.position = new Vector3(0, 0, 11.5f);
        Do("wait 0.1");
        Assert.Contains(new Vector2(19, 100), hints.shown);
        Assert.DoesNotContain(new Vector2(18, 100), hints.shown);
        Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
    }
}
