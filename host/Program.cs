// The start: plays the engine's part for the game scripts. It loads a scene built in code, reads one
// command a line from standard input and prints what the game shows and logs.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Drives the engine from text commands. Main sets up output and options, then each input line
/// becomes one Command call, most of which inject input and step one frame.
/// </summary>
public static class Program
{
    /// <summary>
    /// Kept between commands. touch sets it to an object's screen point and each drag adds its
    /// delta, so a drag before any touch starts from (0, 0).
    /// </summary>
    static Vector2 touchPoint;

    public static int Main(string[] args)
    {
        // With the invariant culture, float.Parse reads "0.5" and printed vectors use a dot,
        // whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // args[0] must be the scene name; with no arguments the program prints usage and exits
        // with code 2.
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: SCENE [--screen WxH] [--lang SystemLanguage] [--pref KEY=VALUE]... [--mobile] < commands");
            return 2;
        }
        Engine.output = Console.WriteLine;
        Start(args);
        string line;
        // Stops at the end of input or once Application.quit is set; any remaining lines are left
        // unread.
        while ((line = Console.ReadLine()) != null && !Application.quit)
            Command(line);
        return 0;
    }

    /// Takes the options, registers the scenes and prefabs and loads the first scene.
    public static void Start(params string[] args)
    {
        // Options start at index 1 because index 0 is the scene. An option that takes a value
        // reads it from the next argument, and ++i skips past it.
        for (var i = 1; i < args.Length; i++)
        {
            if (args[i] == "--screen")
            {
                var wh = args[++i].Split('x');
                Screen.width = int.Parse(wh[0]);
                Screen.height = int.Parse(wh[1]);
            }
            else if (args[i] == "--lang")
                Application.systemLanguage = Enum.Parse<SystemLanguage>(args[++i], true);
            else if (args[i] == "--pref")
            {
                // Splitting into at most two parts keeps any further '=' in the value. "--pref
                // name=a=b" stores the string a=b, while "--pref coins=5" stores the int 5.
                var kv = args[++i].Split('=', 2);
                if (int.TryParse(kv[1], out var n))
                    PlayerPrefs.SetInt(kv[0], n);
                else
                    PlayerPrefs.SetString(kv[0], kv[1]);
            }
            else if (args[i] == "--mobile")
                Scenes.mobile = true;
        }
        // Registration must come before LoadLevel, which looks the scene up in Engine.scenes.
        Scenes.Register();
        Engine.LoadLevel(args[0]);
    }

    public static void Command(string line)
    {
        // Trims the line and splits it on runs of spaces, so "  wait   1.5" gives wait and 1.5.
        Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    static void Command(string[] c)
    {
        // Blank lines and lines starting with # do nothing.
        if (c.Length == 0 || c[0].StartsWith("#"))
            return;
        switch (c[0])
        {
            // Engine.Run rounds seconds times 60 to whole frames: wait 1.5 runs 90 frames, and
            // wait 0.01 runs 1.
            case "wait": Engine.Run(float.Parse(c[1])); break;
            // Steps exactly one frame after the press.
            case "key": Input.PressKey(c[1]); Engine.Step(); break;
            case "axis":
                Input.SetAxis(c[1], float.Parse(c[2]));
                // Besides the Input axis, a Horizontal or Vertical value also goes to the stick
                // returned for "stick", if there is one; other axis names reach Input only.
                var stick = JoystickBase.GetInstance("stick");
                if (stick && c[1] == "Horizontal")
                    stick.AxisX = float.Parse(c[2]);
                else if (stick && c[1] == "Vertical")
                    stick.AxisY = float.Parse(c[2]);
                break;
            case "click":
                // Two numbers are a pixel position, and one word is an object name resolved by
                // Point. If the object is missing (z < 0), the click is skipped without stepping a
                // frame.
                var at = c.Length == 3 ? new Vector3(float.Parse(c[1]), float.Parse(c[2]), 0) : Point(c[1]);
                if (at.z < 0)
                    break;
                Input.Click(at);
                Engine.Step();
                break;
            case "touch":
                var p = Point(c[1]);
                if (p.z < 0)
                    break;
                touchPoint = p;
                Input.AddTouch(new Touch { position = touchPoint, phase = TouchPhase.Began });
                Engine.Step();
                break;
            case "drag":
                var delta = new Vector2(float.Parse(c[1]), float.Parse(c[2]));
                touchPoint += delta;
                Input.AddTouch(new Touch { position = touchPoint, deltaPosition = delta, phase = TouchPhase.Moved });
                Engine.Step();
                break;
            case "load": Application.LoadLevel(c[1]); Engine.Step(); break;
            case "show": Show(); break;
            case "prefs":
                foreach (var kv in PlayerPrefs.values)
                    Console.WriteLine("  " + kv.Key + " = " + kv.Value);
                break;
            case "vars":
                // Lists every public static field of GlobalVars. A destroyed engine object is
                // still a non-null reference, so the implicit bool test is what makes it print as
                // null.
                foreach (var f in typeof(GlobalVars).GetFields(BindingFlags.Public | BindingFlags.Static))
                    Console.WriteLine("  " + f.Name + " = " + (f.GetValue(null) is UnityEngine.Object o && !o ? "null" : f.GetValue(null)));
                break;
            default: Console.WriteLine("unknown command " + c[0]); break;
        }
    }

    /// The screen point of a GUITexture, or of a world object through the main camera; z < 0 when
    /// there is no such object.
    static Vector3 Point(string name)
    {
        // GameObject.Find returns the first active object with that name.
        var go = GameObject.Find(name);
        if (!go)
        {
            Console.WriteLine("no " + name + " on the screen");
            return new Vector3(0, 0, -1);
        }
        // A GUITexture's position is in viewport units, so it is scaled by the screen size: x 0.92
        // on an 800-pixel-wide screen gives 736.
        if (go.guiTexture)
            return new Vector3(go.transform.position.x * Screen.width, go.transform.position.y * Screen.height, 0);
        // The depth from WorldToScreenPoint is replaced by 0, so an object behind the camera is
        // not reported as missing.
        var s = Camera.main.WorldToScreenPoint(go.transform.position);
        return new Vector3(s.x, s.y, 0);
    }

    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName);
        // Lists only enabled GUITextures and only GUITexts that are enabled and not empty;
        // TextMesh gets no enabled check.
        foreach (var g in UnityEngine.Object.FindObjectsOfType<GUITexture>().Where(g => g.enabled))
            Console.WriteLine($"  {g.name}: {g.texture?.name ?? "none"} (alpha {g.color.a:0.00})");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<GUIText>().Where(t => t.enabled && t.text != ""))
            Console.WriteLine($"  {t.name}: \"{t.text}\"");
        foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => t.text != ""))
            Console.WriteLine($"  {t.name}: \"{t.text}\"");
        if (PlayerMovementMotor._transform)
            Console.WriteLine("  hero at " + PlayerMovementMotor._transform.position);
    }
}
