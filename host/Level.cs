// The level scenes "LevelNN" (Level18 is the bonus level) and the prefabs the camera and the hero
// load: the heroes, their weapons, HUDs and pause menus, the timer, coins and power-ups.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Fills Engine.scenes and Engine.prefabs with builders keyed by name. Nothing is built here:
    /// each lambda runs only when its scene is loaded or its prefab is requested, so every value a
    /// lambda needs must be captured separately for each iteration.
    /// </summary>
    static partial void Level()
    {
        // n runs from 11 to 29 and the multiple of ten is skipped. This registers Level11 to
        // Level19 and Level21 to Level29, eighteen scenes in all, with no Level20.
        for (var n = 11; n < 30; n++)
        {
            // Declared inside the loop body, so each scene lambda captures its own copy; only n =
            // 18 gives true.
            var bonus = n == 18;
            if (n % 10 != 0)
                Engine.scenes["Level" + n] = () => LevelScene(bonus);
        }
        // A foreach variable is fresh on each pass, so each hero's lambdas keep their own name
        // without a copy.
        foreach (var hero in new[] { "Sili", "Bili" })
        {
            Engine.prefabs["Player/" + hero] = () => Hero(hero);
            for (var n = 0; n < 5; n++)
            {
                // The copy is needed because the for variable n is one variable for the whole
                // loop. Lambdas capturing n would all see 5 once the loop ends, and every weapon
                // would be built with that value.
                var level = n;
                Engine.prefabs["Weapons/" + hero + "/Hammer" + n] = () =>
                {
                    var hammer = new GameObject("Hammer" + level);
                    // Damage grows by 5 per level: Hammer0 deals 10 and Hammer4 deals 30.
                    hammer.AddComponent<HitMonster>().damage = 10 + 5 * level;
                    hammer.AddComponent<Renderer>();
                    // The collider is a trigger, so contacts reach HitMonster's trigger handlers
                    // instead of blocking movement.
                    var c = hammer.AddComponent<Collider>();
                    c.isTrigger = true;
                    c.radius = 0.8f;
                    return hammer;
                };
                Engine.prefabs["Weapons/" + hero + "/Shield" + n] = () =>
                {
                    var shield = new GameObject("Shield" + level);
                    // Shield energy grows by 25 per level: Shield0 holds 50 and Shield4 holds 150;
                    // maxHealth keeps its default.
                    shield.AddComponent<ShieldManager>().maxEnergy = 50 + 25 * level;
                    shield.AddComponent<Renderer>();
                    return shield;
                };
            }
            // Each hero gets four HUD prefabs, keyed and named alike, for example HUDSili and
            // HUDBili16. Hud builds the same layout for all of them, so only the name differs.
            foreach (var aspect in new[] { "", "16", "5", "P" })
                Engine.prefabs["HUD" + hero + aspect] = () => Hud("HUD" + hero + aspect);
            Engine.prefabs["Pausa" + hero] = () =>
            {
                var pause = new GameObject("Pausa" + hero);
                pause.AddComponent<PausaManager>();
                // The menu texture is parented to the pause object, so it comes and goes with that
                // object.
                Gui("PausaMenu", 0.5f, 1.5f, 0.5f, 0.5f, pause.transform);
                return pause;
            };
        }
        Engine.prefabs["Timer"] = () =>
        {
            var timer = new GameObject("Timer");
            timer.AddComponent<GUIText>();
            return timer;
        };
        // All nine pick-up prefabs share one shape: an object named after its key, with a
        // Rigidbody and a non-trigger collider of radius 0.25.
        foreach (var item in new[] { "Kopek1", "Kopek2", "Kopek3", "Kopek4", "Kopek5", "Vida", "Shield", "Hammer", "SuperHit" })
            Engine.prefabs[item] = () =>
            {
                var go = new GameObject(item);
                go.AddComponent<Rigidbody>();
                go.AddComponent<Collider>().radius = 0.25f;
                return go;
            };
    }

    /// <summary>
    /// Builds the single layout every level scene shares; only the bonus flag handed to Sidescroll
    /// differs. Positions below are world positions unless the object is given a parent.
    /// </summary>
    static void LevelScene(bool bonus)
    {
        var camera = MainCamera(new Vector3(0, 3, -10));
        var scroll = camera.AddComponent<Sidescroll>();
        scroll.cameraDistance = 10;
        scroll.damping = 0.3f;
        // Bounds: max x, min x, max z, min y.
        scroll.checkPoints = new float[] { 100, -2, -6, 1 };
        scroll.isBonus = bonus;
        scroll.flash = new Material { name = "flash" };
        // Both bars start off screen. A centre y of 1.1 with height 0.2 spans viewport y 1.0 to
        // 1.2, and the lower bar at -0.1 spans -0.2 to 0.0.
        scroll.up = Gui("WideUp", 0.5f, 1.1f, 1, 0.2f).transform;
        scroll.down = Gui("WideDown", 0.5f, -0.1f, 1, 0.2f).transform;

        // LookRotation(Vector3.right) turns the spawn point to face +x, the direction in which the
        // checkpoints and teleports lie.
        Child("PlayerBornPos", null, new Vector3(-4, 0, 0)).transform.rotation = Quaternion.LookRotation(Vector3.right);
        Child("PlayerInitPos", null, Vector3.zero);
        // The object is named ActionManager, the same string stored below in the action field of
        // the lever and of the lock.
        new GameObject("ActionManager").AddComponent<LevelActions>();
        Child("CamPoint1", null, new Vector3(10, 2, 0));
        Child("CamPoint1a", null, new Vector3(12, 2, 0));
        Child("CamPoint2", null, new Vector3(14, 2, 0));
        Child("CamPoint3", null, new Vector3(20, 2, 0));
        Child("ZamokPoint", null, new Vector3(6, 1, 8));
        Child("ComodinPoint", null, new Vector3(30, 1, 0));
        Child("ComodinPoint2", null, new Vector3(34, 1, 0));
        Child("Teleport", null, new Vector3(60, 0, 0));
        Child("Teleport2", null, new Vector3(70, 0, 0));
        // Both checkpoints carry the CheckPoint tag: one near the start at x 4, one at x 62, just
        // past the first teleport point at x 60.
        Child("CheckPoint1", null, new Vector3(4, 0, 0)).tag = "CheckPoint";
        Child("CheckPoint2", null, new Vector3(62, 0, 0)).tag = "CheckPoint";
        Trigger("TeleportBase", "TriggerAction", new Vector3(16, 0, 0));
        Trigger("Water", "Water", new Vector3(-1, 0, -4));
        Trigger("Push", "Push", new Vector3(-1, 0, 4));
        Trigger("Door2Collider", "Untagged", new Vector3(66, 0, 0));

        // The item slots with their pick-ups, and the fire centre the objective tour visits.
        var qarer = new GameObject("Qarer");
        qarer.transform.position = new Vector3(0, 0, 12);
        var slots = qarer.AddComponent<QarerManager>();
        // Five matches the five slots the loop below creates.
        slots.qarer = 5;
        slots._material = new Material { name = "qarActive" };
        for (var i = 1; i <= 5; i++)
        {
            // Slot i is made at world x 4i - 4 and then reparented. The parent setter keeps its
            // world position, so Qar3 stays at world (8, 0, 12), which is local (8, 0, 0) under
            // Qarer at (0, 0, 12).
            var slot = Trigger("Qar" + i, "Qarer", new Vector3(4 * i - 4, 0, 12));
            slot.transform.parent = qarer.transform;
            slot.AddComponent<Renderer>().material = new Material { name = "qar" };
            // Each i also makes a second object named Qar + i, tagged Action, four units further
            // along z. GameObject.Find returns the first active object with a name, and that is
            // the slot created just before.
            Trigger("Qar" + i, "Action", new Vector3(4 * i - 4, 0, 16)).AddComponent<UseButtonManager>();
        }
        Child("HolyFireCenter", null, new Vector3(8, 0, 14));

        // The handle and the three gears are children of the lever, so their positions are offsets
        // from (0, 0, 8); the handle, for example, ends up at world (0, 1, 8).
        var lever = Child("Lever", null, new Vector3(0, 0, 8));
        lever.tag = "Action";
        var rubilnik = lever.AddComponent<Rubilnik>();
        rubilnik.rubilnik = Child("Handle", lever.transform, new Vector3(0, 1, 0));
        rubilnik.mexanizm1 = Child("Gear1", lever.transform, new Vector3(1, 1, 1));
        rubilnik.mexanizm2 = Child("Gear2", lever.transform, new Vector3(2, 1, 1));
        rubilnik.mexanizm3 = Child("Gear3", lever.transform, new Vector3(3, 1, 1));
        rubilnik.action = "ActionManager";
        // Neither PalmaMost here nor Zamok below is among the names LevelActions.Run lists, so a
        // move started with either holds the camera for the default 4 s.
        rubilnik.argument = "PalmaMost";

        Trigger("Key", "Banali", new Vector3(3, 0, 8));
        var zamok = Child("Zamok", null, new Vector3(6, 0, 8));
        zamok.tag = "Action";
        var lockScript = zamok.AddComponent<Zamok>();
        lockScript.banali = Child("KeyModel", zamok.transform, new Vector3(0.7f, 1, 0));
        lockScript.action = "ActionManager";
        lockScript.argument = "Zamok";

        var chest = Child("Chest", null, new Vector3(9, 0, 8));
        chest.AddComponent<Animation>();
        chest.AddComponent<AudioSource>();
        chest.AddComponent<Rigidbody>();
        chest.AddComponent<Collider>();
        var sunduk = chest.AddComponent<SundukAnimation>();
        // The particle emitter sits on a child one unit above the chest and is reached through the
        // lightBeams field, not through the chest object itself.
        sunduk.lightBeams = Child("LightBeams", chest.transform, new Vector3(0, 1, 0)).AddComponent<ParticleEmitter>();
        sunduk.openClip = new AudioClip { name = "open" };
        sunduk.coinsClip = new AudioClip { name = "coins" };

        var flowers = Trigger("Flowers", "Nature", new Vector3(12, 0, 8));
        flowers.AddComponent<WaveFlowers>();
        // Three flower children at local x -1, 0 and 1, placed half a unit along +z from the
        // trigger.
        for (var i = 0; i < 3; i++)
            Child("Flower" + i, flowers.transform, new Vector3(i - 1, 0, 0.5f));

        var pushers = Child("Pushers", null, new Vector3(-1, 0, 5));
        pushers.AddComponent<AudioSource>().clip = new AudioClip { name = "push" };
        for (var i = 0; i < 2; i++)
        {
            // Two pushers at local x -1 and 1, which puts them at world x -2 and 0 at z 5.
            var pusher = Child("Pusher" + i, pushers.transform, new Vector3(2 * i - 1, 0, 0));
            pusher.tag = "Psher";
            pusher.AddComponent<Animation>().clip = new AnimationClip { name = "Take 001" };
        }
        // Added after its children exist. The scene builder runs inside Engine.Build anyway, so
        // Awake for every script waits until the whole scene is built.
        pushers.AddComponent<PushManager>();

        var river = Child("River", null, new Vector3(0, -1, -8));
        river.AddComponent<Renderer>().material = new Material { name = "river" };
        river.AddComponent<TextureAnim>().iSpeed = 0.5f;
        // Blank gives every public Texture field that PlecaDerecha leaves null a texture named
        // after the field.
        Blank(Gui("Pleca", 0.88f, 0.93f, 0.2f, 0.1f).gameObject.AddComponent<PlecaDerecha>());
    }

    /// <summary>
    /// Every trigger is a root object at a world position, with a tag and a trigger collider;
    /// callers add any script or renderer themselves.
    /// </summary>
    static GameObject Trigger(string name, string tag, Vector3 position)
    {
        var go = Child(name, null, position);
        go.tag = tag;
        var c = go.AddComponent<Collider>();
        c.isTrigger = true;
        return go;
    }

    static GameObject Hero(string hero)
    {
        var go = new GameObject(hero) { tag = "Player", layer = 9 };
        var motor = go.AddComponent<PlayerMovementMotor>();
        go.AddComponent<CharacterController>();
        go.AddComponent<Animation>();
        go.AddComponent<AudioSource>();
        go.AddComponent<PlayerSound>();
        motor._hammer = Child("_hammer", go.transform, new Vector3(0.5f, 0, 0.5f)).transform;
        motor._shield = Child("_shield", go.transform, new Vector3(-0.5f, 1, 0)).transform;
        motor.playerMaterial = new Material { name = hero };
        // isMobile copies Scenes.mobile at the moment the prefab is built. Program.Start reads
        // --mobile before anything is registered, so the flag is already set by then.
        motor.isMobile = mobile;
        return go;
    }

    /// <summary>
    /// Every HUD variant gets the same buttons, icons and joystick. The root stays at the origin
    /// with unit scale, so each child's local viewport position is also its world position, which
    /// Program.Point turns into a screen point.
    /// </summary>
    static GameObject Hud(string name)
    {
        var hud = new GameObject(name);
        Gui("hit", 0.92f, 0.15f, 0.1f, 0.15f, hud.transform);
        Gui("jump", 0.8f, 0.1f, 0.1f, 0.15f, hud.transform);
        Gui("use", 0.92f, 0.35f, 0.1f, 0.15f, hud.transform);
        Gui("super", 0.8f, 0.3f, 0.1f, 0.15f, hud.transform);
        Gui("qarIcon", 0.05f, 0.9f, 0.06f, 0.1f, hud.transform);
        Gui("banaliIcon", 0.12f, 0.9f, 0.06f, 0.1f, hud.transform);
        Gui("Pausa", 0.95f, 0.92f, 0.06f, 0.1f, hud.transform);
        Child("goldText", hud.transform, new Vector3(0.3f, 0.93f, 0)).AddComponent<GUIText>();
        Gui("stick", 0.12f, 0.15f, 0.15f, 0.25f, hud.transform).gameObject.AddComponent<Joystick>();
        return hud;
    }
}
