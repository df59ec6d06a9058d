// The menu scene "SiliBili" and the prefabs it loads: RateIt, StoryManager, StoryMesh.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Registers the menu scene and three prefabs by name; none of them is built until the scene is
    /// loaded or the prefab is requested.
    /// </summary>
    static void Menu()
    {
        Engine.scenes["SiliBili"] = () =>
        {
            var camera = MainCamera(new Vector3(0, 1, -10));
            var menu = camera.AddComponent<SiliBili>();
            menu.sili = Gui("sili", 0.3f, 0.55f, 0.3f, 0.5f).gameObject;
            menu.bili = Gui("bili", 0.7f, 0.55f, 0.3f, 0.5f).gameObject;
            menu.next = Gui("next", 0.85f, 0.12f, 0.2f, 0.12f);
            menu.story = Gui("story", 0.15f, 0.12f, 0.2f, 0.12f);
            menu.lang = Gui("lang", 0.5f, 0.12f, 0.15f, 0.12f);
            // Blank runs last, so only the SiliBili Texture fields still null after the
            // assignments above get a placeholder.
            Blank(menu);
        };
        Engine.prefabs["RateIt"] = () =>
        {
            var root = new GameObject("RateIt");
            var rate = root.AddComponent<RateIt>();
            rate.ok = Gui("ok", 0.35f, 0.3f, 0.2f, 0.12f, root.transform);
            rate.cancel = Gui("cancel", 0.65f, 0.3f, 0.2f, 0.12f, root.transform);
            rate.rate = Child("rate", root.transform, new Vector3(0.5f, 0.6f, 0)).AddComponent<GUIText>();
            // Blank returns the script itself, so .gameObject hands the prefab root back to the
            // engine.
            return Blank(rate).gameObject;
        };
        Engine.prefabs["StoryManager"] = () =>
        {
            var root = new GameObject("StoryManager");
            var story = root.AddComponent<StoryText>();
            story.close = Gui("close", 0.92f, 0.9f, 0.1f, 0.12f, root.transform);
            return Blank(story).gameObject;
        };
        Engine.prefabs["StoryMesh"] = () =>
        {
            var mesh = new GameObject("StoryMesh");
            mesh.AddComponent<TextMesh>();
            return mesh;
        };
    }
}
