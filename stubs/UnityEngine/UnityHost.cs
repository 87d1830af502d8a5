// Stand-in for the Unity engine's player loop (UnityEngine): one static world that the host steps
// frame by frame. It runs the scripts' lifecycle messages by name (Awake, OnEnable, Start, Update,
// FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy, OnLevelWasLoaded), SendMessage, Invoke,
// coroutines, Destroy, Instantiate and level loads. Members here are the host's side of the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static int buildingAsset, deferring;
        static List<Component> deferred = new List<Component>();
        internal static double now;
        internal static float deltaTime;
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
        static string pendingLevel;
        static List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Seconds of game time per frame.</summary>
        public static float FrameTime = 0.02f;
        public static int FrameCount { get; private set; }
        /// <summary>Level names in build order; their index is what OnLevelWasLoaded receives.</summary>
        public static List<string> Levels = new List<string>();
        /// <summary>Builds a level's objects, as the scene would hold them, when the code loads it.</summary>
        public static Action<string> LevelBuilder;
        /// <summary>What the engine did that a player would see or hear: "level X", "sound X", "url X", "quit".</summary>
        public static event Action<string> Noted;
        public static readonly List<string> Notes = new List<string>();
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static string LoadedLevel;
        public static string StreamingAssetsPath;
        public static bool EchoLogs = true;

        /// <summary>Empties the world: every object, asset, level, coroutine and note goes, time restarts at zero.</summary>
        public static void Reset(string prefsPath = null)
        {
            foreach (GameObject go in objects.ToList()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); deferred.Clear(); coroutines.Clear(); destroys.Clear(); invokes.Clear(); pendingOps.Clear();
            assets.Clear(); Notes.Clear(); Logs.Clear(); Exceptions.Clear();
            buildingAsset = deferring = 0; now = 0; deltaTime = 0; FrameCount = 0;
            pendingLevel = null; LoadedLevel = null; LevelBuilder = null; Noted = null;
            Levels = new List<string> { "Title", "Loading", "Select", "Bedroom", "Kitchen", "Stable", "Armour", "Archery", "Hunting" };
            Application.Reset();
            Input.keys.Clear();
            Physics2D.Reset();
            GUI.color = Color.white;
            PlayerPrefs.Open(prefsPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-host-prefs-" + Guid.NewGuid().ToString("N") + ".txt"));
            FingerGestures.Reset();
            AndroidActivity.Reset();
            Random.InitState(Environment.TickCount);
        }

        public static void Note(string what)
        {
            Notes.Add(what);
            if (Noted != null) Noted(what);
        }

        internal static void Log(string line)
        {
            Logs.Add(line);
            if (EchoLogs) Console.WriteLine(line);
        }

        // ---- assets ----
        /// <summary>Makes an asset that Resources.Load and asset bundles hand out under this path or name.</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }
        /// <summary>Builds a prefab: its objects stay out of the world and its scripts never run until it is instantiated.</summary>
        public static GameObject Prefab(string path, Func<GameObject> build)
        {
            buildingAsset++;
            GameObject go;
            try { go = build(); } finally { buildingAsset--; }
            foreach (GameObject g in go.transform.Walk()) { g.asset = true; objects.Remove(g); }
            Register(path, go);
            return go;
        }
        /// <summary>Builds objects the way a loaded scene holds them: Awake and OnEnable run once all fields are set.</summary>
        public static void Scene(Action build)
        {
            deferring++;
            try { build(); }
            finally { deferring--; if (deferring == 0) Flush(); }
        }
        static void Flush()
        {
            List<Component> list = deferred.ToList();
            deferred.Clear();
            foreach (Component c in list) Wake(c);
        }

        // ---- the frame loop ----
        public static void Frame()
        {
            // What the host destroyed between frames goes before this frame's scripts run.
            DestroyDue();
            FrameCount++;
            deltaTime = FrameTime;
            now += FrameTime;
            foreach (MonoBehaviour b in Live())
                if (!b.started && Runs(b)) { b.started = true; Call(b, "Start", null, false); }
            // FixedUpdate runs exactly once per frame here, with physics stepped by the same
            // FrameTime, whereas Unity calls it zero or more times per frame on its own fixed
            // timestep.
            foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Call(b, "FixedUpdate", null, false);
            Physics2D.Step(FrameTime);
            foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Call(b, "Update", null, false);
            foreach (var inv in invokes.ToList())
                if (inv.Item3 <= now + 1e-6) { invokes.Remove(inv); if (inv.Item1 != null && Runs(inv.Item1)) Call(inv.Item1, inv.Item2, null, false); }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.Ready()) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Call(b, "LateUpdate", null, false);
            // OnGUI gets only one Layout pass and one Repaint pass per frame and no input events,
            // whereas Unity also sends OnGUI once for each mouse and keyboard event.
            foreach (EventType type in new[] { EventType.Layout, EventType.Repaint })
            {
                Event.current = new Event { type = type };
                foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Call(b, "OnGUI", null, false);
            }
            DestroyDue();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadNow(level);
                foreach (AsyncOperation op in pendingOps) op.isDone = true;
                pendingOps.Clear();
            }
        }

        static void DestroyDue()
        {
            foreach (var d in destroys.ToList())
                if (d.Value <= now + 1e-6) { destroys.Remove(d); DestroyNow(d.Key); }
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
        /// <summary>Steps frames until this much game time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = now + seconds - 1e-6;
            while (now < end) Frame();
        }
        /// <summary>Steps frames until the condition holds; false if it never did within the time.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30)
        {
            double end = now + maxSeconds;
            while (!condition()) { if (now >= end) return false; Frame(); }
            return true;
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.awoken && b._enabled && b.gameObject.activeInHierarchy; }
        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
            return list;
        }

        // ---- messages ----
        static MethodInfo Find(Type type, string name, bool hasArg)
        {
            string key = type.FullName + ":" + name + ":" + hasArg;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                var cands = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length == (hasArg ? 1 : 0) ? 0 : 1).ToList();
                if (cands.Count > 0) { found = cands[0]; break; }
            }
            methods[key] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            MethodInfo m = Find(b.GetType(), name, hasArg);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { hasArg ? Convert(arg, ps[0].ParameterType) : (ps[0].HasDefaultValue ? ps[0].DefaultValue : Default(ps[0].ParameterType)) };
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result);
            }
            catch (TargetInvocationException e) { Fail(e.InnerException ?? e); }
            return true;
        }
        static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
        static object Convert(object arg, Type t)
        {
            if (arg == null || t.IsInstanceOfType(arg)) return arg;
            if (t.IsEnum) return Enum.ToObject(t, arg);
            try { return System.Convert.ChangeType(arg, t); } catch { return arg; }
        }
        internal static void Fail(Exception e)
        {
            Exceptions.Add(e);
            Log("Exception: " + e);
        }

        internal static void Send(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || !go.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).awoken)
                    received |= Call((MonoBehaviour)c, method, value, hasValue);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        /// <summary>What a device or the physics would send an object: a touch's OnPress, a trigger's OnTriggerEnter2D, an animation event.</summary>
        public static void Send(GameObject go, string method, object value = null)
        {
            Send(go, method, value, value != null, SendMessageOptions.DontRequireReceiver);
        }

        // ---- lifecycle ----
        internal static void Added(Component c)
        {
            if (c.gameObject.asset) return;
            if (deferring > 0) { deferred.Add(c); return; }
            Wake(c);
        }
        static void Wake(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.destroyed || b.awoken || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake", null, false);
            if (b._enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null, false);
        }
        internal static void ActiveChanged(GameObject go, bool on)
        {
            if (go.asset || (deferring > 0 && on)) return;
            Activate(go.transform, true, on);
        }
        static void Activate(Transform t, bool root, bool on)
        {
            if (!root && !t.gameObject.active) return;
            foreach (Component c in t.gameObject.components.ToList())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                if (on) { if (!b.awoken) Wake(b); else if (b._enabled) Call(b, "OnEnable", null, false); }
                else { if (b.awoken && b._enabled) Call(b, "OnDisable", null, false); StopCoroutines(b); }
            }
            foreach (Transform child in t.children.ToList()) Activate(child, false, on);
        }
        internal static void EnabledChanged(Behaviour be)
        {
            MonoBehaviour b = be as MonoBehaviour;
            if (b == null || b.gameObject == null || b.gameObject.asset || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { if (deferring == 0) Wake(b); return; }
            Call(b, b._enabled ? "OnEnable" : "OnDisable", null, false);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroys.Add(new KeyValuePair<Object, double>(obj, now + t));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = go.transform.Walk().ToList();
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToList()) Teardown(c, g.activeInHierarchy);
                foreach (GameObject g in all) { g.destroyed = true; objects.Remove(g); foreach (Component c in g.components) c.destroyed = true; }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            Component comp = (Component)obj;
            // Destroying a Transform is ignored silently here, whereas Unity refuses it with an
            // error message.
            if (comp is Transform) return;
            Teardown(comp, comp.gameObject.activeInHierarchy);
            comp.destroyed = true;
            comp.gameObject.components.Remove(comp);
        }
        static void Teardown(Component c, bool active)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.destroyed) return;
            if (b.awoken && b._enabled && active) Call(b, "OnDisable", null, false);
            if (b.awoken) Call(b, "OnDestroy", null, false);
            StopCoroutines(b);
        }

        internal static IEnumerable<Component> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToList()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Fail(e); co.done = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator) { co.stack.Push((IEnumerator)cur); continue; }
                co.wait = cur;
                co.frame = FrameCount;
                if (cur is WaitForSeconds) co.resumeAt = now + ((WaitForSeconds)cur).seconds - 1e-6;
                return;
            }
        }
        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine co in coroutines) if (co.owner == b) co.done = true;
            invokes.RemoveAll(i => i.Item1 == b);
        }
        internal static void Invoke(MonoBehaviour b, string method, float time)
        {
            invokes.Add(Tuple.Create(b, method, now + time));
        }

        // ---- levels ----
        internal static void LoadLevel(string name, AsyncOperation op)
        {
            pendingLevel = name;
            if (op != null) pendingOps.Add(op);
        }
        static void LoadNow(string name)
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
            // A level name missing from Levels is appended and loaded here, whereas Unity refuses
            // to load a level that is not in the build settings and logs an error.
            if (!Levels.Contains(name)) Levels.Add(name);
            LoadedLevel = name;
            Note("level " + name);
            if (LevelBuilder != null) Scene(() => LevelBuilder(name));
            int index = Levels.IndexOf(name);
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed) Send(go, "OnLevelWasLoaded", index, true, SendMessageOptions.DontRequireReceiver);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Action<GameObject> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            deferring++;
            GameObject copy;
            try
            {
                copy = CloneTree(root.transform, map);
                copy.name = root.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                if (place != null) place(copy);
            }
            finally { deferring--; }
            if (deferring == 0) Flush();
            return (Object)map[original];
        }
        static GameObject CloneTree(Transform t, Dictionary<object, object> map)
        {
            GameObject src = t.gameObject;
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            go.transform.localPosition = t.localPosition;
            go.transform.localRotation = t.localRotation;
            go.transform.localScale = t.localScale;
            map[src] = go; map[t] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(c.GetType());
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in t.children)
            {
                GameObject cg = CloneTree(child, map);
                cg.transform.SetParentRaw(go.transform);
            }
            foreach (Component nc in go.components) if (!(nc is Transform)) Added(nc);
            return go;
        }
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
        /// <summary>
        /// Instantiate copies every instance field of the script and of the plain objects it holds,
        /// including private, non-serialized and dictionary fields, whereas Unity's Instantiate
        /// copies only serialized fields and leaves the rest at their initial values.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (engineBases.Contains(t)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(dst, Remap(f.GetValue(src), map));
            }
            if (src is Behaviour) ((Behaviour)dst)._enabled = ((Behaviour)src)._enabled;
        }
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            object m;
            if (map.TryGetValue(v, out m)) return m;
            if (v is Object) return v;
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Array)
            {
                Array a = (Array)v, na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList && t.IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object o in (IList)v) nl.Add(Remap(o, map));
                return nl;
            }
            if (v is IDictionary)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in (IDictionary)v) nd[e.Key] = Remap(e.Value, map);
                return nd;
            }
            if (t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System")) return v;
            object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal bool Ready()
        {
            if (UnityHost.FrameCount <= frame) return false;
            if (wait is WaitForSeconds) return UnityHost.now >= resumeAt;
            if (wait is Coroutine) return ((Coroutine)wait).done;
            if (wait is WWW) return ((WWW)wait).isDone;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
