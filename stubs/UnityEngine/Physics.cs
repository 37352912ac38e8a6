// Engine stand-in: plain physics. Rigidbodies move by their velocity each fixed step (no gravity, no contact
// solver); colliders overlap by their world bounds, and trigger and collision messages go where Unity sends them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }

        /// <summary>
        /// Velocity changes at once, even on a kinematic body, where Unity ignores forces on
        /// kinematic bodies and applies the rest during the next physics step; Force and
        /// Acceleration still scale by the fixed step, so a force of 10 on mass 2 with a 0.02 step
        /// adds 0.1 to velocity.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force / mass * Time.fixedDeltaTime; break;
            }
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        protected abstract Bounds LocalBox { get; }

        // World axis-aligned bounds of the local box.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 e = local.extents;
                    Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        protected override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        /// <summary>
        /// When the transform is rotated, bounds encloses this cube's turned corners, so a sphere's
        /// world bounds grow up to about 1.73 times wider than Unity's, which stay at the radius on
        /// every axis.
        /// </summary>
        protected override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2); } }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        protected override Bounds LocalBox
        {
            get
            {
                Vector3 size = Vector3.one * radius * 2;
                float length = Mathf.Max(height, radius * 2);
                if (direction == 0) size.x = length;
                else if (direction == 1) size.y = length;
                else size.z = length;
                return new Bounds(center, size);
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public static class Physics
    {
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        static Physics()
        {
            Engine.Resetting += () => touching.Clear();
        }

        /// <summary>
        /// Only enter messages and trigger exits are sent here: no OnTriggerStay, OnCollisionStay
        /// or OnCollisionExit, all of which Unity sends.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Engine.Live<Rigidbody>().ToArray())
            {
                if (!rb.isKinematic && rb.gameObject.activeInHierarchy) rb.transform.position += rb.velocity * dt;
            }
            Collider[] colliders = Engine.Live<Collider>().Where(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy).ToArray();
            Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            List<System.Action> messages = new List<System.Action>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rbody = bodies[j];
                    if ((ra == null && rbody == null) || (ra != null && ra == rbody) || !bounds[i].Intersects(bounds[j])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rbody == null || rbody.isKinematic)) continue;
                    var key = (a, b);
                    now[key] = trigger;
                    if (touching.TryGetValue(key, out bool was) && was == trigger) continue;
                    if (trigger)
                    {
                        messages.Add(() => Send(a, ra, "OnTriggerEnter", b));
                        messages.Add(() => Send(b, rbody, "OnTriggerEnter", a));
                    }
                    else
                    {
                        Vector3 point = Overlap(bounds[i], bounds[j]);
                        messages.Add(() => Send(a, ra, "OnCollisionEnter", Hit(b, rbody, point)));
                        messages.Add(() => Send(b, rbody, "OnCollisionEnter", Hit(a, ra, point)));
                    }
                }
            }
            foreach (var pair in touching)
            {
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                // Unity sends no exit for a collider that was disabled or destroyed, only when the two part.
                bool stillThere = colliders.Contains(a) && colliders.Contains(b);
                if (pair.Value && stillThere && !now.ContainsKey(pair.Key))
                {
                    messages.Add(() => Send(a, a.attachedRigidbody, "OnTriggerExit", b));
                    messages.Add(() => Send(b, b.attachedRigidbody, "OnTriggerExit", a));
                }
            }
            touching = now;
            foreach (System.Action m in messages) m();
        }

        static Vector3 Overlap(Bounds a, Bounds b)
        {
            Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
            return (lo + hi) * 0.5f;
        }

        static Collision Hit(Collider other, Rigidbody body, Vector3 point)
        {
            return new Collision
            {
                gameObject = body != null ? body.gameObject : other.gameObject,
                collider = other,
                rigidbody = body,
                contacts = new[] { new ContactPoint { point = point } }
            };
        }

        // To the collider's object and to its rigidbody's object, disabled scripts included, as in Unity.
        static void Send(Collider self, Rigidbody body, string message, object arg)
        {
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) Messages.Call(m, message, arg);
            }
        }
    }
}
