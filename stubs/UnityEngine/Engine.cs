// Stand-in for the Unity player's loop (not Unity API): scene loading, messages, coroutines,
// Destroy and Instantiate as Unity does them, and a text screen that the player types into.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> doomed = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int? sceneToLoad;
        private static bool loading;

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, then destroys and a pending scene load.</summary>
        public static void Step(float deltaTime = 0.02f)
        {
            Application.mainThread = Thread.CurrentThread.ManagedThreadId;
            Application.Flush();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var b in Live().Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            // Unity runs FixedUpdate on its own fixed timestep, zero or more times in a frame;
            // this stub runs it exactly once per Step, whatever deltaTime is.
            foreach (var b in Live().Where(b => b.started)) Send(b, "FixedUpdate");
            foreach (var b in Live().Where(b => b.started)) Send(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (!c.done && (c.ready == null || c.ready())) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            while (doomed.Count > 0)
            {
                var batch = doomed.ToList();
                doomed.Clear();
                batch.ForEach(Kill);
            }
            if (sceneToLoad is int index) Load(index);
        }

        /// <summary>Steps frames of game time without sleeping.</summary>
        public static void Wait(float seconds)
        {
            for (float end = Time.time + seconds; Time.time < end;) Step();
        }

        /// <summary>Destroys every object, as Unity does on quit.</summary>
        public static void Quit()
        {
            sceneToLoad = null;
            // Unity sends OnApplicationQuit to the game's objects before tearing them down; this
            // stub sends no OnApplicationQuit and goes straight to OnDisable and OnDestroy through
            // Kill.
            objects.Where(g => g.transform.parent == null).ToList().ForEach(Kill);
            doomed.Clear();
            coroutines.Clear();
        }

        private static List<Behaviour> Live() => objects
            .Where(g => g.activeInHierarchy && !Doomed(g))
            .SelectMany(g => g.components.OfType<Behaviour>())
            .Where(b => b.awake && b.enabled && !b.pendingDestroy).ToList();

        private static bool Doomed(GameObject g) => g.pendingDestroy || g.transform.parent != null && Doomed(g.transform.parent.gameObject);

        private static void Load(int index)
        {
            sceneToLoad = null;
            objects.Where(g => g.scene != -1 && g.transform.parent == null).ToList().ForEach(Kill);
            SceneManager.activeIndex = index;
            loading = true;
            var before = objects.Count;
            SceneManager.sceneBuilders[index]();
            loading = false;
            foreach (var root in objects.Skip(before).Where(g => g.transform.parent == null && g.activeSelf).ToList()) Activate(root, true);
        }

        /// <summary>Awake (once) and OnEnable, or OnDisable, down the hierarchy.</summary>
        internal static void Activate(GameObject go, bool on)
        {
            if (loading) return;
            foreach (var b in go.components.OfType<Behaviour>().ToList())
            {
                if (on && !b.awake) { b.awake = true; Send(b, "Awake"); }
                if (b.awake && b.enabled && !b.destroyed) Send(b, on ? "OnEnable" : "OnDisable");
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject, on);
        }

        /// <summary>Calls an event method, private or inherited, looked up the whole class chain.</summary>
        internal static void Send(Component target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); method == null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            try { method?.Invoke(target, null); }
            catch (TargetInvocationException e) { Application.Write(e.InnerException, LogType.Exception); }
        }

        /// <summary>
        /// Unity refuses to start a coroutine on an inactive object and logs an error; this stub
        /// runs it up to its first yield anyway, and Step marks it done on the next frame.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs a coroutine up to its next yield; a yielded IEnumerator runs nested at once.</summary>
        private static void Advance(Coroutine c)
        {
            c.ready = null;
            try
            {
                while (c.stack.Count > 0)
                {
                    var top = c.stack.Peek();
                    if (!top.MoveNext()) { c.stack.Pop(); continue; }
                    switch (top.Current)
                    {
                        case IEnumerator nested: c.stack.Push(nested); continue;
                        case WaitForSeconds w: var until = Time.time + w.seconds; c.ready = () => Time.time >= until; return;
                        case AsyncOperation op: c.ready = () => op.isDone; return;
                        case Coroutine other: c.ready = () => other.done; return;
                        default: return;
                    }
                }
            }
            catch (Exception e) { Application.Write(e, LogType.Exception); }
            c.done = true;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        internal static void Destroy(Object obj)
        {
            if (!obj || obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            doomed.Add(obj);
        }

        private static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.children.ToList().ForEach(t => Kill(t.gameObject));
                go.components.ToList().ForEach(Kill);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awake)
                {
                    if (b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>Copies the whole hierarchy and its serialized fields; references into the original
        /// point into the copy, other fields take their defaults, and run-time listeners are left behind.</summary>
        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            if (!loading && copy.activeInHierarchy) Activate(copy, true);
            return copy;
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            if (!source.activeSelf) go.SetActive(false);
            go.transform.SetParent(parent);
            go.transform.position = source.transform.position;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                clone.gameObject = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children) Copy(child.gameObject, go.transform, map);
            return go;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Object[] array:
                    var copy = (Object[])array.Clone();
                    for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
                    return copy;
                case Delegate _: return null;
                case UnityEventBase e: return Activator.CreateInstance(e.GetType());
                // Only Object references and Object arrays get remapped into the copy; any other
                // reference, such as a list of objects or a serializable class instance, is shared
                // between the original and the clone here, whereas Unity's Instantiate gives the
                // clone its own copy and remaps the Object references inside it.
                default: return value;
            }
        }

        /// <summary>The player's screen: reads commands until the input ends, running frames in real time.</summary>
        public static void Run(TextReader input, float deltaTime = 0.02f)
        {
            var lines = new BlockingCollection<string>();
            new Thread(() => { for (string l; (l = input.ReadLine()) != null;) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            float resumeAt = 0;
            while (!lines.IsCompleted || Time.time < resumeAt)
            {
                while (Time.time >= resumeAt && lines.TryTake(out var line))
                {
                    var words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 2 && words[0] == "wait") resumeAt = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
                    else Command(line);
                }
                Step(deltaTime);
                Thread.Sleep((int)(deltaTime * 1000));
            }
            Quit();
        }

        /// <summary>show | click NAME | type NAME TEXT | slide NAME VALUE | select NAME INDEX | wait SECONDS;
        /// NAME#2 is the second active object of that name.</summary>
        public static void Command(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            var target = words.Length > 1 ? Find(words[1]) : null;
            string arg = words.Length > 2 ? words[2] : "";
            switch (words[0])
            {
                case "show": Show(); return;
                case "click" when target?.GetComponent<Button>() is Button b: b.onClick.Invoke(); return;
                case "type" when target?.GetComponent<TMP_InputField>() is TMP_InputField input: input.text = arg; return;
                case "slide" when target?.GetComponent<Slider>() is Slider s: s.value = float.Parse(arg, CultureInfo.InvariantCulture); return;
                case "select" when target?.GetComponent<TMP_Dropdown>() is TMP_Dropdown d: d.value = int.Parse(arg); return;
            }
            Console.WriteLine($"? {line} (commands: show, click NAME, type NAME TEXT, slide NAME VALUE, select NAME INDEX, wait SECONDS)");
        }

        internal static GameObject Find(string name)
        {
            var parts = name.Split('#');
            int nth = parts.Length > 1 ? int.Parse(parts[1]) : 1;
            return objects.Where(g => g.name == parts[0] && g.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
        }

        /// <summary>Prints the active objects that show something, by name and text.</summary>
        public static void Show()
        {
            Console.WriteLine($"---- scene {SceneManager.activeIndex}");
            foreach (var root in objects.Where(g => g.transform.parent == null).ToList()) Show(root, "");
        }

        private static void Show(GameObject go, string indent)
        {
            if (!go.activeInHierarchy) return;
            var parts = go.components.Select(c => c.Describe()).Where(d => d != null).ToList();
            if (parts.Count > 0) Console.WriteLine($"{indent}{go.name}: {string.Join(" ", parts)}");
            foreach (var child in go.transform.children.ToList()) Show(child.gameObject, indent + "  ");
        }
    }
}
