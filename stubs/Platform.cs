// Stand-in for the Unity engine (UnityEngine): input that a host or test sets for each frame, the
// screen, the application (level loads at the end of the frame, URLs and quit recorded) and
// in-memory player preferences.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Input keeps what a host pressed, clicked or touched until EndFrame clears it, and level
    /// loads, URLs, quit and preferences stay in static memory.
    /// </summary>
    public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, X, Y, Z }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<Touch> touches = new List<Touch>();
        static bool mouseDown, mouseUp;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
        /// <summary>
        /// Only the Jump button, mapped to space, is known; Unity reads button names from its input
        /// settings.
        /// </summary>
        public static bool GetButtonDown(string button) { return button == "Jump" && GetKeyDown("space"); }
        public static float GetAxis(string axis) { return axes.TryGetValue(axis, out var v) ? v : 0; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// Stand-in only: what the host or a test presses for the next frame.
        public static void PressKey(string name) { down.Add(name.ToLowerInvariant()); }
        public static void SetAxis(string axis, float value) { axes[axis] = value; }
        public static void AddTouch(Touch touch) { touches.Add(touch); }

        public static void Click(Vector3 position)
        {
            mousePosition = position;
            mouseDown = mouseUp = true;
        }

        internal static void EndFrame()
        {
            down.Clear();
            touches.Clear();
            mouseDown = mouseUp = false;
        }
    }

    public static class Screen
    {
        public static int width = 800, height = 480;
        public static int sleepTimeout;
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit, antiAliasing;
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Polish, Portuguese,
        Russian, Spanish, Swedish, Turkish, Ukrainian, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
        /// Stand-in only: what the game asked of the platform.
        public static List<string> openedURLs = new List<string>();
        public static bool quit;
        static readonly List<string> levels = new List<string>();

        /// <summary>
        /// Numbers levels in the order their names are first seen, not by build settings as in
        /// Unity.
        /// </summary>
        public static int loadedLevel { get { return Index(loadedLevelName); } }

        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
        public static void LoadLevel(int index) { LoadLevel(levels[index]); }

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("Open URL " + url);
        }

        public static void Quit()
        {
            quit = true;
            Debug.Log("Quit");
        }

        static int Index(string name)
        {
            if (!levels.Contains(name))
                levels.Add(name);
            return levels.IndexOf(name);
        }

        internal static void Reset()
        {
            loadedLevelName = "";
            openedURLs.Clear();
            quit = false;
        }
    }

    public static class PlayerPrefs
    {
        /// Stand-in only: the stored values, kept in memory.
        public static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

        public static string GetString(string key) { return values.TryGetValue(key, out var v) && v is string s ? s : ""; }
        public static int GetInt(string key) { return values.TryGetValue(key, out var v) && v is int i ? i : 0; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }
}
