// Stand-in for UnityEngine.Events, Unity UI (UnityEngine.UI, UnityEngine.EventSystems) and Unity
// Localization's settings: a plain stand-in so that the game's scripts run here. Controls hold their
// values and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        /// <summary>
        /// Only listeners added in code run: there is no RemoveListener, RemoveAllListeners or
        /// persistent listener list, unlike Unity.
        /// </summary>
        public void Invoke()
        {
            calls.ToList().ForEach(c => c());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            calls.ToList().ForEach(c => c(arg0));
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField]
        private float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => m_Value;
            set
            {
                // The value is not clamped to a minimum and maximum, which Unity's Slider applies
                // (0 to 1 by default), and it is not rounded to whole numbers.
                if (m_Value != value)
                {
                    m_Value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField]
        private bool m_IsOn;
        [SerializeField]
        private ToggleGroup m_Group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get => m_Group;
            set => m_Group = value;
        }

        /// <summary>Turning on a toggle of a group turns the group's other toggles off.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    if (value && m_Group != null)
                    {
                        m_Group.NotifyToggleOn(this);
                    }
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Engine.components.OfType<Toggle>().Where(t => t.group == this && t != toggle).ToList())
            {
                other.isOn = false;
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.Localization
{
    public class Locale
    {
        public readonly SystemLanguage language;
        public readonly string code;

        public Locale(SystemLanguage language, string code)
        {
            this.language = language;
            this.code = code;
        }
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public readonly List<Locale> Locales = new List<Locale>();

        public Locale GetLocale(SystemLanguage language)
        {
            return Locales.FirstOrDefault(l => l.language == language);
        }
    }

    public static class LocalizationSettings
    {
        static Locale selected;

        /// <summary>The locales that the project made available.</summary>
        public static LocalesProvider AvailableLocales { get; private set; } = new LocalesProvider();

        /// <summary>What the player sees: a change prints "locale: CODE".</summary>
        public static Locale SelectedLocale
        {
            get => selected;
            set
            {
                if (value != selected)
                {
                    selected = value;
                    Console.WriteLine("locale: " + value?.code);
                }
            }
        }

        internal static void Reset()
        {
            selected = null;
            AvailableLocales = new LocalesProvider();
        }
    }
}
