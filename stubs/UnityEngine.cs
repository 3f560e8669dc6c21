// Stand-in for the Unity engine (UnityEngine): objects, components, the MonoBehaviour life cycle,
// coroutines, time, input, resources, audio, animation events, player prefs and JSON. `Engine` is not
// Unity's: it is the player loop that the host and the tests drive, one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Unity's Object.ToString adds the type name in parentheses after the name; this stub
        /// returns the name alone.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return;
            // Unity only honours DontDestroyOnLoad on a root object or a component on one, and
            // logs a warning otherwise. This stub walks up to the root and marks it, so a call on
            // a child keeps the whole hierarchy.
            Transform root = go.transform;
            while (root.parent != null) root = root.parent;
            root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = Engine.Attach(this, type);
            if (c is Behaviour b && activeInHierarchy) Engine.Enable(b);
            return c;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            // Unity's SendMessage logs an error when no component has a matching method by
            // default. This stub skips such components silently, because Call returns null when
            // nothing is found.
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
                if (!b.destroyed) Engine.Call(b, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;

        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.coroutines.RemoveAll(c => c.owner == this); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this);
            _parent = value;
            if (_parent != null) _parent.children.Add(this);
            if (worldPositionStays) position = world;
            if (was != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !was);
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null) { localPosition = value; return; }
                Vector3 s = _parent.lossyScale, d = value - _parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static Vector3 operator *(float f, Vector3 a) { return a * f; }
        public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public override string ToString() { return string.Format("({0:0.#}, {1:0.#}, {2:0.#})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        /// <summary>
        /// Unity prints each channel with three fixed decimals. The 0.### format here drops
        /// trailing zeros, so white reads RGBA(1, 1, 1, 1).
        /// </summary>
        public override string ToString() { return string.Format("RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a); }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Sin(float v) { return (float)Math.Sin(v); }
        public static float Cos(float v) { return (float)Math.Cos(v); }
        public static int RoundToInt(float v) { return (int)Math.Round(v); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Time
    {
        /// <summary>
        /// In Unity, time, deltaTime, unscaledDeltaTime and frameCount are read-only properties.
        /// Here they are writable fields that only Engine.Frame advances, starting from zero.
        /// </summary>
        public static float time, deltaTime, unscaledDeltaTime;
        public static int frameCount;
        public static float timeScale = 1f;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture { }

    public class AudioClip : Object { }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                // Unity finds assets of any type in its Resources folders and gives null when
                // nothing is there. This stub reads only a .csv file under Resources beside the
                // program, as a TextAsset.
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".csv");
                if (File.Exists(file))
                    return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                if (type == typeof(TextAsset)) return null;
            }
            // Missing art and sound: a blank placeholder named by its path.
            if (type == typeof(AudioClip)) return new AudioClip { name = path };
            return new Texture2D { name = path };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        bool audible { get { return volume > 0; } }

        public void Play()
        {
            isPlaying = true;
            // Unity plays the clip through its audio system; this stub only prints a line, and
            // prints nothing at volume zero or below. Unlike Unity, isPlaying never turns false on
            // its own when a clip would end.
            if (audible && clip != null) Console.WriteLine("[music] " + clip.name);
        }

        public void Stop()
        {
            if (isPlaying && audible) Console.WriteLine("[music] stop");
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (audible && oneShot != null) Console.WriteLine("[sfx] " + oneShot.name);
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class Animation : Behaviour
    {
        public bool playAutomatically;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        float clock;
        int next;

        public bool isPlaying { get; private set; }

        public bool Play()
        {
            clock = 0;
            next = 0;
            isPlaying = true;
            // Unity's Play returns false when there is no default clip to play. This stub always
            // returns true and only replays its event list against game time.
            return true;
        }

        public void Stop() { isPlaying = false; }

        void OnEnable() { if (playAutomatically) Play(); }
        void OnDisable() { isPlaying = false; }

        void Update()
        {
            if (!isPlaying) return;
            clock += Time.deltaTime;
            List<AnimationEvent> ordered = events.OrderBy(e => e.time).ToList();
            while (isPlaying && next < ordered.Count && ordered[next].time <= clock)
            {
                AnimationEvent e = ordered[next++];
                gameObject.SendMessage(e.functionName, e.stringParameter);
            }
            if (next >= ordered.Count) isPlaying = false;
        }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class Application
    {
        /// <summary>
        /// Unity reports the platform the player actually runs on; this stub always reports
        /// Android.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? "./save" : path;
            }
        }
        /// <summary>
        /// Unity opens the link in a browser; this stub only prints it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    public static class Handheld
    {
        /// <summary>
        /// Unity vibrates the device; this stub only prints a marker.
        /// </summary>
        public static void Vibrate() { Console.WriteLine("[vibrate]"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(File_)
                        ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Unity keeps set values in memory and writes them on Save or when the application
            // quits. This stub rewrites the whole file after every Set.
            Save();
        }

        static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

        public static void SetString(string key, string value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(File_, System.Text.Json.JsonSerializer.Serialize(Values));
        }
    }

    public static class JsonUtility
    {
        static System.Text.Json.JsonSerializerOptions Options()
        {
            // Unity's JsonUtility writes public fields and private [SerializeField] fields but no
            // properties. System.Text.Json with IncludeFields writes public fields and public
            // properties, and skips private fields whatever their attributes.
            return new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        }
        public static string ToJson(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), Options()); }
        public static T FromJson<T>(string json) { return System.Text.Json.JsonSerializer.Deserialize<T>(json, Options()); }
    }

    /// <summary>
    /// The player loop that Unity runs: the host and the tests call Frame, one frame of FrameSeconds game time.
    /// </summary>
    public static class Engine
    {
        public const float FrameSeconds = 1f / 30f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysPending = new HashSet<KeyCode>();
        static List<Object> destroyQueue = new List<Object>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        internal static string activeScene = string.Empty;

        /// <summary>Raised each frame after Update and the coroutines.</summary>
        public static event Action OnFrame;

        /// <summary>Exceptions thrown by game code; like Unity, the frame goes on after one.</summary>
        public static List<Exception> Errors = new List<Exception>();

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToList(); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void PressKey(KeyCode key) { keysPending.Add(key); }

        public static string Path(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
            return path;
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameSeconds); i < n; i++) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameSeconds;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            keysDown = keysPending;
            keysPending = new HashSet<KeyCode>();

            RunStarts();
            foreach (Behaviour b in behaviours.ToList())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update", null);
            StepCoroutines(false);
            if (OnFrame != null) OnFrame();
            StepCoroutines(true);

            while (destroyQueue.Count > 0)
            {
                List<Object> queue = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            if (pendingScene != null) LoadPendingScene();
            keysDown.Clear();
        }

        public static void Broadcast(string methodName, object value)
        {
            foreach (GameObject go in Objects)
                if (go.activeInHierarchy) go.SendMessage(methodName, value);
        }

        public static void Pause(bool isPause) { CallAll("OnApplicationPause", isPause); }
        public static void Quit() { CallAll("OnApplicationQuit", null); }

        static void CallAll(string methodName, object value)
        {
            foreach (Behaviour b in behaviours.ToList())
                if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, methodName, value);
        }

        internal static void LoadScene(string name) { pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.keep).ToList()) DestroyNow(go);
            activeScene = name;
            Action build;
            if (scenes.TryGetValue(name, out build)) build();
            else Console.Error.WriteLine("[error] no scene named " + name);
        }

        static void RunStarts()
        {
            for (bool again = true; again; )
            {
                again = false;
                foreach (Behaviour b in behaviours.ToList())
                {
                    if (b.started || b.destroyed || !b.awoken || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    again = true;
                    object result = Call(b, "Start", null);
                    if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
                }
            }
        }

        internal static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (c is Behaviour b) behaviours.Add(b);
            return c;
        }

        internal static void Enable(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down a hierarchy whose active state just changed.</summary>
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.destroyed || go.activeInHierarchy != nowActive) continue;
                if (nowActive) Enable(b);
                else if (b.awoken && b.enabled) Call(b, "OnDisable", null);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.active && go.activeInHierarchy == nowActive) ActivationChanged(child.gameObject, nowActive);
        }

        /// <summary>Calls a method by name, private ones too, walking up the class chain.</summary>
        internal static object Call(Behaviour target, string methodName, object value)
        {
            MethodInfo m = Find(target.GetType(), methodName);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Console.Error.WriteLine("[error] " + e.InnerException);
                return null;
            }
        }

        static MethodInfo Find(Type type, string methodName)
        {
            string key = type.FullName + ":" + methodName;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == methodName && mi.GetParameters().Length <= 1);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null || !owner.gameObject.activeInHierarchy) return null;
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (!coroutines.Contains(co) || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && co.frame == Time.frameCount) continue;
                if (co.wait is WaitForSeconds && Time.time < co.resumeAt) continue;
                Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Console.Error.WriteLine("[error] " + e);
                    coroutines.Remove(co);
                    return;
                }
                if (!more) { co.stack.Pop(); continue; }
                object current = co.stack.Peek().Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = current;
                co.frame = Time.frameCount;
                if (current is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                return;
            }
            coroutines.Remove(co);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is Behaviour b) Teardown(b);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            if (go.activeInHierarchy)
            {
                go.active = false;
                ActivationChanged(go, false);
            }
            DestroyTree(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) Teardown(b);
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Teardown(Behaviour b)
        {
            if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable", null);
            if (b.awoken) Call(b, "OnDestroy", null);
            b.destroyed = true;
            behaviours.Remove(b);
            coroutines.RemoveAll(c => c.owner == b);
        }

        /// <summary>
        /// Instantiate: copies a hierarchy with the public and [SerializeField] fields of its components, and
        /// points references inside it at the copies.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy)
            {
                copy.active = false;
                copy.SetActive(true);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.active = false;
            map[source] = go;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = Attach(go, c.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                childCopy.active = child.gameObject.active;
            }
            go.active = source.active;
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            IList list = value as IList;
            if (list == null || value is Array) return value;
            IList copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list) copy.Add(Remap(item, map));
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
