// Stand-in for the Unity engine (UnityEngine): animation states with time, sound that is recorded,
// GUI textures and texts, materials, and Resources with blank placeholders for the art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's media types with plain fields; Animation keeps its states in a list that
    /// Tick advances and then loops, clamps or stops at the clip length, and Resources caches each
    /// load by path.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 5 }

    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode;
        public float speed = 1, weight = 1, time;
        internal bool queued, waiting, gone;

        public float length { get { return clip.length; } }
        public float normalizedTime { get { return time / length; } set { time = value * length; } }

        static AnimationState Alive(AnimationState s) { return s is null || s.gone ? null : s; }
        public static bool operator ==(AnimationState a, AnimationState b) { return ReferenceEquals(Alive(a), Alive(b)); }
        public static bool operator !=(AnimationState a, AnimationState b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] internal List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                // A name with no state makes a new one here, whereas Unity's indexer gives null.
                var s = states.FirstOrDefault(a => a.name == name && !a.queued);
                if (s is null)
                    states.Add(s = new AnimationState { name = name, clip = new AnimationClip { name = name } });
                return s;
            }
        }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }

        public bool IsPlaying(string name) { return states.Any(s => s.enabled && s.name == name); }

        public AnimationClip clip;

        /// Plays the default clip.
        public bool Play()
        {
            return clip && Play(clip.name);
        }

        public bool Play(string name)
        {
            var s = this[name];
            StopLayer(s);
            s.enabled = true;
            s.time = 0;
            // Gives true even for a name never added, where Unity's Play returns false when no
            // such clip exists.
            return true;
        }

        public void CrossFade(string name) { CrossFade(name, 0.3f); }

        /// <summary>
        /// The fade length is ignored: other states on the layer stop at once instead of blending
        /// out over that time as in Unity.
        /// </summary>
        public void CrossFade(string name, float fadeLength)
        {
            var s = this[name];
            StopLayer(s);
            if (!s.enabled)
                s.time = 0;
            s.enabled = true;
        }

        public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode queue)
        {
            var src = this[name];
            var s = new AnimationState { name = src.name + " - Queued Clone", clip = src.clip, layer = src.layer, wrapMode = src.wrapMode, speed = src.speed, weight = src.weight, queued = true };
            states.Add(s);
            if (queue == QueueMode.PlayNow || !states.Any(o => o != s && o.enabled && o.layer == s.layer))
            {
                StopLayer(s);
                s.enabled = true;
            }
            else
                s.waiting = true;
            return s;
        }

        void StopLayer(AnimationState keep)
        {
            foreach (var s in states.Where(s => s != keep && s.layer == keep.layer && (s.enabled || s.waiting)).ToList())
                Stop(s);
        }

        void Stop(AnimationState s)
        {
            s.enabled = s.waiting = false;
            s.time = 0;
            if (s.queued)
            {
                s.gone = true;
                states.Remove(s);
            }
        }

        internal void Tick(float dt)
        {
            foreach (var s in states.ToList())
            {
                if (s.waiting && !states.Any(o => o.enabled && o.layer == s.layer))
                {
                    s.waiting = false;
                    s.enabled = true;
                }
                if (!s.enabled)
                    continue;
                s.time += dt * s.speed;
                if (s.time < s.length)
                    continue;
                if (s.wrapMode == WrapMode.Loop)
                    s.time %= s.length;
                else if (s.wrapMode == WrapMode.ClampForever)
                    s.time = s.length;
                else
                    Stop(s);
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        /// Stand-in only: the names of the clips played, in order.
        [NonSerialized] public List<string> played = new List<string>();

        public void Play() { played.Add(clip?.name); }
        public void PlayOneShot(AudioClip clip) { played.Add(clip?.name); }
    }

    public class Texture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetColor(string property, Color color) { colors[property] = color; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out var c) ? c : Color.white; }
        public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
        public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out var o) ? o : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

        /// True when the screen point lies in the rect centred on the position (viewport units) and
        /// sized by the scale, while the element is shown.
        public bool HitTest(Vector3 screenPosition)
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return false;
            var p = transform.position;
            var s = transform.lossyScale;
            return Mathf.Abs(screenPosition.x - p.x * Screen.width) <= s.x * Screen.width / 2
                && Mathf.Abs(screenPosition.y - p.y * Screen.height) <= s.y * Screen.height / 2;
        }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public int fontSize;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// A prefab the host registered, a text file under Resources/, or a blank placeholder.
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue(path, out var found))
                return found;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Unlike Unity's Resources.Load, which gives null for a missing asset, this makes a
            // blank placeholder, and the type only picks which kind of placeholder.
            if (Engine.prefabs.TryGetValue(path, out var build))
                found = Engine.MakeAsset(build);
            else if (File.Exists(file))
                found = new TextAsset { name = path, text = File.ReadAllText(file) };
            else if (type == typeof(TextAsset))
                return null;
            else if (type == typeof(AudioClip) || path.StartsWith("Sounds/"))
                found = new AudioClip { name = path };
            else
                found = Engine.MakeAsset(() => new GameObject(path.Split('/').Last()));
            return cache[path] = found;
        }

        /// <summary>
        /// Does nothing and keeps the cache, unlike Unity, which frees assets no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
