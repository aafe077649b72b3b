// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the members that
// the game's scripts and their host (example/, tests/) call, so that the scripts run outside Unity. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        private static readonly List<GameObject> live = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            this.transform = this.AddComponent<Transform>();
            live.Add(this);
        }

        public Transform transform { get; }

        // The old property that the scripts read: whether the object itself is active.
        public bool active { get; private set; } = true;

        public void SetActive(bool value) => this.active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            this.components.Add(component);
            return component;
        }

        public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

        // Only active objects are found, as in Unity.
        public static GameObject Find(string name) => live.Find(o => o.active && o.name == name);

        // Calls the method of that name, private or public, on every script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in this.components.ToArray())
            {
                Call(component, methodName, value);
            }
        }

        internal static void Call(Component component, string methodName, object value = null)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        internal static List<GameObject> Live => live;
        internal IEnumerable<MonoBehaviour> Scripts => this.components.OfType<MonoBehaviour>();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => this.gameObject.transform;
        public T GetComponent<T>() => this.gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        public int childCount => this.children.Count;
        public Transform GetChild(int index) => this.children[index];
        public void SetParent(Transform parent) => parent.children.Add(this);
    }

    public class Renderer : Component
    {
        private Material[] list = new Material[0];

        // As in Unity, a copy of the array: a change counts once it is set back.
        public Material[] materials
        {
            get => (Material[])this.list.Clone();
            set => this.list = value;
        }
    }

    public class Material : Object
    {
        public Material(string name) => this.name = name;
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Mathf
    {
        public static float Floor(float f) => MathF.Floor(f);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static KeyCode? released;
        public static bool GetKeyUp(KeyCode key) => released == key;
    }

    // Kept in a file beside the program and read back at first use, so the values last between runs as on a phone.
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
        public static void DeleteAll() => values = new Dictionary<string, string>();
    }

    // The host's part of the engine: what the Unity player does between the scripts.
    public static class Engine
    {
        // A new scene: the objects of the one before are gone.
        public static void NewScene() => GameObject.Live.Clear();

        // One frame: the clock moves on by the length times the time scale, the key given is released, and every
        // enabled script on an active object gets Start the first time, then Update.
        public static void Frame(float seconds, KeyCode? keyUp = null)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Input.released = keyUp;
            foreach (MonoBehaviour script in RunningScripts().Where(s => !s.started))
            {
                script.started = true;
                GameObject.Call(script, "Start");
            }
            foreach (MonoBehaviour script in RunningScripts())
            {
                GameObject.Call(script, "Update");
            }
            Input.released = null;
        }

        private static IEnumerable<MonoBehaviour> RunningScripts() =>
            GameObject.Live.ToArray().Where(o => o.active).SelectMany(o => o.Scripts).Where(s => s.enabled);

        // Two objects hit each other: each gets OnCollisionEnter with the other.
        public static void Collide(GameObject a, GameObject b)
        {
            a.SendMessage("OnCollisionEnter", new Collision { gameObject = b });
            b.SendMessage("OnCollisionEnter", new Collision { gameObject = a });
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // For the host: the scene asked for last.
        public static string lastLoaded;

        public static void LoadScene(string sceneName)
        {
            lastLoaded = sceneName;
            Console.WriteLine("Scene loaded: " + sceneName);
        }

        public static void LoadSceneAsync(string sceneName) => LoadScene(sceneName);
    }
}
