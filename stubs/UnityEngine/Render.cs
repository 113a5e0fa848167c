// Stand-in for the Unity engine's animation and render-side types (Animator, AnimationCurve,
// SpriteRenderer, SpriteMask, SortingGroup, Tilemap, Camera, Gizmos): a plain stand-in so that the
// game's scripts run here. They hold values and draw nothing; the editor's Gizmos do nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// One event of a clip: at time (s) after its trigger, functionName is called on the animator's
    /// object with intParameter. Where the clip's state is picked by an integer parameter, the event
    /// plays only while integerParameter equals integerValue.
    /// </summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public string integerParameter;
        public int integerValue;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashes = new Dictionary<int, string>();

        [SerializeField]
        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<string, AnimationEvent[]> clips = new Dictionary<string, AnimationEvent[]>();
        readonly List<(double due, AnimationEvent e)> playing = new List<(double, AnimationEvent)>();

        public static int StringToHash(string name)
        {
            int hash = 0;
            foreach (char ch in name)
            {
                hash = hash * 31 + ch;
            }
            hashes[hash] = name;
            return hash;
        }

        /// <summary>The clip that a trigger plays: clips are content, so the host gives them.</summary>
        public void AddEvents(string trigger, params AnimationEvent[] events)
        {
            clips[trigger] = events;
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetTrigger(int id) => SetTrigger(hashes[id]);

        /// <summary>A trigger with a clip is consumed and plays the clip's events; one without stays set.</summary>
        public void SetTrigger(string name)
        {
            if (!clips.TryGetValue(name, out AnimationEvent[] events))
            {
                parameters[name] = true;
                return;
            }
            foreach (AnimationEvent e in events)
            {
                if (e.integerParameter == null || GetInteger(e.integerParameter) == e.integerValue)
                {
                    playing.Add((Engine.scaledMs + e.time * 1000, e));
                }
            }
        }

        internal static void PlayDue()
        {
            foreach (Animator a in Engine.components.OfType<Animator>().ToList())
            {
                foreach ((double due, AnimationEvent e) p in a.playing.OrderBy(p => p.due).ToList())
                {
                    if (p.due <= Engine.scaledMs && !a.destroyed)
                    {
                        a.playing.Remove(p);
                        Engine.SendMessage(a.gameObject, p.e.functionName, true, p.e.intParameter);
                    }
                }
            }
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Linear between keys, flat beyond them.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys.OrderBy(k => k.time).ToArray();
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask,
        VisibleOutsideMask
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public int sortingOrder;
        public SpriteMaskInteraction maskInteraction;
    }

    public class SpriteMask : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>The point's offset from the camera, depth in z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position - transform.position;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Component
    {
    }

    public class TilemapRenderer : Component
    {
        public int sortingOrder;
    }
}
