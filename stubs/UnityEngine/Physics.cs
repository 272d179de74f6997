// Stand-in for Unity's physics (PhysX) as far as the mod's callers need it: sphere and capsule colliders
// in their object's world transform, the scene queries Physics.OverlapSphere / OverlapCapsule / SphereCast
// over the enabled colliders of active objects (filtered by layer mask and trigger rule), Collider.ClosestPoint,
// and Rigidbody: a non-kinematic rigidbody moves by its velocity (gravity, drag) each fixed step, MovePosition
// takes effect at the next step. Both collider shapes are "a segment with a radius" (a sphere is a
// zero-length segment), so every test is a segment-segment distance.
// The stage floor is the plane y = 0 and is no collider object: it belongs to the world layer, so a query
// whose mask includes LayerIndex.world can hit it (SphereCast), and a rigidbody's pivot doesn't sink below it.
// Contacts between rigidbodies and colliders are not simulated (projectiles test their own path).
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public partial class Collider : global::UnityEngine.Component
    {
        [SerializeField] private bool m_enabled = true;
        [SerializeField] private bool m_isTrigger;
        /// <summary>
        /// Only stored: no contacts are simulated, so unlike Unity its friction and bounce never
        /// act.
        /// </summary>
        [SerializeField] private PhysicMaterial m_material;

        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public bool isTrigger { get => m_isTrigger; set => m_isTrigger = value; }
        public PhysicMaterial material { get => m_material; set => m_material = value; }

        // The shape in world space: the segment p0-p1 swept by a sphere of the radius
        internal virtual void GetWorldShape(out Vector3 p0, out Vector3 p1, out float radius) { p0 = p1 = transform.position; radius = 0f; }

        // The point itself when it is inside the collider, else the nearest point of its surface
        public Vector3 ClosestPoint(Vector3 position)
        {
            GetWorldShape(out Vector3 p0, out Vector3 p1, out float r);
            Vector3 q = Physics.ClosestOnSegment(position, p0, p1);
            Vector3 d = position - q;
            return d.magnitude <= r ? position : q + d.normalized * r;
        }

        internal float volume
        {
            get
            {
                GetWorldShape(out Vector3 p0, out Vector3 p1, out float r);
                return Mathf.PI * r * r * (p1 - p0).magnitude + 4f / 3f * Mathf.PI * r * r * r;
            }
        }
    }

    public partial class SphereCollider : global::UnityEngine.Collider
    {
        [SerializeField] private float m_radius = 0.5f;
        public float radius { get => m_radius; set => m_radius = value; }

        /// <summary>
        /// Centred on the object's pivot. This stub has no center offset, which Unity's
        /// SphereCollider adds.
        /// </summary>
        internal override void GetWorldShape(out Vector3 p0, out Vector3 p1, out float r)
        {
            Vector3 s = transform.lossyScale;
            p0 = p1 = transform.position;
            r = m_radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }

    public partial class CapsuleCollider : global::UnityEngine.Collider
    {
        [SerializeField] private Vector3 m_center;
        [SerializeField] private float m_radius = 0.5f;
        [SerializeField] private float m_height = 2f;
        [SerializeField] private int m_direction = 1;

        public Vector3 center { get => m_center; set => m_center = value; }
        // The capsule's axis in the object's space: 0 = x, 1 = y, 2 = z
        public int direction { get => m_direction; set => m_direction = value; }
        public float height { get => m_height; set => m_height = value; }
        public float radius { get => m_radius; set => m_radius = value; }

        internal override void GetWorldShape(out Vector3 p0, out Vector3 p1, out float r)
        {
            Vector3 s = transform.lossyScale;
            float[] scale = { Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z) };
            int axis = Mathf.Clamp(m_direction, 0, 2);
            r = m_radius * Mathf.Max(scale[(axis + 1) % 3], scale[(axis + 2) % 3]);
            float half = Mathf.Max(m_height * scale[axis] * 0.5f - r, 0f);
            Vector3 localAxis = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
            Vector3 worldCenter = transform.TransformPoint(m_center);
            Vector3 worldAxis = transform.rotation * localAxis;
            p0 = worldCenter - worldAxis * half;
            p1 = worldCenter + worldAxis * half;
        }
    }

    public enum CollisionDetectionMode : int { Discrete = 0 }

    public partial class PhysicMaterial : global::UnityEngine.Object
    {
    }

    public enum QueryTriggerInteraction : int { Ignore = 1 }

    public partial class Physics
    {
        // The stage's gravity: a survivor's jump of 15 lasts about a second
        internal static readonly Vector3 gravity = new Vector3(0f, -30f, 0f);

        // Overlaps include trigger colliders, as Unity's default (queriesHitTriggers) does
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Overlap(position, position, radius, layerMask, true);

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask) =>
            Overlap(point0, point1, radius, layerMask, true);

        // Sweeps a sphere from origin along direction for maxDistance and reports the first collider (or the floor)
        // it touches. As in Unity, colliders the sphere already overlaps at its start are not hits, and a zero
        // direction or distance sweeps nothing.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero || maxDistance <= 0f) return false;

            float best = float.PositiveInfinity;
            Collider bestCollider = null;
            foreach (Collider c in SceneColliders(layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore))
            {
                c.GetWorldShape(out Vector3 p0, out Vector3 p1, out float r);
                float reach = r + radius;
                float t = FirstContact(origin, dir, maxDistance, p0, p1, reach);
                if (t < best) { best = t; bestCollider = c; }
            }
            bool floorHit = false;
            if ((layerMask & RoR2.LayerIndex.world.mask) != 0 && dir.y < 0f && origin.y >= radius)
            {
                float t = (origin.y - radius) / -dir.y;
                if (t <= maxDistance && t < best) { best = t; bestCollider = null; floorHit = true; }
            }
            if (float.IsPositiveInfinity(best)) return false;

            Vector3 center = origin + dir * best;
            if (floorHit)
            {
                hitInfo = new RaycastHit { point = new Vector3(center.x, 0f, center.z), normal = Vector3.up, distance = best };
                return true;
            }
            bestCollider.GetWorldShape(out Vector3 a, out Vector3 b, out float cr);
            Vector3 normal = (center - ClosestOnSegment(center, a, b)).normalized;
            hitInfo = new RaycastHit { point = center - normal * radius, normal = normal, distance = best, collider = bestCollider };
            return true;
        }

        internal static Collider[] Overlap(Vector3 p0, Vector3 p1, float radius, int layerMask, bool includeTriggers)
        {
            var hits = new List<Collider>();
            foreach (Collider c in SceneColliders(layerMask, includeTriggers))
            {
                c.GetWorldShape(out Vector3 a, out Vector3 b, out float r);
                if (SegmentSegmentDistance(p0, p1, a, b) <= radius + r) hits.Add(c);
            }
            return hits.ToArray();
        }

        // True when the segment from a to b passes through no collider of the mask (the floor counts when
        // the segment goes below y = 0)
        internal static bool SegmentIsClear(Vector3 a, Vector3 b, int layerMask)
        {
            if ((layerMask & RoR2.LayerIndex.world.mask) != 0 && (a.y < 0f || b.y < 0f)) return false;
            return Overlap(a, b, 0f, layerMask, false).Length == 0;
        }

        internal static IEnumerable<Collider> SceneColliders(int layerMask, bool includeTriggers) =>
            Engine.AllComponents().OfType<Collider>().Where(c =>
                c.enabled && c.gameObject.activeInHierarchy && (includeTriggers || !c.isTrigger) &&
                (layerMask & (1 << c.gameObject.layer)) != 0);

        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // Distance between segments p1-q1 and p2-q2 (closest points of two segments, Ericson 5.1.9)
        internal static float SegmentSegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r);
            float s, t;
            if (a <= 1e-12f && e <= 1e-12f) return r.magnitude;
            if (a <= 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-12f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }

        // First distance along the ray where a point comes within reach of segment a-b, or +infinity.
        // The distance to a segment is convex along a line, so it falls until its minimum and the first
        // contact lies before that minimum.
        private static float FirstContact(Vector3 origin, Vector3 dir, float maxDistance, Vector3 a, Vector3 b, float reach)
        {
            float Dist(float t) { Vector3 p = origin + dir * t; return (p - ClosestOnSegment(p, a, b)).magnitude; }
            if (Dist(0f) <= reach) return float.PositiveInfinity;
            float lo = 0f, hi = maxDistance;
            for (int i = 0; i < 100; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (Dist(m1) <= Dist(m2)) hi = m2; else lo = m1;
            }
            float tMin = (lo + hi) * 0.5f;
            if (Dist(tMin) > reach) return float.PositiveInfinity;
            lo = 0f; hi = tMin;
            for (int i = 0; i < 60; i++)
            {
                float mid = (lo + hi) * 0.5f;
                if (Dist(mid) <= reach) hi = mid; else lo = mid;
            }
            return hi;
        }
    }

    public partial class Rigidbody : global::UnityEngine.Component
    {
        [SerializeField] private float m_mass = 1f;
        [SerializeField] private float m_drag;
        /// <summary>
        /// Only stored: bodies never rotate in this stub, while Unity slows their spin by this
        /// drag.
        /// </summary>
        [SerializeField] private float m_angularDrag = 0.05f;
        [SerializeField] private bool m_useGravity = true;
        [SerializeField] private bool m_isKinematic;
        /// <summary>
        /// Only stored: Unity would smooth the drawn position between steps, but here the transform
        /// jumps each step.
        /// </summary>
        [SerializeField] private RigidbodyInterpolation m_interpolation;
        [SerializeField] private CollisionDetectionMode m_collisionDetectionMode;
        [SerializeField] private RigidbodyConstraints m_constraints;
        private Vector3 m_velocity;
        private Vector3? m_pendingPosition;

        static Rigidbody()
        {
            Engine.AfterFixedUpdate += Simulate;
        }

        public float mass { get => m_mass; set => m_mass = value; }
        public float drag { get => m_drag; set => m_drag = value; }
        public float angularDrag { get => m_angularDrag; set => m_angularDrag = value; }
        public bool useGravity { get => m_useGravity; set => m_useGravity = value; }
        public bool isKinematic { get => m_isKinematic; set => m_isKinematic = value; }
        public RigidbodyInterpolation interpolation { get => m_interpolation; set => m_interpolation = value; }
        public CollisionDetectionMode collisionDetectionMode { get => m_collisionDetectionMode; set => m_collisionDetectionMode = value; }
        public RigidbodyConstraints constraints { get => m_constraints; set => m_constraints = value; }
        public Vector3 velocity { get => m_velocity; set => m_velocity = value; }

        // Takes effect at the next physics step
        public void MovePosition(Vector3 position) => m_pendingPosition = position;

        // A velocity change of force / mass (an impulse); kinematic bodies take none
        internal void AddImpulse(Vector3 force)
        {
            if (!m_isKinematic) m_velocity += force / Mathf.Max(m_mass, 1e-4f);
        }

        private static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Engine.AllComponents().OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToArray())
            {
                if (rb.m_pendingPosition.HasValue)
                {
                    rb.transform.position = rb.m_pendingPosition.Value;
                    rb.m_pendingPosition = null;
                }
                if (rb.m_isKinematic) continue;
                if (rb.m_useGravity) rb.m_velocity += Physics.gravity * dt;
                rb.m_velocity *= Mathf.Clamp01(1f - rb.m_drag * dt);
                Vector3 p = rb.transform.position + rb.m_velocity * dt;
                if (p.y < 0f)
                {
                    p.y = 0f;
                    if (rb.m_velocity.y < 0f) rb.m_velocity.y = 0f;
                }
                rb.transform.position = p;
            }
        }
    }

    [System.Flags] public enum RigidbodyConstraints : int { None = 0 }
    public enum RigidbodyInterpolation : int { None = 0 }
}
