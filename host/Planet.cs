// The planet scene "Jungull" (the level select, RotateEarth) and the play buttons it loads:
// PlaySili, PlayBili.
using UnityEngine;

public static partial class Scenes
{
    const float planetRadius = 1.5f;

    static partial void Planet()
    {
        Engine.scenes["Jungull"] = () =>
        {
            // The camera looks along +z at the planet's -z face, where RotateEarth turns the chosen
            // level; the play button (1, 0, -6) then shows right of the planet.
            MainCamera(new Vector3(0, 0, -8));
            // The drag surface around the planet, wider than it: a touch on it spins the pivot.
            var drag = new GameObject("DragZone") { layer = 19 };
            drag.AddComponent<Collider>().radius = 4;

            var pivot = new GameObject("pivot");
            var nubes = Child("nubes", pivot.transform, Vector3.zero);
            nubes.transform.localScale = Vector3.one * 1.1f;
            var planet = Child("Planet", pivot.transform, Vector3.zero);
            planet.AddComponent<AudioSource>();
            var earth = planet.AddComponent<RotateEarth>();
            earth.pivot = pivot.transform;
            earth.nubes = nubes.transform;

            // Levels 1-7 wind from west to east; the bonus levels lie north of 4 and south of 7.
            var t = planet.transform;
            earth.level1 = Marker("Level11", t, 10, -45);
            earth.level2 = Marker("Level12", t, -10, -30);
            earth.klevel2 = Path("klevel2", t, earth.level1, earth.level2);
            earth.level3 = Marker("Level13", t, 10, -15);
            earth.klevel3 = Path("klevel3", t, earth.level2, earth.level3);
            earth.level4 = Marker("Level14", t, -10, 0);
            earth.klevel4 = Path("klevel4", t, earth.level3, earth.level4);
            earth.level5 = Marker("Level15", t, 10, 15);
            earth.klevel5 = Path("klevel5", t, earth.level4, earth.level5);
            earth.level6 = Marker("Level16", t, -10, 30);
            earth.klevel6 = Path("klevel6", t, earth.level5, earth.level6);
            earth.level7 = Marker("Level17", t, 10, 45);
            earth.klevel7 = Path("klevel7", t, earth.level6, earth.level7);
            earth.level8 = Marker("Level18", t, 35, 0);
            earth.klevel8 = Path("klevel8", t, earth.level4, earth.level8);
            earth.level9 = Marker("Level19", t, -20, 50);
            earth.klevel9 = Path("klevel9", t, earth.level7, earth.level9);

            earth.pleca = Gui("pleca", 0.5f, 0.03f, 1f, 0.06f).transform;
            earth.drosh = Gui("drosh", 0.5f, 0.92f, 0.3f, 0.12f);
            earth.back = Gui("back", 0.08f, 0.9f, 0.12f, 0.14f);
            earth.shop = Gui("shop", 0.92f, 0.9f, 0.12f, 0.14f);
            earth.flag = Gui("flag", 0.92f, 0.15f, 0.12f, 0.14f);
            earth.mode = Gui("mode", 0.08f, 0.15f, 0.12f, 0.14f);
            Blank(earth);
        };
        Engine.prefabs["PlaySili"] = () => PlayButton("PlaySili");
        Engine.prefabs["PlayBili"] = () => PlayButton("PlayBili");
    }

    /// A point of the planet's surface at latitude lat, longitude lon (degrees); longitude 0 faces
    /// the camera (-z).
    static Vector3 Surface(float lat, float lon)
    {
        var a = lat * Mathf.Deg2Rad;
        var o = lon * Mathf.Deg2Rad;
        return new Vector3(Mathf.Sin(o) * Mathf.Cos(a), Mathf.Sin(a), -Mathf.Cos(o) * Mathf.Cos(a)) * planetRadius;
    }

    /// A level marker on the planet, named after the level scene it opens, clickable on layer 20.
    static GameObject Marker(string name, Transform planet, float lat, float lon)
    {
        var level = Child(name, planet, Surface(lat, lon));
        level.layer = 20;
        level.AddComponent<Collider>().radius = 0.15f;
        return level;
    }

    /// The path to a level: three pieces on the surface between the two markers.
    static GameObject Path(string name, Transform planet, GameObject from, GameObject to)
    {
        var path = Child(name, planet, Vector3.zero);
        for (var i = 1; i <= 3; i++)
        {
            var p = Vector3.Lerp(from.transform.localPosition, to.transform.localPosition, i / 4f);
            Child("piece" + i, path.transform, p.normalized * planetRadius);
        }
        return path;
    }

    /// The play button: RotateEarth places it at (1, 0, -6) and scales it to (0.18, 0.1, 0.16).
    static GameObject PlayButton(string name)
    {
        var play = new GameObject(name) { tag = "Play", layer = 20 };
        play.AddComponent<Collider>().radius = 3;
        return play;
    }
}
