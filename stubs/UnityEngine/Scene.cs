// Plain stand-in of the Unity engine: the scene, script messages, coroutines and the frame loop, written from how src/ calls them.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool loadingPrefab;
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[key] = m;
            }
            return m;
        }

        // Calls a message a script defines (private ones too); an exception is logged and the frame goes on.
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null || mb.destroyed) return;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
        }

        internal static void Awaken(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static Dictionary<GameObject, bool> ActiveStates(Transform root)
        {
            return root.Walk().ToDictionary(t => t.gameObject, t => t.gameObject.activeInHierarchy);
        }

        // Sends OnEnable / OnDisable (and a first Awake) to every object whose activeInHierarchy changed.
        internal static void ActiveChanged(Transform root, Dictionary<GameObject, bool> before)
        {
            foreach (var t in root.Walk())
            {
                GameObject go = t.gameObject;
                bool was, now = go.activeInHierarchy;
                before.TryGetValue(go, out was);
                if (was == now) continue;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (now) { if (!mb.awoken) Awaken(mb); else if (mb.enabled) Call(mb, "OnEnable"); }
                    else if (mb.awoken) { if (mb.enabled) Call(mb, "OnDisable"); mb.StopAllCoroutines(); }
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            var c = obj as Component;
            // Destroying a Transform here destroys its whole GameObject, unlike Unity, which
            // refuses to destroy a Transform and logs an error.
            if (c is Transform) { DestroyNow(c.gameObject); return; }
            if (go != null)
            {
                foreach (var t in go.transform.Walk().Reverse())
                {
                    foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray()) DestroyNow(mb);
                    t.gameObject.destroyed = true;
                    foreach (var comp in t.gameObject.components) comp.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                go.transform.parentT = null;
            }
            else if (c != null)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                    mb.StopAllCoroutines();
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void DestroyDue()
        {
            var due = doomed.Where(d => d.Value <= Time.time).ToList();
            foreach (var d in due) { doomed.Remove(d); DestroyNow(d.Key); }
        }

        // Instantiate: copies the whole hierarchy with its components and points fields that referred inside the original at the copy.
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var copies = new List<Component>();
            GameObject root = CloneTree(src, map, copies);
            root.name = src.name + "(Clone)";
            foreach (var c in copies) Relink(c, map);
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            if (!loadingPrefab && root.activeInHierarchy)
                foreach (var t in root.transform.Walk().ToArray())
                    if (t.gameObject.activeInHierarchy) foreach (var c in t.gameObject.components.ToArray()) Awaken(c);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> copies)
        {
            var go = new GameObject(src.name) { active = src.active, tag = src.tag, layer = src.layer };
            map[src] = go;
            go.components.Clear();
            foreach (var c in src.components.Where(x => !x.destroyed))
            {
                // MemberwiseClone copies every field, private and unserialized ones included,
                // unlike Unity's Instantiate, which copies only serialized fields and leaves the
                // others at their initial values.
                var copy = (Component)c.MemberwiseCloneOf();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                copies.Add(copy);
                var mb = copy as MonoBehaviour;
                if (mb != null) mb.ResetState();
                var t = copy as Transform;
                if (t != null) { go.transform = t; t.parentT = null; t.children = new List<Transform>(); }
            }
            foreach (var child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map, copies);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void Relink(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c), mapped;
                    if (v == null || f.IsInitOnly) continue;
                    if (v is Object) { if (map.TryGetValue(v, out mapped)) f.SetValue(c, mapped); }
                    else if (v is Array && !(v is byte[]))
                    {
                        var a = (Array)((Array)v).Clone();
                        for (int i = 0; i < a.Length; i++) if (a.GetValue(i) != null && map.TryGetValue(a.GetValue(i), out mapped)) a.SetValue(mapped, i);
                        f.SetValue(c, a);
                    }
                    else if (v is IList && v.GetType().IsGenericType)
                    {
                        var l = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object o in (IList)v) l.Add(o != null && map.TryGetValue(o, out mapped) ? mapped : o);
                        f.SetValue(c, l);
                    }
                }
        }

        internal static void Clear()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parentT == null) DestroyNow(go);
            objects.Clear();
            doomed.Clear();
        }
    }

    internal static class CloneExtension
    {
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static object MemberwiseCloneOf(this object o) { return memberwise.Invoke(o, null); }
    }

    /// <summary>The frame loop that a start or a test drives (not a Unity type: the engine's own player loop).</summary>
    public static class EngineLoop
    {
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        /// <summary>Runs an action on the loop's thread in the next frame, after Update, as the engine runs network handlers (safe from any thread).</summary>
        public static void Post(Action action) { posted.Enqueue(action); }

        static IEnumerable<MonoBehaviour> Live()
        {
            return Scene.objects.ToArray().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());
        }

        public static void Step(float deltaTime = 0.02f)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            foreach (var mb in Live()) if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Scene.Call(mb, "Start"); }
            // FixedUpdate runs exactly once per Step with that frame's deltaTime, unlike Unity,
            // which runs it zero or more times per frame on a fixed timestep.
            foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Scene.Call(mb, "FixedUpdate");
            foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Scene.Call(mb, "Update");
            Action a;
            while (posted.TryDequeue(out a))
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var go in Scene.objects.ToArray()) if (go.activeInHierarchy) foreach (var b in go.components.OfType<Behaviour>().ToArray()) if (b.enabled && !(b is MonoBehaviour)) b.Tick();
            foreach (var go in Scene.objects.ToArray()) foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) mb.RunInvokes();
            foreach (var mb in Live()) mb.RunCoroutines();
            foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Scene.Call(mb, "LateUpdate");
            Scene.DestroyDue();
            Input.EndFrame();
        }

        /// <summary>Steps frames of the given length until the time has passed.</summary>
        public static void Advance(float seconds, float deltaTime = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += deltaTime) Step(deltaTime);
        }

        /// <summary>Runs frames in real time until Application.Quit.</summary>
        public static void Run(float frameSeconds = 0.02f)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            Application.quitting = false;
            while (!Application.quitting)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                Thread.Sleep(TimeSpan.FromSeconds(frameSeconds));
            }
            foreach (var mb in Live()) Scene.Call(mb, "OnApplicationQuit");
        }

        /// <summary>Ends the scene: every object is destroyed and time, input, prefs and loaded prefabs start anew.</summary>
        public static void Reset()
        {
            Scene.Clear();
            Action a;
            while (posted.TryDequeue(out a)) { }
            Time.time = 0; Time.timeScale = 1; Time.deltaTime = 0;
            Input.Clear();
            Resources.loaded.Clear();
            UnityEngine.SceneManagement.SceneManager.loaded.Clear();
            Application.quitting = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        List<Coroutine> routines = new List<Coroutine>();
        List<KeyValuePair<string, float[]>> invokes = new List<KeyValuePair<string, float[]>>();

        internal void ResetState() { awoken = started = false; routines = new List<Coroutine>(); invokes = new List<KeyValuePair<string, float[]>>(); }

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float[]>(methodName, new[] { Time.time + time, -1f })); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add(new KeyValuePair<string, float[]>(methodName, new[] { Time.time + time, repeatRate })); }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Key == methodName); }

        internal void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (destroyed || i.Value[0] > Time.time + 1e-5f || !invokes.Contains(i)) continue;
                if (i.Value[1] < 0) invokes.Remove(i); else i.Value[0] += Math.Max(i.Value[1], 1e-4f);
                Scene.Call(this, i.Key);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            routines.Add(c);
            c.MoveNext();
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Scene.Find(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public void StopAllCoroutines() { foreach (var r in routines) r.done = true; routines.Clear(); }

        internal void RunCoroutines()
        {
            foreach (var r in routines.ToArray()) if (!r.done && r.Ready()) r.MoveNext();
            routines.RemoveAll(r => r.done);
        }
    }

    public class YieldInstruction
    {
        internal virtual bool Done() { return true; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        object waiting;
        float until;

        internal override bool Done() { return done; }

        internal bool Ready()
        {
            if (waiting is WaitForSeconds) return Time.time + 1e-5f >= until;
            if (waiting is YieldInstruction) return ((YieldInstruction)waiting).Done();
            return true;
        }

        internal void MoveNext()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { done = true; return; }
            waiting = routine.Current;
            if (waiting is WaitForSeconds) until = Time.time + ((WaitForSeconds)waiting).seconds;
            else if (waiting is IEnumerator) waiting = owner.StartCoroutine((IEnumerator)waiting);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Application
    {
        internal static volatile bool quitting;
        public static void Quit() { quitting = true; }
        /// <summary>
        /// Only prints the URL, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
    }

    public static class Debug
    {
        /// <summary>Every logged line goes here and to the console (a start or a test may listen).</summary>
        public static event Action<string> logged;
        static void Write(string line) { Console.WriteLine(line); var l = logged; if (l != null) l(line); }
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
    }
}
