using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: the project settings, the frame loop and the input, read from commands.
/// </summary>
public static class Host
{
    /// <summary>
    /// A fresh engine with the project's settings: layers, scenes in the build, locales, bank content.
    /// </summary>
    public static void Setup()
    {
        Engine.Reset();
        LayerMask.SetLayerName(8, "Player");
        LayerMask.SetLayerName(9, "Environment");
        LayerMask.SetLayerName(10, "Path");
        LayerMask.SetLayerName(11, "Proxy");

        SceneManager.Register("Menu", Scenes.Menu);
        SceneManager.Register("Settings", Scenes.Settings);
        SceneManager.Register("Creditos", Scenes.Credits);
        SceneManager.Register("Game", Scenes.Game);
        for (int i = 0; i < Scenes.AreaCenters.Length; i++)
        {
            int area = i;
            SceneManager.Register("Area" + (i + 1), () => Scenes.AreaProps(area));
        }
        SceneManager.Register("Dialogue", Scenes.Dialogue);
        SceneManager.Register("DropdownSample", Scenes.DropdownSample);
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
        SceneManager.sceneUnloaded += scene => Console.WriteLine("scene unloaded: " + scene.name);

        LocalizationSettings.AvailableLocales.Locales.Add(new Locale(SystemLanguage.English, "en"));
        LocalizationSettings.AvailableLocales.Locales.Add(new Locale(SystemLanguage.Spanish, "es"));

        RuntimeManager.EventLengths["event:/SFX/FOOTSTEPS/Player Footsteps"] = 0.3f;
        RuntimeManager.EventLengths["event:/SFX/NPC/NPC TALK"] = 1f;
        RuntimeManager.EventLengths["event:/SFX/Fanfare"] = 2f;
    }

    /// <summary>
    /// Starts the game at a scene, as the player does, with the saved values kept in prefsFile when
    /// one is given (in memory otherwise).
    /// </summary>
    public static void Open(string scene, string prefsFile = null)
    {
        Setup();
        if (prefsFile != null)
        {
            PlayerPrefs.Open(prefsFile);
        }
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>
    /// Runs one command line: keys and frames, a pointer or UI action, or an inspection.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string name = string.Join(" ", words.Skip(1));
        string setName = string.Join(" ", words.Skip(1).SkipLast(1));
        switch (words[0])
        {
            case "click":
                Get<Button>(name)?.onClick.Invoke();
                break;
            case "set":
                GameObject target = Find(setName);
                if (target?.GetComponent<Slider>() is Slider slider)
                {
                    slider.value = float.Parse(words.Last(), CultureInfo.InvariantCulture);
                }
                else if (target?.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
                {
                    dropdown.value = int.Parse(words.Last());
                }
                break;
            case "toggle":
                Get<Toggle>(name)?.isOn = true;
                break;
            case "enter":
                Get<IPointerEnterHandler>(name)?.OnPointerEnter(new PointerEventData());
                break;
            case "leave":
                Get<IPointerExitHandler>(name)?.OnPointerExit(new PointerEventData());
                break;
            case "inspect":
                Inspect(name);
                return;
            default:
                Keys(words);
                return;
        }
        Engine.Step();
    }

    /// <summary>
    /// "KEY... [xN]": holds the keys for N frames (1 when left out), then lets them go.
    /// </summary>
    static void Keys(string[] words)
    {
        int frames = 1;
        if (words.Last().StartsWith("x") && int.TryParse(words.Last().Substring(1), out int n))
        {
            frames = n;
            words = words.SkipLast(1).ToArray();
        }
        KeyCode[] keys = new KeyCode[words.Length];
        for (int i = 0; i < words.Length; i++)
        {
            if (!Enum.TryParse(words[i], true, out keys[i]))
            {
                Console.WriteLine("unknown key or command: " + words[i]);
                return;
            }
        }
        foreach (KeyCode key in keys)
        {
            Input.Press(key);
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
        foreach (KeyCode key in keys)
        {
            Input.Release(key);
        }
    }

    /// <summary>
    /// An object by name, active ones first.
    /// </summary>
    public static GameObject Find(string name)
    {
        GameObject found = GameObject.Find(name) ?? Resources.FindObjectsOfTypeAll<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
        if (found == null)
        {
            Console.WriteLine("no object named " + name);
        }
        return found;
    }

    static T Get<T>(string name)
    {
        GameObject go = Find(name);
        return go == null ? default : go.GetComponent<T>();
    }

    static void Inspect(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            return;
        }
        Console.WriteLine(go.name + ": " + (go.activeSelf ? "active" : "inactive") + (go.activeSelf && !go.activeInHierarchy ? " (parent inactive)" : "") + ", position " + go.transform.position + ", scale " + go.transform.localScale);
        foreach (Component c in go.GetComponents<Component>())
        {
            var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                .Select(f => f.Name + "=" + Show(f.GetValue(c))).ToList();
            if (fields.Count > 0)
            {
                Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(" ", fields));
            }
        }
    }

    static string Show(object value)
    {
        switch (value)
        {
            case null:
                return "null";
            case UnityEngine.Object o:
                return o ? o.name : "null";
            case float f:
                return f.ToString("0.###", CultureInfo.InvariantCulture);
            case string text when text.Length > 60:
                return text.Substring(0, 57).Replace("\n", " ") + "...";
            case IDictionary d:
                return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + "=" + Show(d[k]))) + "}";
            case IEnumerable e when !(value is string):
                return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
            default:
                return value.ToString();
        }
    }
}
