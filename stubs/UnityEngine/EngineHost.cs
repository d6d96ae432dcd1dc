// Stand-in for Unity's player loop: EngineHost, a static world that runs frames (the host's addition), the lifecycle it drives, and Time, Input, Debug, Application, Screen, SleepTimeout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string productName = "Talking Labrador", bundleIdentifier = "com.example.labrador";
        public static int frameCount { get; private set; }

        internal static event Action<float> OnFrame;
        internal static event Action OnReset;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static string pendingScene;
        internal static AsyncOperation pendingOp;
        static readonly Queue<string> heard = new Queue<string>();
        static double fixedAcc;

        internal sealed class Inv
        {
            public MonoBehaviour target;
            public string name;
            public double due;
            public float repeat;
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform._parent == null) DestroyNow(g);
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); assets.Clear(); heard.Clear();
            Resources.cache.Clear();
            pendingScene = null; pendingOp = null;
            frameCount = 0; fixedAcc = 0;
            Time.Reset();
            Input.Reset();
            Random.rng = new System.Random(0);
            SceneManager.Reset();
            PlayerPrefs.Load();
            OnReset?.Invoke();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / 0.02 - 1e-6);
            for (int i = 0; i < n; i++) Step(0.02f);
        }

        public static void Step(float dt = 0.02f)
        {
            frameCount++;
            Time.Advance(dt);
            Input.NextFrame();
            OnFrame?.Invoke(Time.deltaTime);

            foreach (var c in Live())
                if (!c.started && c.awoken && c.isOn && Alive(c))
                {
                    c.started = true;
                    var r = Msg.Send(c, "Start");
                    if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                }

            fixedAcc += Time.deltaTime;
            while (fixedAcc >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.inFixed = true;
                try { Message("FixedUpdate"); } finally { Time.inFixed = false; }
            }
            Message("Update");

            for (bool moved = true; moved;)
            {
                moved = false;
                foreach (var co in coroutines.ToArray())
                {
                    if (co.done || co.frame == frameCount) continue;
                    if (co.owner.destroyed) { co.done = true; continue; }
                    if (co.waitUntil > Time.timeAsDouble + 1e-5) continue;
                    if (co.waitFor is Coroutine w && !w.done) continue;
                    if (co.waitFor is AsyncOperation op && !op.isDone) continue;
                    co.waitFor = null; co.waitUntil = double.MinValue; co.frame = frameCount;
                    Advance(co);
                    moved = true;
                }
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var inv in invokes.ToArray())
            {
                if (inv.due > Time.timeAsDouble + 1e-5 || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                var m = Msg.Find(inv.target.GetType(), inv.name, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {inv.target.GetType().Name}.{inv.name} couldn't be called.");
                else Msg.Call(inv.target, m, null);
            }

            Message("LateUpdate");

            foreach (var p in pendingDestroy.ToArray())
                if (p.due <= Time.timeAsDouble + 1e-5) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
            if (pendingScene != null) LoadPendingScene();
        }

        static List<Component> Live()
        {
            var list = new List<Component>();
            foreach (var g in objects.ToArray()) if (g.activeInHierarchy) list.AddRange(g.comps);
            return list;
        }
        static bool Alive(Component c) => !c.destroyed && c.go.activeInHierarchy;
        static void Message(string name)
        {
            foreach (var c in Live())
                if (c.started && c.isOn && Alive(c)) { var m = Msg.Find(c.GetType(), name, 0); if (m != null) Msg.Call(c, m, null); }
        }

        internal static void Report(Exception e) => Console.Error.WriteLine("Exception: " + e);
        internal static void Drop<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        // ---- coroutines
        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Report(ex); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                switch (e.Current)
                {
                    case IEnumerator sub: co.stack.Push(sub); continue;
                    case WaitForSeconds w: co.waitUntil = Time.timeAsDouble + w.seconds; return;
                    case Coroutine c: co.waitFor = c; return;
                    case AsyncOperation op: co.waitFor = op; return;
                    // Any other yielded value just resumes on the next frame's coroutine pass
                    // after Update; Unity instead resumes WaitForFixedUpdate after the physics
                    // step and WaitForEndOfFrame after the frame is rendered.
                    default: return;
                }
            }
        }

        // ---- lifecycle
        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Msg.Send(c, "Awake"); }
            if (!c.destroyed && c.isOn && !c.enabledCalled && c.go.activeInHierarchy) { c.enabledCalled = true; Msg.Send(c, "OnEnable"); }
        }
        internal static void Activate(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) Wake(c);
            foreach (var ch in g.transform.children.ToArray()) if (ch.go.active) Activate(ch.go);
        }
        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) Disable(c);
            foreach (var ch in g.transform.children.ToArray()) if (ch.go.active) Deactivate(ch.go);
        }
        static void Disable(Component c)
        {
            if (c is MonoBehaviour mb) mb.Stop(_ => true);
            if (c.enabledCalled) { c.enabledCalled = false; Msg.Send(c, "OnDisable"); }
        }
        internal static void Enable(Behaviour b, bool on)
        {
            if (on) Wake(b);
            else if (b.enabledCalled) { b.enabledCalled = false; Msg.Send(b, "OnDisable"); }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                DestroyTree(g);
                if (g.transform._parent != null) Drop(g.transform._parent.children, g.transform);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                Disable(c);
                if (c.awoken) Msg.Send(c, "OnDestroy");
                Forget(c);
                Drop(c.go.comps, c);
            }
            else o.destroyed = true;
        }
        static void DestroyTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c.awoken && !c.destroyed) Msg.Send(c, "OnDestroy");
            foreach (var ch in g.transform.children.ToArray()) DestroyTree(ch.go);
            foreach (var c in g.comps) Forget(c);
            g.destroyed = true;
            Drop(objects, g);
        }
        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { mb.Stop(_ => true); invokes.RemoveAll(i => ReferenceEquals(i.target, mb)); }
        }

        // ---- serialization helpers (AddComponent defaults, Instantiate copies)
        static bool IsBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; !IsBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        internal static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        internal static bool SerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray && t != typeof(string);
        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static void FillSerialized(object o, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (!Serialized(f) || f.GetValue(o) != null) continue;
                var t = f.FieldType;
                object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : IsList(t) ? Activator.CreateInstance(t) : null;
                if (v == null && SerializableClass(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    v = Activator.CreateInstance(t, true);
                    FillSerialized(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        static bool EngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType()))
            {
                if (f.IsLiteral) continue;
                if (EngineType(f.DeclaringType)) { f.SetValue(dst, Remap(f.GetValue(src), map)); continue; }
                if (Serialized(f) && TryCopy(f.GetValue(src), f.FieldType, map, depth, out var v)) f.SetValue(dst, v);
            }
        }
        static object Remap(object v, Dictionary<Object, Object> map) => v is Object o && map.TryGetValue(o, out var n) ? n : v;
        static bool TryCopy(object v, Type declared, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (v == null || v is Object || v is string || declared.IsPrimitive || declared.IsEnum) { r = Remap(v, map); return true; }
            var t = v.GetType();
            if (t.IsValueType) return true;
            if (depth > 7) return false;
            if (t.IsArray)
            {
                var a = (Array)v;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), t.GetElementType(), map, depth + 1, out var e)) na.SetValue(e, i);
                r = na; return true;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                var et = t.GetGenericArguments()[0];
                foreach (var x in (IList)v) l.Add(TryCopy(x, et, map, depth + 1, out var e) ? e : null);
                r = l; return true;
            }
            if (!SerializableClass(t)) return false;
            r = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            try { r = Activator.CreateInstance(t, true); } catch (MissingMethodException) { }
            CopyFields(v, r, map, depth + 1);
            return true;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = g; map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CloneTree(ch.go, map);
                cg.asset = false;
                cg.transform._parent = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var o = original.CloneObject(); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var g = CloneTree(src, map);
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, kv.Value, map);
                    if (c is Behaviour b) ((Behaviour)kv.Value).SetEnabledRaw(b.enabled);
                }
            g.name = src.name + "(Clone)";
            var st = src.transform;
            g.transform.localPosition = st.position; g.transform.localRotation = st.rotation; g.transform.localScale = st.lossyScale;
            g.active = false;
            if (parent != null) g.transform.SetParent(parent, worldStays);
            if (position.HasValue) g.transform.position = position.Value;
            if (rotation.HasValue) g.transform.rotation = rotation.Value;
            g.asset = false;
            g.active = src.active;
            if (g.activeInHierarchy) Activate(g);
            return map[original];
        }

        // ---- scenes
        static void LoadPendingScene()
        {
            string name = pendingScene;
            var op = pendingOp;
            pendingScene = null; pendingOp = null;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform._parent == null && !g.asset && !g.keep) DestroyNow(g);
            Console.WriteLine("[Scene] " + name);
            SceneManager.Loaded(name);
            if (op != null) op.isDone = true;
        }

        // ---- host input and assets
        public static void PressKey(KeyCode key) => Input.Queue(0, key, default);
        public static void MouseDown(float x, float y) => Input.Queue(1, KeyCode.None, new Vector3(x, y, 0));
        public static void MouseMove(float x, float y) => Input.Queue(2, KeyCode.None, new Vector3(x, y, 0));
        public static void MouseUp(float x, float y) => Input.Queue(3, KeyCode.None, new Vector3(x, y, 0));
        public static void Tap(float x, float y) { MouseDown(x, y); MouseUp(x, y); }
        public static void Say(string words) { lock (heard) heard.Enqueue(words); }
        internal static bool TryHear(out string words) { lock (heard) return heard.TryDequeue(out words); }

        public static void RegisterAsset(string path, Object asset)
        {
            if (asset is GameObject g) MakePrefab(g);
            assets[Resources.Norm(path)] = asset;
        }
        // A GameObject outside the scene, like a prefab asset: its components do not wake until it is instantiated.
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);
        public static void MakePrefab(GameObject g)
        {
            if (g.asset) return;
            if (g.activeInHierarchy) Deactivate(g);
            g.transform.SetParent(null, false);
            g.asset = true;
        }

        public static void SetMicrophoneInput(float[] samples, int frequency) => Microphone.SetInput(samples, frequency);
        public static void SetMicrophoneWav(string file) => Microphone.SetInputWav(file);

        static string projectDir;
        internal static string ProjectDir => projectDir ??= FindProject();
        static string FindProject()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }
    }

    public static class Time
    {
        static double t;
        static float dt;
        internal static bool inFixed;
        /// <summary>
        /// Fixed at 0.02 and internal in this stub, whereas Unity's Time.fixedDeltaTime is public,
        /// defaults to 0.02 and can be set by scripts.
        /// </summary>
        internal const float fixedDeltaTime = 0.02f;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float time => (float)t;
        public static double timeAsDouble => t;
        public static float timeScale { get; set; } = 1f;
        internal static void Advance(float d)
        {
            dt = d * timeScale;
            t += dt;
        }
        internal static void Reset()
        {
            t = 0; dt = 0; timeScale = 1f; inFixed = false;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static bool mDown, mUp, mHeld;
        static Vector3 mouse;
        static readonly List<(int kind, KeyCode key, Vector3 pos)> queue = new List<(int, KeyCode, Vector3)>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only button 0 is tracked in this stub, so these three return false for any other button;
        /// Unity also reports the right and middle buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mDown;
        public static bool GetMouseButton(int button) => button == 0 && mHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mUp;
        public static Vector3 mousePosition => mouse;

        internal static void Queue(int kind, KeyCode key, Vector3 pos) => queue.Add((kind, key, pos));
        // Applies queued host input, at most one press per key and one mouse event per frame.
        internal static void NextFrame()
        {
            down.Clear(); mDown = mUp = false;
            bool mouseUsed = false;
            int i = 0;
            for (; i < queue.Count; i++)
            {
                var (kind, key, pos) = queue[i];
                if (kind == 0)
                {
                    if (!down.Add(key)) break;
                }
                else
                {
                    if (mouseUsed) break;
                    mouseUsed = true;
                    mouse = pos;
                    if (kind == 1) mDown = mHeld = true;
                    if (kind == 3) { mUp = true; mHeld = false; }
                }
            }
            queue.RemoveRange(0, i);
        }
        internal static void Reset()
        {
            down.Clear(); queue.Clear(); mouse = Vector3.zero; mDown = mUp = mHeld = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message == null ? "Null" : message.ToString());
        /// <summary>
        /// Warnings and errors print to standard output exactly like Log here, whereas Unity tags
        /// them with their own log type so they show as warnings and errors.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
    }

    public static class Application
    {
        public static string productName => EngineHost.productName;
        public static string bundleIdentifier => EngineHost.bundleIdentifier;
        public static string dataPath => Path.Combine(EngineHost.ProjectDir, "Assets");
        /// <summary>
        /// Setting it does not change how often EngineHost.Step runs, unlike Unity, where it sets
        /// the frame rate the player aims for.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only prints a marker, whereas Unity closes the running player (and ignores the call in
        /// the Editor).
        /// </summary>
        public static void Quit() => Console.WriteLine("[Quit]");
        /// <summary>
        /// Prints the URL instead of opening it in a browser or handler as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[URL] " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720 in this stub, unlike Unity, which gives the
        /// current window or screen size in pixels.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
