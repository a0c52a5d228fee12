// Stand-in for Unity's UnityEngine namespace: not the engine, only the members that src/ and the
// launcher call, behaving as Unity does where the game relies on it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed, pendingDestroy;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Unity's Object.ToString gives the name followed by the type in parentheses; this stub
        /// gives the name alone.
        /// </summary>
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Instantiate(original, parent);
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).scene = -1;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal int scene = SceneManagement.SceneManager.activeIndex;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Unity's AddComponent runs Awake, and OnEnable if the component is enabled, straight away
        /// on an active object; this stub runs neither, so the new behaviour is left out of Start
        /// and Update until Engine.Activate reaches it, which happens only when its object goes
        /// from inactive to active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>An active object by name; NAME#2 is the second of that name.</summary>
        public static GameObject Find(string name) => Engine.Find(name);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Activate(this, value);
        }

        /// <summary>
        /// Unity's SendMessage logs an error by default when no component has the method, and it
        /// can also call a method that takes one argument; this stub calls only parameterless
        /// methods and says nothing when none is found.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) Engine.Send(behaviour, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual string Describe() => null;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awake, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    /// <summary>Only its size: kept beside the object's Transform.</summary>
    public class RectTransform : Component
    {
        public Rect rect;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Plays nothing in this stub, unlike Unity, which plays the clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        internal override string Describe() => FormattableString.Invariant($"[camera size {orthographicSize:0.##}]");
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
        internal override string Describe() => $"[sprite {sprite?.name}{(flipX ? " flipped" : "")}]";
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>Triggers only: a trigger with an event calls it through SendMessage once its clip has played.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, AnimationEvent> clipEvents = new Dictionary<string, AnimationEvent>();
        private readonly List<(float at, string method)> due = new List<(float, string)>();

        public void SetTrigger(string name)
        {
            if (clipEvents.TryGetValue(name, out var e)) due.Add((Time.time + e.time, e.functionName));
        }

        private void Update()
        {
            foreach (var e in due.Where(e => Time.time >= e.at).ToList())
            {
                due.Remove(e);
                gameObject.SendMessage(e.method);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Runs as a nested coroutine that ends once the predicate holds.</summary>
    public sealed class WaitUntil : IEnumerator
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public bool MoveNext() => !predicate();
        public object Current => null;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        private volatile bool done;
        public bool isDone { get => done; internal set => done = value; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal Func<bool> ready;
        internal bool done;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Application.Write(message, LogType.Log);
        public static void LogError(object message) => Application.Write(message, LogType.Error);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Raised on the main thread only: lines logged on other threads wait for the next frame.</summary>
        public static event LogCallback logMessageReceived;
        internal static int mainThread = Thread.CurrentThread.ManagedThreadId;
        private static readonly ConcurrentQueue<(string, LogType)> fromOtherThreads = new ConcurrentQueue<(string, LogType)>();

        internal static void Write(object message, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? $"{message}" : $"{type}: {message}");
            if (Thread.CurrentThread.ManagedThreadId == mainThread) logMessageReceived?.Invoke($"{message}", "", type);
            else fromOtherThreads.Enqueue(($"{message}", type));
        }

        internal static void Flush()
        {
            while (fromOtherThreads.TryDequeue(out var line)) logMessageReceived?.Invoke(line.Item1, "", line.Item2);
        }
    }

    /// <summary>Kept in a JSON file, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GrammarArena", "prefs.json");
        private static Dictionary<string, string> values;
        public static string path { get => file; set { file = value; values = null; } }
        private static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static int GetInt(string key, int defaultValue = 0) => HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => HasKey(key) ? Values[key] : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        private static void Set(string key, object value)
        {
            Values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(Values));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Unity's JsonUtility writes only public fields and private [SerializeField] fields;
        /// Json.NET, used here, also writes public properties and leaves out private
        /// [SerializeField] fields, so the JSON can differ from Unity's in both directions.
        /// </summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class QualitySettings
    {
        private static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
            new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() => FormattableString.Invariant($"(x:{x:0.###}, y:{y:0.###}, width:{width:0.###}, height:{height:0.###})");
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class MultilineAttribute : Attribute { public MultilineAttribute(int lines) { } }
    public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
}
