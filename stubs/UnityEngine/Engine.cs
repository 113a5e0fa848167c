// Stand-in for the Unity engine's player loop and its small services (Time, Input, Debug, Random,
// PlayerPrefs, Application, Resources, LayerMask, attributes): a plain stand-in so that the game's
// scripts run here. The host builds scenes, presses keys and calls Engine.Step() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static bool building;
        static bool inFrame;
        internal static SceneData loadingScene;
        internal static int frame;
        internal static double scaledMs;
        internal static double unscaledMs;

        internal static SceneData NewObjectScene => loadingScene ?? SceneManager.ActiveData;

        /// <summary>The frame running, or between frames the next one, as the host's input belongs to it.</summary>
        internal static int CurrentFrame => inFrame ? frame : frame + 1;

        /// <summary>One frame of 0.02 s with one fixed step.</summary>
        public static void Step()
        {
            frame++;
            inFrame = true;
            scaledMs += 20 * Time.timeScale;
            unscaledMs += 20;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Physics.Step();
                Resume(c => c.wait is WaitForFixedUpdate);
            }
            Broadcast("Update");
            Resume(c => (c.wait == null && c.frame < frame) || (c.wait is WaitForSeconds && scaledMs >= c.until));
            Animator.PlayDue();
            Broadcast("LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            SceneManager.RunPending();
            Input.EndFrame();
            inFrame = false;
        }

        /// <summary>Forgets every object and all engine state, without messages, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            frame = 0;
            scaledMs = unscaledMs = 0;
            Time.timeScale = 1;
            Input.EndFrame();
            Input.held.Clear();
            PlayerPrefs.Reset();
            Random.InitState(0);
            Physics.Reset();
            SceneManager.Reset();
            FMODUnity.RuntimeManager.Reset();
            Localization.Settings.LocalizationSettings.Reset();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return components.OfType<MonoBehaviour>().ToList();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Call(b, message);
                }
            }
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (coroutines.Contains(c) && due(c))
                {
                    c.Advance();
                }
            }
        }

        /// <summary>Awake, then OnEnable, for each component of an object that became active, and its active children.</summary>
        internal static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                WakeComponent(c);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf && !child.destroyed)
                {
                    Wake(child.gameObject);
                }
            }
        }

        internal static void WakeComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.live && b.isActiveAndEnabled)
            {
                b.live = true;
                Call(c, "OnEnable");
            }
        }

        /// <summary>OnDisable for an object that becomes inactive, and its active children; its colliders drop their pairs.</summary>
        internal static void Sleep(GameObject go)
        {
            coroutines.RemoveAll(c => c.owner.gameObject == go);
            foreach (Component c in go.components.ToList())
            {
                if (c is Behaviour b && b.live)
                {
                    b.live = false;
                    Call(c, "OnDisable");
                }
                if (c is Collider col)
                {
                    Physics.Drop(col);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Sleep(child.gameObject);
                }
            }
        }

        /// <summary>As Unity's loader: serialized UnityEvents, arrays, strings and curves are never null.</summary>
        internal static void InitSerialized(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    Type type = f.FieldType;
                    if (type.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                    }
                    else if (type == typeof(string))
                    {
                        f.SetValue(c, "");
                    }
                    else if (type == typeof(AnimationCurve))
                    {
                        f.SetValue(c, new AnimationCurve());
                    }
                    else if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
                    {
                        f.SetValue(c, Activator.CreateInstance(type));
                    }
                }
            }
        }

        /// <summary>Calls a message method found by name, private or inherited, with or without its one argument.</summary>
        internal static bool Call(Component c, string name, bool hasArg = false, object arg = null)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                // A message that returns an IEnumerator, such as Start, runs as a coroutine.
                if (method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { hasArg ? arg : null }) is IEnumerator routine)
                {
                    ((MonoBehaviour)c).StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static bool Message(GameObject go, string name, bool hasArg, object arg)
        {
            bool received = false;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                received |= Call(b, name, hasArg, arg);
            }
            return received;
        }

        internal static void SendMessage(GameObject go, string name, bool hasArg, object arg)
        {
            if (!Message(go, name, hasArg, arg))
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime => 0.02f * timeScale;
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)(Engine.scaledMs / 1000);
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, F1, F2, F3, F4, Mouse0, Mouse1
    }

    /// <summary>A keyboard and mouse that the host presses and releases.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

        /// <summary>Unity's default axes, with no smoothing.</summary>
        public static float GetAxisRaw(string axis)
        {
            bool horizontal = axis == "Horizontal";
            float plus = GetKey(horizontal ? KeyCode.D : KeyCode.W) || GetKey(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow) ? 1 : 0;
            float minus = GetKey(horizontal ? KeyCode.A : KeyCode.S) || GetKey(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow) ? 1 : 0;
            return plus - minus;
        }

        public static float GetAxis(string axis) => GetAxisRaw(axis);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        static System.Random random = new System.Random(0);

        public static float value => (float)random.NextDouble();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }
    }

    /// <summary>
    /// Saved values, kept in memory, and in a file once the host opens one: a line a key, "key, type,
    /// value" separated by tabs.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);

        /// <summary>Reads the values saved in this file, and saves every change to it from now on.</summary>
        public static void Open(string path)
        {
            file = path;
            values.Clear();
            foreach (string[] line in File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')) : Enumerable.Empty<string[]>())
            {
                values[line[0]] = line[1] == "float" ? (object)float.Parse(line[2], CultureInfo.InvariantCulture) : int.Parse(line[2], CultureInfo.InvariantCulture);
            }
        }

        static void Set(string key, object value)
        {
            values[key] = value;
            if (file != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is float ? "float" : "int") + "\t" + ((IFormattable)p.Value).ToString(null, CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>Forgets the values and the file, for a fresh start.</summary>
        internal static void Reset()
        {
            values.Clear();
            file = null;
        }
    }

    public static class Application
    {
        public static bool isPlaying => true;
    }

    public static class Resources
    {
        /// <summary>The host ships no resources, so no path is found.</summary>
        public static Object Load(string path, Type type) => null;

        /// <summary>Every live component of a type, on active and inactive objects.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.components.OfType<T>().ToArray();
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static readonly Dictionary<int, string> userLayers = new Dictionary<int, string>();

        /// <summary>Names a user layer, as the project settings do.</summary>
        public static void SetLayerName(int layer, string name) => userLayers[layer] = name;

        public static int NameToLayer(string name)
        {
            int builtIn = Array.IndexOf(names, name);
            return builtIn >= 0 ? builtIn : userLayers.FirstOrDefault(p => p.Value == name, new KeyValuePair<int, string>(-1, null)).Key;
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
        }
    }

    public enum SystemLanguage
    {
        English,
        Spanish
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public sealed class ExecuteAlways : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAs : System.Attribute
    {
        public FormerlySerializedAs(string oldName)
        {
        }
    }
}
