/*
 * Checks single level scripts in play: a scrolling texture that follows the sound switch, the
 * backpack texture for each hero, and, in Level12, the lever, lock, chest, item slots and pushers.
 * Each test derives from Play, whose constructor resets the engine and every public static field
 * of GlobalVars. Because that state is shared and static, the assembly turns off parallel test
 * runs. Level tests drive the game only through Do commands and direct moves of Hero.position,
 * then read scene objects back by name or by count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelObjectTests : Play
{
    /// <summary>
    /// Counts live Transforms whose name matches exactly, so spawned copies have to be given with
    /// their "(Clone)" suffix.
    /// </summary>
    static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

    [Fact]
    public void TextureScrollsDownAndFollowsTheSoundSwitch()
    {
        var water = new GameObject("Water");
        water.AddComponent<Renderer>().material = new Material();
        water.AddComponent<AudioSource>();
        water.AddComponent<TextureAnim>().iSpeed = 0.6f;

        // For iSpeed 0.6 the test expects the main texture offset to reach y = -0.6 after Run(1),
        // so the scroll runs downward.
        Engine.Run(1);
        Assert.Equal(-0.6f, water.renderer.material.GetTextureOffset("_MainTex").y, 3);
        Assert.Equal(1, water.audio.volume);

        // An isSound of 1 counts as sound off: the volume drops to 0 on the very next step, and
        // setting the flag back to 0 restores 1. This shows the flag is read every frame.
        GlobalVars.isSound = 1;
        Engine.Step();
        Assert.Equal(0, water.audio.volume);
        GlobalVars.isSound = 0;
        Engine.Step();
        Assert.Equal(1, water.audio.volume);
    }

    [Theory]
    [InlineData("Sili", "plecaSili")]
    [InlineData("Bili", "plecaBili")]
    [InlineData(null, "plecaBili")]
    public void BackpackShowsTheHerosTexture(string hero, string texture)
    {
        GlobalVars.playerName = hero;
        var pleca = new GameObject("Pleca");
        pleca.AddComponent<GUITexture>();
        var script = pleca.AddComponent<PlecaDerecha>();
        script.plecaSili = new Texture { name = "plecaSili" };
        script.plecaBili = new Texture { name = "plecaBili" };

        // One step is enough, so the texture must be chosen on the first frame.
        Engine.Step();
        Assert.Equal(texture, pleca.guiTexture.texture.name);
    }

    [Fact]
    public void LeverTurnsSendsItsActionAndSpinsTheGears()
    {
        Level("Level12");
        // Pressing r out of reach must not start an action. Moved to (0, 0, 6), the hero is in
        // reach, and a Flecha clone is expected at (0, 2, 8).
        Do("key r", "wait 1");
        Assert.False(GlobalVars.inAction);
        Hero.position = new Vector3(0, 0, 6);
        Do("wait 1");
        Assert.Equal(new Vector3(0, 2, 8), Find("Flecha(Clone)").transform.position);
        // Half a second after x the handle has turned. One second later the action is running and
        // Gear1 has turned. After another 1.5 s the handle is back at identity.
        Do("key x", "wait 0.5");
        Assert.NotEqual(Quaternion.identity, Find("Handle").transform.rotation);
        Do("wait 1");
        Assert.True(GlobalVars.inAction);
        Assert.NotEqual(Quaternion.identity, Find("Gear1").transform.rotation);
        Do("wait 1.5");
        Assert.Equal(Quaternion.identity, Find("Handle").transform.rotation);
    }

    [Fact]
    public void OneTimeLeverWorksOnce()
    {
        Level("Level12");
        // With oneTime set, a second r after the first action has settled must leave Gear1's
        // rotation unchanged, and the lever's tag must be cleared.
        Find("Lever").GetComponent<Rubilnik>().oneTime = true;
        Hero.position = new Vector3(0, 0, 6);
        Do("key r", "wait 6");
        var gear = Find("Gear1").transform.rotation;
        Do("key r", "wait 3");
        Assert.Equal(gear, Find("Gear1").transform.rotation);
        Assert.Equal("", Find("Lever").tag);
    }

    [Fact]
    public void LockOpensOnlyWithTheKey()
    {
        Level("Level12");
        Hero.position = new Vector3(6, 0, 6);
        // Pressing x at the lock before the step at (3, 0, 7.5) leaves the use button disabled and
        // no KeyModel in the scene.
        Do("wait 0.3", "key x", "wait 2");
        Assert.False(Find("use").guiTexture.enabled);
        Assert.Null(Find("KeyModel"));

        Hero.position = new Vector3(3, 0, 7.5f);
        Do("wait 0.1");
        Hero.position = Vector3.zero;
        Do("key y", "wait 0.1");
        Assert.Null(Find("KeyModel"));
        // Once (3, 0, 7.5) has been visited, the use button lights at the lock. Using it must play
        // the Zamok sound exactly once and start an action.
        Hero.position = new Vector3(6, 0, 6);
        Do("wait 0.3");
        Assert.True(Find("use").guiTexture.enabled);
        Do("click use", "key y", "wait 2");
        Assert.Single(Find("Zamok").audio.played);
        Assert.True(GlobalVars.inAction);
        Assert.False(GlobalVars.banali1);
    }

    [Fact]
    public void ChestOpensOnTheFourthHitAndThrowsCoins()
    {
        Level("Level12");
        Hero.position = new Vector3(8.2f, 0, 8.4f);
        var chest = Find("Chest").GetComponent<SundukAnimation>();
        // The first z hit lowers chest health to 2 and spawns one RipEffect. Three more hits open
        // the chest, so the fourth hit is the one that opens it.
        Do("wait 0.1", "key z", "wait 0.6");
        Assert.Equal(2, chest.health);
        Assert.Equal(1, Count("RipEffect(Clone)"));
        Do("key z", "wait 0.6", "key z", "wait 0.6", "key z", "wait 4");
        // Coin counts are checked as ranges because each amount may vary by one. Each of the four
        // pickup kinds must appear exactly once.
        Assert.InRange(Count("Kopek1(Clone)"), 4, 5);
        Assert.InRange(Count("Kopek2(Clone)"), 3, 4);
        Assert.InRange(Count("Kopek3(Clone)"), 2, 3);
        Assert.InRange(Count("Kopek4(Clone)"), 1, 2);
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "Vida", "Shield", "Hammer", "SuperHit" }.Select(p => Count(p + "(Clone)")));
        // A further hit on the opened chest must spawn no more coins.
        var coins = Count("Kopek1(Clone)");
        Do("key z", "wait 3");
        Assert.Equal(coins, Count("Kopek1(Clone)"));
    }

    [Fact]
    public void ItemsGoToTheirSlotsAndTheLastOpensTheDoor()
    {
        Level("Level12");
        Hero.position = new Vector3(4, 0, 15.5f);
        // Pressing x beside the item at (4, 0, 15.5) picks up Qar2. Half a second later the item
        // is shrunk and raised, which means it is still mid-tween.
        Do("wait 0.3", "key x", "wait 0.5");
        Assert.Equal("Qar2", GlobalVars.pickedQar);
        var item = Object.FindObjectsOfType<UseButtonManager>()[1].transform;
        Assert.True(item.localScale.x < 1 && item.position.y > 0);
        Do("wait 0.6");
        // Standing at the wrong slot, (8, 0, 12.5), keeps Qar2 held. Only its own slot at (4, 0,
        // 12.5) takes it and switches its material to qarActive.
        Hero.position = new Vector3(8, 0, 12.5f);
        Do("wait 0.1");
        Assert.Equal("Qar2", GlobalVars.pickedQar);
        Hero.position = new Vector3(4, 0, 12.5f);
        Do("wait 2.2");
        Assert.Equal("", GlobalVars.pickedQar);
        Assert.Equal("qarActive", Find("Qar2").renderer.material.name);

        // Items and their slots sit at x = 4i - 4, so i = 2 gives x = 4, matching Qar2 above.
        // Placing the remaining four fires DoorOpen.
        foreach (var i in new[] { 1, 3, 4, 5 })
        {
            Hero.position = new Vector3(4 * i - 4, 0, 15.5f);
            Do("wait 0.3", "key x", "wait 1.1");
            Hero.position = new Vector3(4 * i - 4, 0, 12.5f);
            Do("wait 0.1");
        }
        Do("wait 2.2");
        Assert.Equal("DoorOpen", GlobalVars.action);
        Assert.True(GlobalVars.inAction);
    }

    [Fact]
    public void PushersReplayFlowersWave()
    {
        Level("Level12");
        // The pushers are already animating and have played four or five sounds by the end of the
        // 6 s walk-in.
        Assert.True(Find("Pusher1").animation.IsPlaying("Take 001"));
        Assert.InRange(Find("Pushers").audio.played.Count, 4, 5);

        Hero.position = new Vector3(12, 0, 7.5f);
        Do("wait 0.1");
        // Wave is counted right after the message, before any tween can end, and must add four
        // iTween components. 0.2 s later Flower0 has turned.
        Find("Flowers").SendMessage("Wave");
        Assert.Equal(4, Object.FindObjectsOfType<iTween>().Length);
        Do("wait 0.2");
        Assert.NotEqual(Quaternion.identity, Find("Flower0").transform.localRotation);
    }
}
