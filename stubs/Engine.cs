// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours, coroutines and the
// frame loop that hosts and tests drive with Engine.Step. Plain behaviour, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static Object Alive(Object o)
        {
            return o is null || o.destroyed ? null : o;
        }

        public static bool operator ==(Object a, Object b) { return ReferenceEquals(Alive(a), Alive(b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o) is not null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        public static void Destroy(Object obj, float t)
        {
            if (obj is not null)
                Engine.destroyQueue.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go is not null)
                go.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be copied in this stub, since a Component fails the cast.
            // Unity's Instantiate also accepts a component and returns the copy's matching
            // component.
            return Engine.Clone((GameObject)original, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, keep, asset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("GameObject") { }

        public GameObject(string name)
        {
            this.name = name;
            asset = Engine.makingAsset;
            if (!asset)
                Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Switching an object on or off calls no OnEnable or OnDisable in this stub, unlike Unity;
        /// switching on only awakes scripts that have never been awoken.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value)
                Engine.AwakeUnder(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !asset)
            {
                if (Engine.deferAwake > 0)
                    Engine.pendingAwake.Add(mb);
                else if (activeInHierarchy)
                    Engine.Awake(mb);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>();
            if (activeInHierarchy)
                Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found) where T : Component
        {
            found.AddRange(go.components.OfType<T>().Where(c => !c.destroyed));
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Collect(child.gameObject, found);
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, true); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, true); }

        public static GameObject Find(string name)
        {
            // The name is matched whole, so a path such as "HUD/stick" finds nothing here, while
            // Unity reads a name containing '/' as a path through the hierarchy.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

        public Animation animation { get { return owner.animation; } }
        public AudioSource audio { get { return owner.audio; } }
        public Collider collider { get { return owner.collider; } }
        public Renderer renderer { get { return owner.renderer; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public GUITexture guiTexture { get { return owner.guiTexture; } }
        public GUIText guiText { get { return owner.guiText; } }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        public bool useGUILayout = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Invoke(this, methodName, null, false));
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine((IEnumerator)Engine.Invoke(this, methodName, value, true));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Repeat { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == (object)this); }
    }

    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentT; }
            set
            {
                var p = position;
                var r = rotation;
                var s = lossyScale;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                localScale = value is null ? s : Div(s, value.lossyScale);
            }
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 lossyScale { get { return parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }

        public Vector3 position
        {
            get { return parentT is null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT is null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT is null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return Div(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
        public void Translate(Vector3 translation) { position += rotation * translation; }

        public bool IsChildOf(Transform t)
        {
            for (var p = this; p is not null; p = p.parentT)
                if (ReferenceEquals(p, t))
                    return true;
            return false;
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal int wakeFrame;
        internal float wakeTime;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is a fixed 1/60 s and time is the frame count divided by 60, unlike Unity,
        /// where both follow the real clock; here 90 steps always make 1.5 s.
        /// </summary>
        public static float deltaTime { get { return 1f / 60; } }
        public static float time { get { return (float)(Engine.frame / 60.0); } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message?.ToString() ?? "Null"); }
    }

    /// Stand-in only: the loop a host or test drives in place of the engine's player.
    public static class Engine
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        public static Action<string> output;
        public static List<string> log = new List<string>();

        internal static int frame;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Repeat> invokes = new List<Repeat>();
        internal static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        internal static int deferAwake;
        internal static bool makingAsset;
        internal static string pendingLevel;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal class Repeat
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        public static void Print(string line)
        {
            log.Add(line);
            output?.Invoke(line);
        }

        /// Clears every scene object, timer, input and stored preference, as a fresh start of the player.
        public static void Reset()
        {
            foreach (var go in objects)
                go.destroyed = true;
            objects.Clear();
            destroyQueue.Clear();
            routines.Clear();
            invokes.Clear();
            pendingAwake.Clear();
            log.Clear();
            frame = 0;
            pendingLevel = null;
            Physics.Reset();
            Input.EndFrame();
            Input.axes.Clear();
            Resources.cache.Clear();
            PlayerPrefs.DeleteAll();
            Application.Reset();
        }

        /// Builds objects and only then wakes them, as a scene or prefab is loaded whole.
        public static void Build(Action build)
        {
            deferAwake++;
            try { build(); }
            finally { deferAwake--; }
            if (deferAwake > 0)
                return;
            var list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (var mb in list)
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                    Awake(mb);
        }

        /// Builds a template that is not part of the scene (a prefab or asset).
        public static GameObject MakeAsset(Func<GameObject> build)
        {
            var was = makingAsset;
            makingAsset = true;
            try { return build(); }
            finally { makingAsset = was; }
        }

        public static void LoadLevel(string name)
        {
            foreach (var go in objects.ToList())
                if (go.transform.parent is null && !go.keep)
                    DestroyNow(go);
            Physics.Reset();
            Application.loadedLevelName = name;
            // A name with no builder still clears the old scene and leaves an empty one, whereas
            // Unity refuses to load a scene not in the build and keeps the current one.
            if (scenes.TryGetValue(name, out var build))
            {
                Print("Loaded scene " + name);
                Build(build);
            }
            else
                Print("Loaded scene " + name + ": not in this code, empty");
        }

        /// Advances one frame of Time.deltaTime.
        public static void Step()
        {
            frame++;
            foreach (var b in Behaviours())
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in Behaviours())
                if (Live(b) && b.started)
                    Call(b, "Update");
            Physics.Step();
            foreach (var r in routines.ToList())
            {
                if (r.done || !Running(r.owner))
                    routines.Remove(r);
                else if (frame >= r.wakeFrame && Time.time >= r.wakeTime - 1e-4f)
                    Advance(r);
            }
            foreach (var i in invokes.ToList())
                if (Running(i.owner) && Time.time >= i.next - 1e-4f && invokes.Contains(i))
                {
                    i.next += i.rate;
                    Invoke(i.owner, i.method, null, false);
                }
            foreach (var a in objects.ToList().Where(o => o.activeInHierarchy).Select(o => o.animation))
                if (a && a.enabled)
                    a.Tick(Time.deltaTime);
            foreach (var b in Behaviours())
                if (Live(b) && b.started)
                    Call(b, "LateUpdate");
            foreach (var d in destroyQueue.ToList())
                if (d.due <= Time.time + 1e-4f)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
            if (pendingLevel != null)
            {
                var level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
            Input.EndFrame();
        }

        /// Runs whole frames for the given number of seconds.
        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds * 60); i++)
                Step();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).ToList();
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        static bool Running(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken)
                return;
            mb.awoken = true;
            Call(mb, "Awake");
        }

        internal static void AwakeUnder(GameObject go)
        {
            if (deferAwake > 0 || go.asset || !go.activeInHierarchy)
                return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                Awake(mb);
            foreach (var child in go.transform.children.ToList())
                AwakeUnder(child.gameObject);
        }

        /// <summary>
        /// Destroying an object here calls no OnDestroy or OnDisable on its scripts, unlike Unity.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                go.destroyed = true;
                objects.Remove(go);
                go.transform.parentT?.children.Remove(go.transform);
                foreach (var c in go.components)
                    c.destroyed = true;
            }
            else if (obj is Component c && c is not Transform)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (obj is not Component)
                obj.destroyed = true;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Coroutine { owner = owner, routine = routine };
            routines.Add(r);
            Advance(r);
            return r;
        }

        /// As in the engine, a script's exception is logged and the frame goes on.
        static void Fault(Exception e, string where)
        {
            Print(e.GetType().Name + ": " + e.Message + " (in " + where + ")");
        }

        static void Advance(Coroutine r)
        {
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (Exception e)
            {
                Fault(e, r.owner.GetType().Name + " coroutine");
                more = false;
            }
            if (!more)
            {
                r.done = true;
                return;
            }
            r.wakeFrame = frame + 1;
            // Only WaitForSeconds delays a coroutine past the next frame. A yielded Coroutine is
            // treated like null and resumes one frame later, unlike Unity, where yielding a
            // started coroutine waits until it finishes.
            r.wakeTime = r.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var found))
                return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            return methods[(type, name, argc)] = found;
        }

        /// Calls a method by name; a coroutine method is started.
        static void Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
        {
            if (Invoke(b, name, arg, hasArg) is IEnumerator routine)
                b.StartCoroutine(routine);
        }

        /// The method a call by name reaches: one taking the argument if given, else one taking none.
        static MethodInfo Receiver(MonoBehaviour b, string name, bool hasArg)
        {
            return (hasArg ? Method(b.GetType(), name, 1) : null) ?? Method(b.GetType(), name, 0);
        }

        /// Calls a method by name and returns its result (null when it has none).
        internal static object Invoke(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            var m = Receiver(b, name, hasArg);
            if (m == null)
                return null;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                var type = m.GetParameters()[0].ParameterType;
                args = new[] { arg == null || type.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, type) };
            }
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Fault(e.InnerException, b.GetType().Name + "." + name);
                return null;
            }
        }

        /// SendMessage: every behaviour of the object with that method gets it.
        internal static void Send(GameObject go, string name, object arg, bool hasArg, bool requireReceiver)
        {
            if (go.destroyed || !go.activeInHierarchy)
                return;
            var received = false;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.destroyed || Receiver(b, name, hasArg) == null)
                    continue;
                received = true;
                Call(b, name, arg, hasArg);
            }
            if (!received && requireReceiver)
                Debug.Log("SendMessage " + name + " has no receiver!");
        }

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject root = null;
            Build(() =>
            {
                var map = new Dictionary<Object, Object>();
                var pairs = new List<(Component from, Component to)>();
                root = CloneTree(original, null, map, pairs);
                foreach (var (from, to) in pairs)
                    CopyFields(from, to, map);
                root.name = original.name + "(Clone)";
                root.transform.position = position;
                root.transform.rotation = rotation;
            });
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.parentT = parent;
            parent?.children.Add(go.transform);
            go.transform.localPos = src.transform.localPos;
            go.transform.localRot = src.transform.localRot;
            go.transform.localScl = src.transform.localScl;
            foreach (var c in src.components.Where(c => c is not Transform && !c.destroyed).ToList())
            {
                var copy = go.AddComponent(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children.ToList())
                CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && t.Assembly != typeof(Engine).Assembly))
                        continue;
                    var value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                        value = mapped;
                    else if (value is Object[] array)
                    {
                        var copy = (Object[])array.Clone();
                        for (var i = 0; i < copy.Length; i++)
                            if (copy[i] is not null && map.TryGetValue(copy[i], out var m))
                                copy[i] = m;
                        value = copy;
                    }
                    // Reference fields that are not engine objects are shared, so a List in a
                    // public field is the same list in the original and the clone; Unity's
                    // instantiation copies a serialized List element by element.
                    f.SetValue(to, value);
                }
        }
    }
}
