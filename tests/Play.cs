using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// Starts each test from a fresh engine and fresh shared state, then plays through the host.
public abstract class Play
{
    protected Play()
    {
        Engine.Reset();
        foreach (var f in typeof(GlobalVars).GetFields(BindingFlags.Public | BindingFlags.Static))
            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        GlobalVars.planetName = "Jungull";
        GlobalVars.whFactor = 1;
        Screen.width = 800;
        Screen.height = 480;
        Application.systemLanguage = SystemLanguage.English;
        Scenes.mobile = false;
        PlayerMovementMotor.setupPlayer = PlayerMovementMotor.jumping = PlayerMovementMotor.superHit = false;
        PlayerMovementMotor.lastHit = 0;
        PlayerMovementMotor.currentAnimState = null;
        Sidescroll.extraX = 0;
    }

    /// Chooses Bili on the menu, then plays the level until the walk-in is over.
    protected static void Level(string level, params string[] args)
    {
        Program.Start(new[] { "SiliBili", "--pref", "silibili=Bili" }.Concat(args).ToArray());
        Do("wait 0.1", "load " + level, "wait 6");
    }

    protected static Transform Hero { get { return PlayerMovementMotor._transform; } }

    protected static void Do(params string[] commands)
    {
        foreach (var c in commands)
            Program.Command(c);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static string Texture(string name) { return Find(name).guiTexture.texture.name; }
}
