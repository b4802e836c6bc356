// Stand-in for the Unity engine physics: rigidbodies, axis-aligned colliders, contacts and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Acceleration and VelocityChange; this stub has only Force and
    /// Impulse.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 point)
        {
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
        }

        public Vector3 ClosestPoint(Vector3 point)
        {
            return new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        private Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

        public Vector3 direction { get { return dir; } }
    }

    public struct RaycastHit
    {
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
    }

    public class Collision
    {
        /// <summary>
        /// Collision carries only the other collider; Unity's Collision also gives contact points,
        /// impulse and relative velocity.
        /// </summary>
        public Collider collider;

        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        internal Vector3 pendingVelocityChange;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingVelocityChange += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: pendingVelocityChange += force / mass; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>Axis-aligned, from the transform's position and lossy scale; rotation is ignored.</summary>
        public Bounds bounds { get { return new Bounds(transform.position + Vector3.Scale(LocalCenter, transform.lossyScale), LocalSize(Abs(transform.lossyScale))); } }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

        internal virtual Vector3 LocalSize(Vector3 scale) { return scale; }

        internal bool InPhysics { get { return enabled && !destroyed && gameObject.InScene && gameObject.activeInHierarchy; } }

        private static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize(Vector3 scale) { return Vector3.Scale(size, scale); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize(Vector3 scale) { return Vector3.one * (2f * radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z))); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalSize(Vector3 scale)
        {
            Vector3 size = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float across = Mathf.Max(scale[(i + 1) % 3], scale[(i + 2) % 3]);
                size[i] = i == direction ? Mathf.Max(height, 2f * radius) * scale[i] : 2f * radius * Mathf.Max(scale[direction], across);
            }
            return size;
        }
    }

    public static class Physics
    {
        private const float touchTolerance = 0.01f;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static readonly Dictionary<long, KeyValuePair<Collider, Collider>> contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        private static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var go in Host.Objects)
            {
                if (go.activeInHierarchy) { list.AddRange(go.components.OfType<Collider>().Where(c => c.enabled)); }
            }
            return list;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            // The sphere is tested against each collider's axis-aligned bounds, not its real shape
            // as in Unity, so a sphere or capsule collider counts as overlapping from its box
            // corners.
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
                && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        /// <summary>Nearest solid (non-trigger) collider bounds the ray enters; a collider holding the origin is skipped.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (var c in Colliders())
            {
                // Triggers are always skipped here, while Unity by default
                // (Physics.queriesHitTriggers true) lets raycasts hit trigger colliders.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) { continue; }
                // The ray is tested against the axis-aligned bounds box, so spheres and capsules
                // are hit as boxes; Unity tests the actual collider shape and rotation.
                Bounds b = c.bounds;
                if (b.Contains(ray.origin)) { continue; }
                float enter = 0f, exit = float.MaxValue;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        miss = o < b.min[i] || o > b.max[i];
                        continue;
                    }
                    float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                    if (t1 > enter) { enter = t1; axis = i; }
                    exit = Mathf.Min(exit, t2);
                    miss = enter > exit;
                }
                if (miss || axis < 0 || enter > maxDistance || (found && enter >= hitInfo.distance)) { continue; }
                Vector3 normal = Vector3.zero;
                normal[axis] = ray.direction[axis] > 0f ? -1f : 1f;
                hitInfo = new RaycastHit { normal = normal, distance = enter, collider = c };
                found = true;
            }
            return found;
        }

        /// <summary>Overlap depth per axis of two bounds (negative when apart).</summary>
        private static Vector3 Overlap(Bounds a, Bounds b)
        {
            Vector3 o = Vector3.zero;
            for (int i = 0; i < 3; i++) { o[i] = Mathf.Min(a.max[i], b.max[i]) - Mathf.Max(a.min[i], b.min[i]); }
            return o;
        }

        /// <summary>
        /// Unlike Unity's solver, bodies move only by velocity and are pushed straight out of other
        /// solid colliders along the axis of least overlap. Mass plays no part in a collision, and
        /// nothing rotates.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var colliders = Colliders();
            foreach (var body in Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
            {
                Vector3 v = body.velocity + body.pendingVelocityChange + (body.useGravity ? gravity * dt : Vector3.zero);
                body.pendingVelocityChange = Vector3.zero;
                if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0) { v.x = 0f; }
                if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) { v.y = 0f; }
                if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) { v.z = 0f; }
                body.transform.position += v * dt;
                foreach (var own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                {
                    foreach (var other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body))
                    {
                        Vector3 o = Overlap(own.bounds, other.bounds);
                        if (o.x <= 0f || o.y <= 0f || o.z <= 0f) { continue; }
                        int axis = o.x < o.y ? (o.x < o.z ? 0 : 2) : (o.y < o.z ? 1 : 2);
                        Vector3 push = Vector3.zero;
                        push[axis] = own.bounds.center[axis] >= other.bounds.center[axis] ? o[axis] : -o[axis];
                        body.transform.position += push;
                        if (v[axis] * push[axis] < 0f) { v[axis] = 0f; }
                        if (axis == 1 && push.y > 0f)
                        {
                            // Friction of what it rests on slows the sliding (Unity's default 0.6).
                            float slide = new Vector2(v.x, v.z).magnitude;
                            float keep = slide > 0f ? Mathf.Max(0f, slide + 0.6f * gravity.y * dt) / slide : 0f;
                            v.x *= keep;
                            v.z *= keep;
                        }
                    }
                }
                body.velocity = v;
            }
            UpdateContacts(Colliders());
        }

        private static void UpdateContacts(List<Collider> colliders)
        {
            var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Unity needs a non-kinematic rigidbody in the pair for collision messages.
                    // This stub has no kinematic flag, so any pair with at least one rigidbody
                    // gets messages.
                    if ((ra == null && rb == null) || ra == rb) { continue; }
                    Vector3 o = Overlap(a.bounds, b.bounds);
                    if (o.x < -touchTolerance || o.y < -touchTolerance || o.z < -touchTolerance) { continue; }
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now[key] = new KeyValuePair<Collider, Collider>(a, b);
                }
            }
            foreach (var pair in now)
            {
                if (!pair.Value.Key.InPhysics || !pair.Value.Value.InPhysics) { continue; }
                Notify(pair.Value.Key, pair.Value.Value, contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
            foreach (var pair in contacts.ToArray())
            {
                if (!now.ContainsKey(pair.Key) && pair.Value.Key.InPhysics && pair.Value.Value.InPhysics) { Notify(pair.Value.Key, pair.Value.Value, "Exit"); }
            }
            contacts.Clear();
            foreach (var pair in now) { contacts[pair.Key] = pair.Value; }
        }

        private static void Notify(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a, b, trigger, phase);
            Send(b, a, trigger, phase);
        }

        private static void Send(Collider receiver, Collider other, bool trigger, string phase)
        {
            object message = other;
            if (!trigger)
            {
                message = new Collision { collider = other };
            }
            string method = (trigger ? "OnTrigger" : "OnCollision") + phase;
            receiver.gameObject.SendMessage(method, message);
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject) { body.gameObject.SendMessage(method, message); }
        }
    }
}
