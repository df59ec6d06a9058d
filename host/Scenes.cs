// The scenes and prefabs the engine would load from the project's assets, built in code: objects,
// components and their inspector values only; the game logic is the scripts'.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public static bool mobile;

    public static void Register()
    {
        Menu();
        Planet();
        Level();
    }

    static partial void Planet();
    static partial void Level();

    /// The main camera, tagged MainCamera, with an AudioSource.
    static GameObject MainCamera(Vector3 position)
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = position;
        go.AddComponent<Camera>();
        go.AddComponent<AudioSource>();
        return go;
    }

    /// A GUITexture centred at (x, y) in viewport units, w by h of the screen, showing a blank
    /// texture named after it.
    static GUITexture Gui(string name, float x, float y, float w, float h, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localScale = new Vector3(w, h, 1);
        var gui = go.AddComponent<GUITexture>();
        gui.texture = new Texture { name = name };
        return gui;
    }

    static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go;
    }

    /// Puts a blank Texture, named after its field, in each empty Texture field of the script.
    static T Blank<T>(T script) where T : MonoBehaviour
    {
        foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.FieldType == typeof(Texture) && f.GetValue(script) == null)
                f.SetValue(script, new Texture { name = f.Name });
        return script;
    }
}
