using System;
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
    }

    protected static void Do(params string[] commands)
    {
        foreach (var c in commands)
            Program.Command(c);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static string Texture(string name) { return Find(name).guiTexture.texture.name; }
}
