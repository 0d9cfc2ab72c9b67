// Stand-in for the Unity engine: only the members that src/ and the host in example/ call, on .NET.
// No physics and no renderer. Engine is the player loop and the scene list that the host drives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public enum KeyCode { Escape }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        // Both ends included.
        public static float Range(float min, float max) => min + (max - min) * random.Next(int.MaxValue) / (float)(int.MaxValue - 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time;
        // One frame is a fixed step of 0.02 s.
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Input
    {
        public static Vector3 acceleration;
        internal static KeyCode? down;
        public static bool GetKeyDown(KeyCode key) => down == key;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    /// <summary>Kept in a text file in the working folder, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(file))
                        foreach (var pair in File.ReadAllLines(file).Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2))
                            values[pair[0]] = pair[1];
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var n) ? n : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        /// <summary>
        /// Every write saves the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(int index) => Engine.pending = index;
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quit = true; }
        // There is no browser on this device: the address is shown.
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only a GameObject can be cloned here: passing a component throws InvalidCastException,
        /// whereas Unity clones the component's object and returns the new component.
        /// </summary>
        public static Object Instantiate(Object original) => ((GameObject)original).Copy(null);

        /// <summary>
        /// The object and its children leave the scene at once and get OnDisable but no OnDestroy.
        /// Unity destroys at the end of the frame and sends OnDestroy.
        /// </summary>
        public static void Destroy(Object obj) => ((GameObject)obj).Remove();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        public GameObject gameObject => this;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            var tree = Tree().ToList();
            var before = tree.Select(o => o.activeInHierarchy).ToList();
            activeSelf = value;
            for (int i = 0; i < tree.Count; i++)
                if (before[i] != tree[i].activeInHierarchy)
                    tree[i].Notify(before[i] ? "OnDisable" : "OnEnable");
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        /// <summary>
        /// A method name that no script defines is silently ignored. Unity's default SendMessage
        /// logs an error when no receiver is found.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                b.Call(methodName, value);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
                // Awake is never sent in this stub, so a new script gets only OnEnable; Unity
                // calls Awake before it.
                if (activeInHierarchy && b.enabled)
                    b.Call("OnEnable");
            }
            return c;
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        void Notify(string message)
        {
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
                b.Call(message);
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components)
                copy.Attach(c.Clone());
            foreach (var child in transform.children.ToList())
                child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void Remove()
        {
            var tree = Tree().ToList();
            foreach (var o in tree.Where(o => o.activeInHierarchy).ToList())
                o.Notify("OnDisable");
            foreach (var o in tree)
            {
                o.destroyed = true;
                Engine.objects.Remove(o);
            }
            transform.parent = null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Clone()
        {
            // Fields are copied as they are, so references to objects inside the original still
            // point at them in the clone. Unity remaps such references to the cloned counterparts.
            var c = (Component)MemberwiseClone();
            if (c is MonoBehaviour b)
                b.started = false;
            return c;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // Parents add their offset and their turn; they do not rotate or scale their children.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles
        {
            get => parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent == null ? value : value - parent.eulerAngles;
        }

        // From the heading alone.
        public Vector3 forward => new Vector3((float)Math.Sin(eulerAngles.y * Math.PI / 180), 0, (float)Math.Cos(eulerAngles.y * Math.PI / 180));

        public Transform root => parent == null ? this : parent.root;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children match, by exact name; Unity also accepts a path such as "a/b".
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.gameObject.name == n);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Debug.Log(message);

        // Due on scaled time, so it waits while the game is paused.
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        // Messages are found by name, public or private, as the engine does.
        internal void Call(string method, object arg = null)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    public class Collider : Component { }

    public class WheelCollider : Collider
    {
        public float steerAngle;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = 1;
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class AudioSource : Behaviour { }

    public class Canvas : Behaviour { }

    /// <summary>The player loop and the scene list, driven by the host.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour b, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static int? pending;
        public static bool quit;

        public static void AddScene(int index, string name, Action build) => scenes[index] = (name, build);

        internal static int Index(string name) => scenes.First(s => s.Value.name == name).Key;

        /// <summary>Destroys every object of the old scene, then builds the new one.</summary>
        public static void Load(int index)
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList())
                o.Remove();
            invokes.Clear();
            Application.loadedLevel = index;
            scenes[index].build();
        }

        /// <summary>Runs one frame; true when it ended by loading a scene.</summary>
        public static bool Frame()
        {
            var answers = later.ToList();
            later.Clear();
            answers.ForEach(a => a());
            behaviours.RemoveAll(b => b.gameObject.destroyed);
            foreach (var b in behaviours.ToList())
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    b.Call("Start");
                }
            if (Time.timeScale > 0)
                Each("FixedUpdate");
            Each("Update");
            Time.time += Time.deltaTime;
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.b.gameObject.destroyed)
                    i.b.Call(i.method);
            }
            Input.down = null;
            if (pending == null)
                return false;
            int index = pending.Value;
            pending = null;
            Load(index);
            return true;
        }

        static bool Runs(MonoBehaviour b) => b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (var b in behaviours.ToList())
                if (b.started && Runs(b))
                    b.Call(message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Application.LoadLevel(Engine.Index(sceneName));
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour { }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
