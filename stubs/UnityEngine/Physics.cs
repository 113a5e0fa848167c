// Stand-in for the Unity engine's physics (3D and 2D colliders, bodies, queries, trigger messages):
// a plain stand-in so that the game's scripts run here. Boxes aligned to the axes, no rotation, no
// gravity; faces that only touch do not overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal interface IShape
    {
        bool Live { get; }
        bool isTrigger { get; }
        Component Body { get; }
        GameObject gameObject { get; }
        void GetBox(out Vector3 min, out Vector3 max);
    }

    public class Collider : Component, IShape
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                enabledFlag = value;
                if (!value)
                {
                    Physics.Drop(this);
                }
            }
        }

        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        bool IShape.Live => enabledFlag && !destroyed && gameObject.activeInHierarchy;
        Component IShape.Body => this is CharacterController ? this : attachedRigidbody;

        public virtual void GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            return Physics.Cast(this, ray, out hit, maxDistance);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override void GetBox(out Vector3 min, out Vector3 max)
        {
            // Only position plus center is used: the transform's rotation and scale are ignored,
            // unlike Unity, where both apply to the box.
            min = transform.position + center - size / 2;
            max = min + size;
        }
    }

    /// <summary>The box 2r x height x 2r around center.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;

        public Vector3 velocity { get; private set; }

        public override void GetBox(out Vector3 min, out Vector3 max)
        {
            // A box stands in for the capsule that Unity uses, so its corners collide where the
            // capsule's rounded ends would not.
            Vector3 half = new Vector3(radius, height / 2, radius);
            min = transform.position + center - half;
            max = transform.position + center + half;
        }

        /// <summary>Axis by axis, stopping at contact with any solid collider but its own.</summary>
        public void Move(Vector3 motion)
        {
            // Unlike Unity's Move, this returns no CollisionFlags and uses no step offset, slope
            // limit or skin width.
            Vector3 start = transform.position;
            List<Collider> solids = Engine.components.OfType<Collider>().Where(c => c != this && !c.isTrigger && ((IShape)c).Live).ToList();
            for (int axis = 0; axis < 3; axis++)
            {
                float d = motion[axis];
                GetBox(out Vector3 min, out Vector3 max);
                foreach (Collider c in solids)
                {
                    c.GetBox(out Vector3 cmin, out Vector3 cmax);
                    if (!Physics.Overlap(min, max, cmin, cmax, axis))
                    {
                        continue;
                    }
                    if (d > 0 && cmin[axis] >= max[axis] - Physics.Touch)
                    {
                        d = Math.Min(d, Math.Max(0, cmin[axis] - max[axis]));
                    }
                    else if (d < 0 && cmax[axis] <= min[axis] + Physics.Touch)
                    {
                        d = Math.Max(d, Math.Min(0, cmax[axis] - min[axis]));
                    }
                }
                Vector3 p = transform.position;
                p[axis] += d;
                transform.position = p;
            }
            velocity = (transform.position - start) / Time.deltaTime;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// The velocity is only stored, and no step moves a 3D body, whereas Unity moves
        /// non-kinematic bodies by their velocity and by gravity.
        /// </summary>
        public Vector3 velocity;
        public bool isKinematic;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void MovePosition(Vector3 target)
        {
            // The body moves at once, while Unity moves it there during the next physics step.
            position = target;
        }
    }

    public class FixedJoint : Component
    {
        /// <summary>
        /// The connected body is only held: the two bodies are not kept together as Unity's joint
        /// keeps them.
        /// </summary>
        public Rigidbody connectedBody;
    }

    public class Collider2D : Component, IShape
    {
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        bool IShape.Live => !destroyed && gameObject.activeInHierarchy;
        Component IShape.Body => attachedRigidbody;

        public virtual void GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    /// <summary>Its box spans every depth.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        public override void GetBox(out Vector3 min, out Vector3 max)
        {
            // The transform's rotation and scale are ignored here, unlike Unity.
            Vector3 c = transform.position + offset;
            min = new Vector3(c.x - size.x / 2, c.y - size.y / 2, -1e6f);
            max = new Vector3(c.x + size.x / 2, c.y + size.y / 2, 1e6f);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public static class Physics
    {
        internal const float Touch = 1e-4f;
        static readonly HashSet<(IShape, IShape)> pairs = new HashSet<(IShape, IShape)>();

        internal static void Reset()
        {
            pairs.Clear();
        }

        internal static void Drop(IShape shape)
        {
            pairs.RemoveWhere(p => p.Item1 == shape || p.Item2 == shape);
        }

        /// <summary>Whether two boxes overlap on every axis but the one skipped.</summary>
        internal static bool Overlap(Vector3 min, Vector3 max, Vector3 cmin, Vector3 cmax, int skipAxis = -1)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i != skipAxis && !(min[i] < cmax[i] - Touch && cmin[i] < max[i] - Touch))
                {
                    return false;
                }
            }
            return true;
        }

        static List<Collider> Colliders(int layerMask)
        {
            return Engine.components.OfType<Collider>().Where(c => ((IShape)c).Live && (layerMask & 1 << c.gameObject.layer) != 0).ToList();
        }

        static bool InBox(Collider c, Vector3 center, Vector3 halfExtents)
        {
            c.GetBox(out Vector3 min, out Vector3 max);
            return Overlap(center - halfExtents, center + halfExtents, min, max);
        }

        static int Fill(IEnumerable<Collider> found, Collider[] results)
        {
            int n = 0;
            foreach (Collider c in found.Take(results.Length))
            {
                results[n++] = c;
            }
            return n;
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask)
        {
            // The orientation is ignored, so the query box stays aligned to the axes, while Unity
            // rotates it; CheckBox does the same.
            return Fill(Colliders(layerMask).Where(c => InBox(c, center, halfExtents)), results);
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            return Colliders(layerMask).Any(c => InBox(c, center, halfExtents));
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            return Fill(Colliders(layerMask).Where(c =>
            {
                c.GetBox(out Vector3 min, out Vector3 max);
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return (closest - position).sqrMagnitude < radius * radius;
            }), results);
        }

        /// <summary>The nearest hit; a ray that starts inside a collider does not hit it.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            bool any = false;
            foreach (Collider c in Colliders(layerMask))
            {
                if (Cast(c, ray, out RaycastHit h, maxDistance) && (!any || h.distance < hit.distance))
                {
                    hit = h;
                    any = true;
                }
            }
            return any;
        }

        internal static bool Cast(Collider c, Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            c.GetBox(out Vector3 min, out Vector3 max);
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i];
                float d = ray.direction[i];
                if (d == 0)
                {
                    if (o < min[i] || o > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o) / d;
                float t2 = (max[i] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0 || near > maxDistance)
            {
                return false;
            }
            hit = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = c };
            return true;
        }

        /// <summary>The physics step: 2D bodies move by their velocity, then trigger messages.</summary>
        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.components.OfType<Rigidbody2D>().ToList())
            {
                if (body.gameObject.activeInHierarchy)
                {
                    // Bodies pass through solid colliders and feel no gravity, while Unity's
                    // dynamic 2D bodies collide and fall.
                    body.transform.position += (Vector3)body.velocity * Time.fixedDeltaTime;
                }
            }
            Triggers(Engine.components.OfType<Collider>().ToList<IShape>(), "");
            Triggers(Engine.components.OfType<Collider2D>().ToList<IShape>(), "2D");
        }

        static void Triggers(List<IShape> shapes, string suffix)
        {
            List<IShape> live = shapes.Where(s => s.Live).ToList();
            List<(IShape, IShape)> now = new List<(IShape, IShape)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    IShape a = live[i];
                    IShape b = live[j];
                    if ((a.isTrigger || b.isTrigger) && (a.Body != null || b.Body != null) && (a.Body == null || a.Body != b.Body))
                    {
                        a.GetBox(out Vector3 amin, out Vector3 amax);
                        b.GetBox(out Vector3 bmin, out Vector3 bmax);
                        if (Overlap(amin, amax, bmin, bmax))
                        {
                            now.Add((a, b));
                        }
                    }
                }
            }
            List<(IShape, IShape)> old = pairs.Where(p => shapes.Contains(p.Item1)).ToList();
            foreach ((IShape, IShape) p in now)
            {
                Send(p, pairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", suffix);
            }
            foreach ((IShape, IShape) p in old)
            {
                if (!now.Contains(p) && pairs.Contains(p))
                {
                    Send(p, "OnTriggerExit", suffix);
                }
            }
            pairs.RemoveWhere(p => old.Contains(p));
            pairs.UnionWith(now.Where(p => p.Item1.Live && p.Item2.Live));
        }

        static void Send((IShape a, IShape b) pair, string message, string suffix)
        {
            foreach ((IShape self, IShape other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
            {
                Engine.Message(self.gameObject, message + suffix, true, other);
                Component body = self.Body;
                if (body != null && body.gameObject != self.gameObject)
                {
                    Engine.Message(body.gameObject, message + suffix, true, other);
                }
            }
        }
    }
}
