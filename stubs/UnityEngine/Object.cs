// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, ScriptableObject): a plain stand-in so that the game's scripts run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        string objectName;

        public string name
        {
            get => this is Component c && c.gameObject != null ? c.gameObject.name : objectName;
            set => objectName = value;
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// The object goes at once, inside this call; Unity defers destruction until after the
        /// current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.sceneData = SceneManager.DontDestroyScene;
        }

        /// <summary>Copies the object with its components (fields copied as they are) and children.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            // The clone here always starts active, whatever the original's activeSelf, and
            // isStatic is not copied; Unity keeps the original's active state.
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.Copy(original);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        /// <summary>
        /// Only components are searched, so asking for GameObject or ScriptableObject types finds
        /// nothing, unlike Unity.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.components.Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T { name = typeof(T).Name };
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData sceneData;
        bool active = true;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            sceneData = Engine.NewObjectScene;
            Engine.objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (wasActive)
            {
                Engine.Sleep(this);
            }
            active = value;
            if (!wasActive && activeInHierarchy && !Engine.building)
            {
                Engine.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            Engine.InitSerialized(c);
            components.Add(c);
            Engine.components.Add(c);
            if (activeInHierarchy && !Engine.building)
            {
                Engine.WakeComponent(c);
            }
        }

        internal void Copy(GameObject original)
        {
            tag = original.tag;
            layer = original.layer;
            transform.localPosition = original.transform.localPosition;
            transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Skip(1).ToList())
            {
                Attach(c.Clone());
            }
            foreach (Transform child in original.transform.children.ToList())
            {
                GameObject copy = new GameObject(child.name);
                copy.transform.SetParent(transform);
                copy.Copy(child.gameObject);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        /// <summary>Active objects only, as in Unity.</summary>
        public static GameObject Find(string name)
        {
            // The name is matched exactly here; Unity treats a name containing '/' as a hierarchy
            // path.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            if (activeInHierarchy)
            {
                Engine.Sleep(this);
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components.ToList())
            {
                c.DestroyNow();
            }
            transform.SetParent(null);
            Engine.objects.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public bool CompareTag(string value)
        {
            return gameObject.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            return gameObject.TryGetComponent(out component);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too in this stub; Unity's GetComponentInParent skips
            // inactive GameObjects by default.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        internal Component Clone()
        {
            Component c = (Component)MemberwiseClone();
            c.awoken = false;
            if (c is Behaviour b)
            {
                b.started = b.live = false;
            }
            return c;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (this is Behaviour b && b.live)
            {
                b.live = false;
                Engine.Call(this, "OnDisable");
            }
            if (this is Collider col)
            {
                Physics.Drop(col);
            }
            if (awoken)
            {
                Engine.Call(this, "OnDestroy");
            }
            gameObject.components.Remove(this);
            Engine.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool started;
        internal bool live;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (value == enabledFlag)
                {
                    return;
                }
                enabledFlag = value;
                if (awoken && gameObject.activeInHierarchy && live != value)
                {
                    live = value;
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The routine starts even on an inactive object here; Unity refuses, with an error, to
            // start a coroutine on an inactive GameObject.
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;

        internal void Advance()
        {
            frame = Engine.CurrentFrame;
            if (!routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSeconds w)
            {
                until = Engine.scaledMs + w.seconds * 1000;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate
    {
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>No rotation, and scale does not carry to children: world position is the parent's plus localPosition.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            // The object's own localScale is ignored here as well; Unity scales the point before
            // offsetting it.
            return position + point;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return point - position;
        }
    }

    public class RectTransform : Transform
    {
    }
}
