// Stand-in for the Unity engine (UnityEngine), which is not on these machines: only the members that
// src/ and example/ call. Objects live in the active scene; the host advances the game with
// EngineLoop.Step, one frame of 1/60 s. Physics, rendering and sound are not simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        // A component goes by its object's name.
        public string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c) c.gameObject.name = value;
                else objectName = value;
            }
        }

        /// <summary>
        /// This copies every field, including private fields that are not serialized. Unity's
        /// Instantiate copies only serialized fields and leaves the rest as a new script would have
        /// them.
        /// </summary>
        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// Clones the object with its children and its scripts' field values into the active scene;
        /// fields that point inside the original point inside the clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = original.Clone(null, map);
            // Only fields holding a single Object are remapped, so references inside arrays or
            // lists still point into the original. Unity remaps those as well.
            foreach (Object part in map.Values)
                if (part is MonoBehaviour)
                    foreach (FieldInfo field in part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (field.GetValue(part) is Object value && map.TryGetValue(value, out Object mapped))
                            field.SetValue(part, mapped);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            SceneManager.GetActiveScene().Add(copy);
            return copy;
        }

        /// <summary>
        /// Removes the object from its scene t seconds from now, at the end of that frame.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0f)
        {
            // Only a GameObject can be destroyed here; Unity's Destroy also accepts a component or
            // an asset.
            EngineLoop.destroys.Add((obj, Time.time + t));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour script && script.awake && gameObject.activated)
                    EngineLoop.Call(script, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public void StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(this, routine);
        public void StartCoroutine(string methodName) => StartCoroutine(EngineLoop.Call(this, methodName) as IEnumerator);

        /// <summary>
        /// Stops the coroutine that runs this very enumerator; a new one stops nothing.
        /// </summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (EngineLoop.Routine r in EngineLoop.routines)
                if (r.routine == routine) r.done = true;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal Scene rootScene;
        internal bool activated, destroyed;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Made in the scene that is loading (or the active one), under parent where given. A prefab
        /// stays out of every scene until it is instantiated.
        /// </summary>
        public GameObject(string name, Transform parent = null, bool prefab = false)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (parent != null)
            {
                transform.parent = parent;
                parent.children.Add(transform);
            }
            else if (!prefab)
            {
                (SceneManager.loading ?? SceneManager.GetActiveScene()).Add(this);
            }
        }

        public bool activeInHierarchy => activeSelf && !destroyed
            && (transform.parent == null ? rootScene != null && rootScene.loaded : transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This matches the name only; Unity's GameObject.Find also accepts a path such as a/b.
        /// </summary>
        public static GameObject Find(string name) => Search(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Search(g => g.tag == tag);

        static GameObject Search(Predicate<GameObject> match)
        {
            foreach (GameObject g in SceneManager.GetActiveScene().All())
                if (g.activeInHierarchy && match(g)) return g;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activated && component is MonoBehaviour script) Wake(script);
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy) Activate();
            else Deactivate();
        }

        // Awake once, when first active in the hierarchy; OnEnable each time it becomes active.
        internal void Activate()
        {
            if (activated || !activeInHierarchy) return;
            activated = true;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour script && activated) Wake(script);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Activate();
        }

        void Wake(MonoBehaviour script)
        {
            if (!script.awake)
            {
                script.awake = true;
                EngineLoop.Call(script, "Awake");
            }
            if (script.enabled && activated) EngineLoop.Call(script, "OnEnable");
        }

        // OnDisable on the enabled scripts; the object's coroutines stop, as in Unity.
        internal void Deactivate()
        {
            if (!activated) return;
            activated = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour script && script.awake)
                {
                    if (script.enabled) EngineLoop.Call(script, "OnDisable");
                    foreach (EngineLoop.Routine r in EngineLoop.routines)
                        if (r.owner == script) r.done = true;
                }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Deactivate();
        }

        internal void Remove()
        {
            Deactivate();
            destroyed = true;
            if (transform.parent != null) transform.parent.children.Remove(transform);
            else rootScene?.roots.Remove(this);
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, parent, true) { tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                var clone = (Component)c.Copy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour script) script.awake = script.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in transform.children)
                child.gameObject.Clone(copy.transform, map);
            return copy;
        }

        internal IEnumerable<GameObject> WithChildren()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.WithChildren())
                    yield return g;
        }
    }

    /// <summary>
    /// Position only adds up along the parents; rotations are kept as plain angles.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        public Quaternion rotation { get => new Quaternion { eulerAngles = eulerAngles }; set => eulerAngles = value.eulerAngles; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// This finds direct children by name only; Unity's Transform.Find also follows a path down
        /// to grandchildren.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Floor(float f) => (float)Math.Floor(f);

        public static float PingPong(float t, float length)
        {
            float r = t % (2f * length);
            if (r < 0f) r += 2f * length;
            return length - Math.Abs(r - length);
        }

        /// <summary>
        /// Eases current towards target like a critically damped spring over Time.deltaTime, and
        /// never overshoots the target.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime;
            if (dt <= 0f) return current;
            float omega = 2f / Math.Max(0.0001f, smoothTime);
            float x = omega * dt;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * dt;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float result = target + (change + temp) * decay;
            if (target - current > 0f == result > target)
            {
                result = target;
                currentVelocity = 0f;
            }
            return result;
        }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        // The int overload excludes max.
        public static int Range(int min, int max) => max <= min ? min : source.Next(min, max);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        internal static int frameCount;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Writes to standard error, as a player's log does.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static int targetFrameRate;
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "driving-game");

        // What the game asked of the device, for the host to see.
        public static bool quitRequested;
        public static string openedUrl;

        public static RuntimePlatform platform => OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Unlike Unity, nothing closes: play goes on and only the flag is set for the host.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        /// <summary>
        /// No browser opens; Unity hands the URL to the system.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
            openedUrl = url;
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Nothing is rendered: a blank 1x1 PNG of that name goes to Application.persistentDataPath.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename),
                Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The width is fixed here; Unity reports the real screen's width.
        /// </summary>
        public static int width = 1080;
    }

    public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Plain values that the host sets: keys held by name, axes and touches.
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<string> keys = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Touch[] touches = new Touch[0];

        public static bool GetKey(string name) => keys.Contains(name);
        /// <summary>
        /// The key is matched by enum name, so KeyCode.UpArrow matches "UpArrow". The result stays
        /// true for as long as the name is in keys, whereas Unity's GetKeyDown is true only in the
        /// frame of the press.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key.ToString());
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static Touch GetTouch(int index) => touches[index];
    }

    public class Collider : Behaviour
    {
        /// <summary>
        /// Physics is not rebuilt: the host says that other entered this trigger. Its scripts, disabled
        /// ones too as in Unity, get OnTriggerEnter while both colliders are enabled and their objects
        /// active.
        /// </summary>
        public void SendTriggerEnter(Collider other)
        {
            if (!enabled || !other.enabled || !gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return;
            foreach (Component c in gameObject.components.ToArray())
                if (c is MonoBehaviour script && script.awake) EngineLoop.Call(script, "OnTriggerEnter", other);
        }
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 value) ? value : new Vector2();
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Each renderer has one material, shared by reference; Unity's material getter makes an
        /// instance of the shared material on first use.
        /// </summary>
        public Material material = new Material();
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>
    /// The host's side of the engine: runs the frames and sends the scripts their messages by name.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        internal class Routine { public MonoBehaviour owner; public IEnumerator routine; public float wakeAt; public int frame; public bool done; }
        internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(GameObject target, float at)> destroys = new List<(GameObject, float)>();

        /// <summary>
        /// One frame: Start where due, Update, invocations, coroutines, LateUpdate, due destroys,
        /// then a scene load that was asked for.
        /// </summary>
        public static void Step()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            List<MonoBehaviour> scripts = Running();
            foreach (MonoBehaviour s in scripts)
                if (!s.started && Live(s))
                {
                    s.started = true;
                    Call(s, "Start");
                }
            foreach (MonoBehaviour s in scripts)
                if (s.started && Live(s)) Call(s, "Update");
            foreach (Invocation i in invokes.ToArray())
                if (Time.time >= i.at && !i.owner.gameObject.destroyed)
                {
                    i.at += i.rate;
                    Call(i.owner, i.method);
                }
            foreach (Routine r in routines.ToArray())
                if (!r.done && r.frame < Time.frameCount && Time.time >= r.wakeAt) Advance(r);
            routines.RemoveAll(r => r.done);
            foreach (MonoBehaviour s in scripts)
                if (s.started && Live(s)) Call(s, "LateUpdate");
            foreach (var d in destroys.ToArray())
                if (Time.time >= d.at)
                {
                    destroys.Remove(d);
                    d.target.Remove();
                }
            SceneManager.FinishLoad();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
        }

        /// <summary>
        /// Calls a script's method by name, public or not; an exception is logged and play goes on.
        /// </summary>
        internal static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            var r = new Routine { owner = owner, routine = routine };
            routines.Add(r);
            Advance(r);
        }

        // Runs to the next yield: null waits a frame, WaitForSeconds that much scaled time.
        static void Advance(Routine r)
        {
            bool more;
            try
            {
                more = r.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            r.done |= !more;
            r.frame = Time.frameCount;
            // Any other yielded value, including a nested IEnumerator, waits one frame. Unity runs
            // a yielded IEnumerator as a nested coroutine and resumes only after it ends.
            r.wakeAt = r.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal static void Clear()
        {
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
        }

        static bool Live(MonoBehaviour s) => s.enabled && s.gameObject.activated;

        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in SceneManager.GetActiveScene().All())
                foreach (Component c in g.components)
                    if (c is MonoBehaviour s && Live(s)) list.Add(s);
            return list;
        }
    }
}
