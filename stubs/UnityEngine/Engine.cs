// Plain stand-in of the Unity engine: input, prefs, resources, scenes, web requests, physics and the other engine parts that src/ calls. Nothing is simulated or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode { None, Space, Return, Escape, A, D, P, S, T, W, Y }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>(), nextTouches = new List<Touch>();
        static bool mouseDown, nextMouseDown;
        public static Vector3 mousePosition;

        /// <summary>Whoever drives the loop presses or releases a key, clicks, or touches, for the next frame.</summary>
        public static void PressKey(KeyCode key) { lock (nextDown) nextDown.Add(key); }
        public static void ReleaseKey(KeyCode key) { lock (nextDown) nextUp.Add(key); }
        public static void Click(Vector3 position) { lock (nextDown) { mousePosition = position; nextMouseDown = true; } }
        public static void AddTouch(Touch touch) { lock (nextDown) nextTouches.Add(touch); }

        internal static void BeginFrame()
        {
            lock (nextDown)
            {
                down.UnionWith(nextDown); up.UnionWith(nextUp); touches.AddRange(nextTouches); mouseDown = nextMouseDown;
                nextDown.Clear(); nextUp.Clear(); nextTouches.Clear(); nextMouseDown = false;
            }
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); touches.Clear(); mouseDown = false; }
        internal static void Clear() { EndFrame(); BeginFrame(); EndFrame(); mousePosition = Vector3.zero; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Only button 0 can ever report a press in this stub, unlike Unity, which also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static int touchCount { get { return touches.Count; } }
    }

    /// <summary>Kept between runs in a plain file, one "key=value" a line (PlayerPrefs.path, default PlayerPrefs.txt in the working folder).</summary>
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        static Dictionary<string, string> Read()
        {
            var d = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) d[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                }
            return d;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Read().TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            var d = Read();
            d[key] = value;
            File.WriteAllLines(path, d.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    /// <summary>
    /// Load(name) reads a prefab from a plain layout, Resources/&lt;name&gt;.txt next to the build: one line per object,
    /// indented under its parent; on each line the object's name, then its component types; a field that points at
    /// an object inside the prefab is written Component.field=path/to/child. With no layout, a blank placeholder object.
    /// </summary>
    public static class Resources
    {
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string name)
        {
            Object o;
            if (!loaded.TryGetValue(name, out o)) loaded[name] = o = Build(name);
            return o;
        }

        public static T Load<T>(string name) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return (T)Load(name);
            // For any type other than GameObject this stub returns a new blank instance on every
            // call, and Load gives a placeholder for a missing layout, unlike Unity, which returns
            // null when no asset has that name.
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        static GameObject Build(string name)
        {
            string file = Path.Combine(folder, name + ".txt");
            Scene.loadingPrefab = true;
            try
            {
                if (!File.Exists(file)) return new GameObject(name);
                var stack = new List<KeyValuePair<int, GameObject>>();
                var links = new List<string[]>();
                GameObject root = null;
                foreach (string raw in File.ReadAllLines(file))
                {
                    if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                    int indent = raw.Length - raw.TrimStart().Length;
                    string[] words = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    var go = new GameObject(words[0]);
                    while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                    if (stack.Count > 0) go.transform.SetParent(stack[stack.Count - 1].Value.transform, false); else root = go;
                    stack.Add(new KeyValuePair<int, GameObject>(indent, go));
                    foreach (string w in words.Skip(1))
                    {
                        if (w == "inactive") go.active = false;
                        else if (w.Contains("=")) links.Add(new[] { words[0], w });
                        else go.AddComponent(FindType(w));
                    }
                }
                foreach (var link in links) Link(root, link[1]);
                return root;
            }
            finally { Scene.loadingPrefab = false; }
        }

        static void Link(GameObject root, string assignment)
        {
            string[] parts = assignment.Split('=');
            string[] target = parts[0].Split('.');
            Component c = root.transform.Walk().Select(t => t.gameObject.components.FirstOrDefault(x => x.GetType().Name == target[0])).First(x => x != null);
            var f = c.GetType().GetField(target[1], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (f.FieldType.IsPrimitive) { f.SetValue(c, Convert.ChangeType(parts[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture)); return; }
            Transform to = parts[1] == "." ? root.transform : root.transform.Find(parts[1]);
            f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)to.gameObject : f.FieldType == typeof(Transform) ? to : to.gameObject.GetComponent(f.FieldType));
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Object).Assembly ? 1 : 0))
            {
                t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) return types[name] = t;
            }
            throw new ArgumentException("No component type " + name);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot are ignored in this stub, unlike Unity, which uses them to cut and
        /// place the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal Texture2D() { }
    }

    /// <summary>A real HTTP GET; text, bytes, error and texture are set when it is done.</summary>
    public class WWW : YieldInstruction
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        public string url { get; private set; }
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public Texture2D texture { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }

        public WWW(string url)
        {
            this.url = url;
            task = Fetch();
        }

        async Task Fetch()
        {
            try
            {
                var response = await http.GetAsync(url).ConfigureAwait(false);
                byte[] b = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                bytes = b;
                text = System.Text.Encoding.UTF8.GetString(b);
                // The texture is 1 by 1 for any non-empty body in this stub, unlike Unity, which
                // decodes the image to its real size.
                texture = new Texture2D(b.Length > 0 ? 1 : 0, b.Length > 0 ? 1 : 0);
            }
            catch (Exception e) { error = e.Message; bytes = new byte[0]; text = ""; texture = new Texture2D(0, 0); }
        }

        internal override bool Done() { return isDone; }
        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where it releases the request and its
        /// resources.
        /// </summary>
        public void Dispose() { }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>Tests the active colliders as small spheres (radius 0.5) round their objects.</summary>
    public static class Physics
    {
        const float size = 0.5f;

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Scene.objects.Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Colliders(layerMask).Where(c => Vector3.Distance(c.transform.position, position) <= radius + size).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = -1)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (var c in Colliders(layerMask))
            {
                Vector3 to = c.transform.position - ray.origin;
                float along = to.x * ray.direction.x + to.y * ray.direction.y + to.z * ray.direction.z;
                if (along < 0 || along > maxDistance || along >= best) continue;
                if (Vector3.Distance(ray.origin + ray.direction * along, c.transform.position) > size) continue;
                best = along;
                hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * along };
            }
            return hit.collider != null;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }
    public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2f; }
    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f)
        {
            Vector3 d = transform.position - position;
            float dist = Vector3.Distance(transform.position, position);
            if (dist > radius) return;
            Vector3 dir = dist > 0 ? d / dist : Vector3.up;
            // The push goes straight into velocity with no mass and no physics step in this stub,
            // unlike Unity, which applies it as a force scaled by the body's mass.
            velocity = velocity + (dir + Vector3.up * upwardsModifier).normalized * (force * (1f - dist / radius));
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active, enabled camera on an object tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Scene.objects.Where(go => go.activeInHierarchy && go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        /// <summary>
        /// The position comes back unchanged in this stub, unlike Unity, which projects it into
        /// pixel coordinates with depth in z.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        /// <summary>
        /// The screen point is used as a world point in this stub, so the ray runs from the camera
        /// toward it, unlike Unity, which first unprojects the pixel through the camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, position - transform.position); }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f, range = 10f;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object { public float length = 1f; }

    public class AnimationState
    {
        public string name;
        public WrapMode wrapMode;
        public AnimationClip clip;
        public float time, speed = 1f;
        public int layer;
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public string playing;

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public System.Collections.IEnumerator GetEnumerator() { return states.GetEnumerator(); }
        public int GetClipCount() { return states.Count; }
        public void AddClip(AnimationClip clip, string name) { states.Add(new AnimationState { name = name, clip = clip }); }
        /// <summary>
        /// fadeLength is ignored and the switch is immediate in this stub, unlike Unity, which
        /// blends the clips over that many seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { if (this[name] != null) playing = name; }
        public void Stop() { playing = null; }
    }

    public class ParticleSystem : Component
    {
        public float startSpeed = 5f;
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public float rate;

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime { get { return new MinMaxCurve(system.rate); } set { system.rate = value.constant; } }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves its object straight toward its destination at its speed while it is not stopped.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        bool isStopped;
        public Vector3 destination;
        bool hasPath;

        /// <summary>
        /// Always returns true and moves in a straight line in this stub, unlike Unity, which
        /// returns false when no path to the target can be requested.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        internal override void Tick()
        {
            if (!isStopped && hasPath) transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>LoadScene destroys every root object that DontDestroyOnLoad did not keep, and records the name; scenes are not written.</summary>
    public static class SceneManager
    {
        public static readonly List<string> loaded = new List<string>();
        public static string lastLoaded { get { return loaded.Count == 0 ? null : loaded[loaded.Count - 1]; } }

        public static void LoadScene(string sceneName)
        {
            loaded.Add(sceneName);
            foreach (var go in Scene.objects.ToArray())
                if (go.transform.parent == null && !go.keep) Object.Destroy(go);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        /// <summary>Fingers that the driver says are over the UI.</summary>
        public static readonly HashSet<int> pointersOverUI = new HashSet<int>();
        /// <summary>
        /// With no EventSystem in the scene this stub hands back a new unattached one, unlike
        /// Unity, where current is null.
        /// </summary>
        public static EventSystem current { get { return Scene.objects.Select(go => go.GetComponent<EventSystem>()).FirstOrDefault(e => e != null) ?? new EventSystem(); } }
        public bool IsPointerOverGameObject(int pointerId) { return pointersOverUI.Contains(pointerId); }
    }
}
