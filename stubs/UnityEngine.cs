// Stand-in for the Unity engine, which can't be had here: only the members that the game's scripts
// call, and Engine, which the host (example/) drives: the frame loop, the keys, the scene loader and
// a plain text renderer standing in for the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        /// <summary>The object's behaviours get OnDestroy; it and its children leave their parent and the scene.</summary>
        public static void Destroy(GameObject obj)
        {
            // Unity delays destruction until the end of the frame; this stub destroys at once,
            // children first, and takes only a GameObject.
            for (var i = obj.transform.childCount - 1; i >= 0; i--)
                Destroy(obj.transform.GetChild(i).gameObject);
            foreach (var component in obj.components)
                component.destroyed = true;
            obj.destroyed = true;
            foreach (var behaviour in obj.components.OfType<MonoBehaviour>())
                behaviour.Call("OnDestroy");
            obj.transform.parent = null;
            Engine.objects.Remove(obj);
        }

        /// <summary>A copy of the object with its children and components; the copy's references into the original point into the copy.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // The copies get no Awake, unlike Unity's Instantiate, which runs Awake on an active
            // copy.
            var copies = new Dictionary<object, object>();
            var copy = Copy(original, copies);
            foreach (var behaviour in copies.Values.OfType<MonoBehaviour>())
                for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(behaviour) is object value && copies.TryGetValue(value, out var mapped))
                            field.SetValue(behaviour, mapped);
            copy.transform.parent = parent;
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // The clone is shallow, so a list or array field is shared with the original,
                // where Unity copies serialized fields.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copies).transform.parent = copy.transform;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only the flag changes here, and no OnEnable or OnDisable is sent as Unity would.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public void SendMessage(string methodName)
        {
            // A method that no behaviour has is passed over silently, where Unity by default logs
            // an error for a message with no receiver.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;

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

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Calls the method of that name, private ones too, once that much game time has passed, unless this object was destroyed.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        /// <summary>Runs the routine up to its first yield at once, and on from there each frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // The yielded value is ignored, so a WaitForSeconds resumes on the very next frame.
            // Only destroying the object stops the routine, while Unity also stops it on
            // deactivation.
            if (routine.MoveNext())
                Engine.coroutines.Add((this, routine));
        }

        internal void Call(string methodName) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    /// <summary>What the host drives: frames, keys, scenes and the screen.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour behaviour, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static float time;
        /// <summary>Builds the named scene, for SceneManager.LoadScene.</summary>
        public static Action<string> sceneLoader;

        public static void Press(KeyCode key) => keysDown.Add(key);

        public static void Release(KeyCode key) => keysUp.Add(key);

        /// <summary>One frame: game time moves on, then Start, Update, due Invokes and coroutines run.</summary>
        public static void Step(float seconds)
        {
            time += seconds;
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                if (behaviour) behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b))
                behaviour.Call("Update");
            foreach (var due in invokes.Where(i => i.time <= time + 0.001f).OrderBy(i => i.time).ToList())
            {
                invokes.Remove(due);
                if (due.behaviour) due.behaviour.Call(due.method);
            }
            foreach (var coroutine in coroutines.ToList())
                if (!coroutine.behaviour || !coroutine.routine.MoveNext())
                    coroutines.Remove(coroutine);
            keysDown.Clear();
            keysUp.Clear();
        }

        /// <summary>Destroys every object of the scene.</summary>
        public static void Clear()
        {
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList())
                Object.Destroy(root);
        }

        /// <summary>Takes the object and its children out of the scene, as a prefab stands outside it.</summary>
        public static GameObject Prefab(GameObject obj)
        {
            objects.Remove(obj);
            foreach (var child in obj.transform.children)
                Prefab(child.gameObject);
            return obj;
        }

        /// <summary>The active objects, indented by parent, each with its text and its image's sprite and colour.</summary>
        public static string Render()
        {
            var screen = new StringBuilder();
            foreach (var root in objects.Where(o => o.transform.parent == null))
                Render(root, "", screen);
            return screen.ToString();
        }

        static void Render(GameObject obj, string indent, StringBuilder screen)
        {
            if (!obj.activeSelf)
                return;
            screen.Append(indent + obj.name);
            var text = obj.GetComponent<UI.Text>()?.text ?? obj.GetComponent<TextMesh>()?.text;
            if (!string.IsNullOrEmpty(text))
                screen.Append(": " + text.TrimEnd().Replace(Environment.NewLine, " / "));
            var image = obj.GetComponent<UI.Image>();
            if (image != null)
                screen.Append($" [{(image.sprite == null ? "" : image.sprite.name + " ")}{image.color}]");
            screen.AppendLine();
            foreach (var child in obj.transform.children)
                Render(child.gameObject, indent + "  ", screen);
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);

        public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
    }

    public static class Screen
    {
        public static int height;
    }

    /// <summary>Kept in a file in the working directory, so that the next start sees them.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.json";
        static Dictionary<string, string> values;
        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            // Each set writes the file at once; Unity keeps changes in memory until Save or quit.
            Values[key] = value;
            File.WriteAllText(file, JsonConvert.SerializeObject(values));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.Delete(file);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Unity prints RGBA(r, g, b, a); this stub prints hex, which is what Render shows.
        /// </summary>
        public override string ToString() => $"#{r:X2}{g:X2}{b:X2}{a:X2}";
    }

    public class Sprite : Object
    {
    }

    /// <summary>
    /// Load never gives null here, even for a path with no asset; Unity's Resources.Load returns
    /// null in that case.
    /// </summary>
    public static class Resources
    {
        /// <summary>The game's art is missing: a blank sprite named by its path.</summary>
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>No sound device here: Play prints one line naming the sound's object.</summary>
    public class AudioSource : Component
    {
        public void Play() => Console.WriteLine($"(sound: {gameObject.name})");
    }

    /// <summary>A real HTTP POST; text is the reply's body, or empty when no server answers.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text { get; }

        /// <summary>
        /// The request is sent and read inside the constructor, which blocks; Unity's WWW sends in
        /// the background and fills text once isDone.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (var header in headers)
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            try
            {
                text = new StreamReader(client.Send(request).Content.ReadAsStream()).ReadToEnd();
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                text = "";
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color32 color = new Color32(255, 255, 255, 255);
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Every object of the scene is destroyed, then the host's loader builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            // Unity loads the scene on the next frame; this stub clears and builds at once, before
            // LoadScene returns to its caller.
            Engine.Clear();
            Engine.sceneLoader(sceneName);
        }
    }
}
