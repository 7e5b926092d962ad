// Stand-in for UnityEngine's physics: colliders are boxes and spheres in world space (a capsule is its
// box), a Rigidbody keeps what is set on it (no dynamics), Physics answers ray, sphere-cast and overlap
// queries with layer masks, and at each fixed step overlapping colliders get OnTriggerEnter/Stay/Exit
// (one of the two is a trigger) or OnCollisionEnter/Stay/Exit (neither is, one has a non-kinematic body).
// A mesh collider is its mesh's box; 2D bodies and box colliders keep what is set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        // The built-in layers; the project's own layer names take the free slots from 8 up as they are first named.
        private static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }

        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int layer = _names.IndexOf(layerName);
            // An unknown name takes the next free slot here and returns that number, while Unity
            // returns -1 for any name not set up in the project; -1 comes back here only once all
            // 32 slots are used.
            if (layer < 0 && _names.Count < 32)
            {
                layer = _names.Count;
                _names.Add(layerName);
            }
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>
        /// These are empty and no sleep state is kept, while in Unity Sleep makes the body sleep
        /// and WakeUp wakes it.
        /// </summary>
        public void WakeUp() { }

        public void Sleep() { }
    }

    [System.Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyConstraints2D constraints { get; set; }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Collider : Component
    {
        private bool _enabled = true;

        public Collider() { Physics.Hook(); }

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(true); } }

        /// <summary>The world box that holds the shape.</summary>
        public Bounds bounds
        {
            get
            {
                if (IsSphere) return new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f));
                LocalBox(out Vector3 c, out Vector3 s);
                var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(c + Vector3.Scale(s * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                }
                return b;
            }
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            // A box, capsule or mesh uses its world axis-aligned bounds here, so for a rotated
            // shape the point can lie outside the real shape, unlike Unity, which finds the
            // closest point on the shape itself.
            if (!IsSphere) return bounds.ClosestPoint(position);
            Vector3 d = position - WorldCenter;
            return d.magnitude <= WorldRadius ? position : WorldCenter + d.normalized * WorldRadius;
        }

        internal virtual bool IsSphere { get { return false; } }
        internal virtual Vector3 WorldCenter { get { return bounds.center; } }
        internal virtual float WorldRadius { get { return 0f; } }
        internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = size = Vector3.zero; }
        internal bool Live { get { return _enabled && IsAlive(this) && gameObject.activeInHierarchy && !gameObject.IsPrefab; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override bool IsSphere { get { return true; } }
        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal override float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            Bounds b = sharedMesh != null ? sharedMesh.bounds : new Bounds();
            c = b.center;
            s = b.size;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis of the height: 0 X, 1 Y, 2 Z.</summary>
        public int direction { get; set; } = 1;
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * (radius * 2f);
            s[direction] = Mathf.Max(height, radius * 2f);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static void Hook()
        {
            EngineHost.FixedStep -= Step;
            EngineHost.FixedStep += Step;
        }

        private static Collider[] Live() { return Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToArray(); }

        private static void Step()
        {
            Collider[] all = Live();
            Bounds[] boxes = all.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var messages = new List<((Collider, Collider), string)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    bool dynamic = (bodies[i] != null && !bodies[i].isKinematic) || (bodies[j] != null && !bodies[j].isKinematic);
                    // A pair with a trigger goes on even when neither collider has a Rigidbody,
                    // while Unity sends trigger messages only when at least one of the two has a
                    // Rigidbody, kinematic or not.
                    if (!a.isTrigger && !b.isTrigger && !dynamic) continue;
                    if (a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j])) continue;
                    if (!Overlap(a, boxes[i], b, boxes[j])) continue;
                    now.Add((a, b));
                    messages.Add(((a, b), _touching.Contains((a, b)) ? "Stay" : "Enter"));
                }
            }
            foreach ((Collider, Collider) pair in _touching)
            {
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live) messages.Add((pair, "Exit"));
            }
            _touching = now;
            foreach (var ((a, b), kind) in messages)
            {
                Notify(a, b, kind);
                Notify(b, a, kind);
            }
        }

        // The message reaches the collider's object and, when it differs, the object of its Rigidbody.
        private static void Notify(Collider self, Collider other, string kind)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            object arg = trigger ? other : (object)new Collision(other);
            string message = (trigger ? "OnTrigger" : "OnCollision") + kind;
            self.gameObject.SendMessage(message, arg);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, arg);
        }

        private static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb)
        {
            if (a.IsSphere && b.IsSphere) return (a.WorldCenter - b.WorldCenter).magnitude < a.WorldRadius + b.WorldRadius;
            if (a.IsSphere) return bb.SqrDistance(a.WorldCenter) < a.WorldRadius * a.WorldRadius;
            if (b.IsSphere) return ba.SqrDistance(b.WorldCenter) < b.WorldRadius * b.WorldRadius;
            // Two boxes are tested as world axis-aligned bounds, so rotated boxes, capsules and
            // meshes overlap sooner here than their real shapes do in Unity.
            return ba.min.x < bb.max.x && ba.max.x > bb.min.x && ba.min.y < bb.max.y && ba.max.y > bb.min.y && ba.min.z < bb.max.z && ba.max.z > bb.min.z;
        }

        private static bool Hits(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            // UseGlobal counts as Collide, as in Unity under its default
            // Physics.queriesHitTriggers of true; no such global setting is read here.
            return !c.isTrigger || q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal;
        }

        // Sweeps a sphere of the radius (0: a ray) and returns what it meets, nearest first. A shape that
        // holds the start (or has it on its face) is left out of a ray, and met at distance 0 by a sphere.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            Vector3 d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live())
            {
                if (!Hits(c, layerMask, q)) continue;
                float t;
                Vector3 normal;
                if (c.IsSphere)
                {
                    Vector3 oc = origin - c.WorldCenter;
                    float r = c.WorldRadius + radius, b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
                    if (disc < 0f || -b + Mathf.Sqrt(disc) < 0f) continue;
                    t = -b - Mathf.Sqrt(disc);
                    normal = (oc + d * t).normalized;
                }
                else
                {
                    Bounds box = c.bounds;
                    // Growing the box by the sphere's diameter makes the swept shape square at its
                    // edges and corners, so near them the cast meets a box sooner and further out
                    // than Unity's rounded sweep.
                    box.Expand(radius * 2f);
                    if (!RayBox(origin, d, box, out t, out normal)) continue;
                }
                if (t > maxDistance) continue;
                if (t < 0f || (t == 0f && radius <= 0f))
                {
                    if (radius <= 0f) continue;
                    hits.Add(new RaycastHit { collider = c, distance = 0f, normal = -d, point = Vector3.zero });
                    continue;
                }
                hits.Add(new RaycastHit { collider = c, distance = t, normal = normal, point = origin + d * t - normal * radius });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        private static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float t, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1E-08f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) { t = 0f; return false; }
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (Mathf.Min(t1, t2) > near)
                {
                    near = Mathf.Min(t1, t2);
                    normal = Vector3.zero;
                    normal[i] = -Mathf.Sign(d[i]);
                }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            t = near;
            return near <= far && far >= 0f;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(start, end - start, out _, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction).Where(h => h.distance > 0f || radius <= 0f).ToArray();
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>
        /// Unity's SphereCastAll defaults to DefaultRaycastLayers, which leaves out Ignore Raycast;
        /// here the default is AllLayers, so that layer is hit.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Live().Where(c => Hits(c, layerMask, queryTriggerInteraction) && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }
    }
}
