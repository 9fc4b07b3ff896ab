// Stand-in for the game engine's physics (not the real engine): plain rigid bodies under gravity,
// axis-aligned bounds, bounces off static colliders, trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Rigidbody also has useGravity and linear drag. Integrate here applies gravity to
    /// every awake non-kinematic body and has no linear drag.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        Vector3 velocityField, angularVelocityField;
        internal bool sleeping;
        bool kinematic;

        public float mass { get; set; } = 1f;
        public RigidbodyConstraints constraints { get; set; }

        public bool isKinematic
        {
            get { return kinematic; }
            set { kinematic = value; sleeping = false; }
        }

        public Vector3 velocity
        {
            get { return velocityField; }
            set { velocityField = value; if (value.sqrMagnitude > 0f) sleeping = false; }
        }

        public Vector3 angularVelocity
        {
            get { return angularVelocityField; }
            set { angularVelocityField = value; if (value.sqrMagnitude > 0f) sleeping = false; }
        }

        /// <summary>
        /// Setting position writes the transform at once. In Unity, a value set through
        /// Rigidbody.position reaches the transform only after the next physics step.
        /// </summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MoveRotation(Quaternion q) => rotation = q;

        /// <summary>Stays still (no gravity) until a force or a velocity wakes it.</summary>
        public void Sleep()
        {
            sleeping = true;
            velocityField = Vector3.zero;
            angularVelocityField = Vector3.zero;
        }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        /// <summary>Changes the velocity at once: Force and Acceleration over one fixed step, Impulse and VelocityChange whole.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (kinematic) return;
            velocity = velocityField + Change(force, mode);
            sleeping = false;
        }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return f / m * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        /// <summary>Pushes away from the point, weaker with distance, nothing beyond the radius (0 = no limit).</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = position - from;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = dist > 1e-5f ? d / dist : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }

        internal void Integrate(float dt)
        {
            RigidbodyConstraints k = constraints;
            Vector3 v = velocityField;
            v += Physics.gravity * dt;
            if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            velocityField = v;
            transform.position += v * dt;
            // 0.05: the engine's default angular drag.
            Vector3 av = angularVelocityField * Math.Max(0f, 1f - 0.05f * dt);
            if ((k & RigidbodyConstraints.FreezeRotationX) != 0) av.x = 0f;
            if ((k & RigidbodyConstraints.FreezeRotationY) != 0) av.y = 0f;
            if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) av.z = 0f;
            angularVelocityField = av;
            if (av.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.AngleAxis(av.magnitude * Mathf.Rad2Deg * dt, av) * transform.rotation;
            }
        }

        /// <summary>Bounce off a static collider along the axis of least penetration.</summary>
        internal void Resolve(Bounds a, Bounds b)
        {
            int axis = -1;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (((int)constraints & (2 << i)) != 0) continue;
                float o = Math.Min(a.max[i] - b.min[i], b.max[i] - a.min[i]);
                if (o < best)
                {
                    best = o;
                    axis = i;
                }
            }
            if (axis < 0) return;
            float sign = a.center[axis] < b.center[axis] ? -1f : 1f;
            var push = new Vector3();
            push[axis] = sign * Math.Max(0f, best);
            transform.position += push;
            Vector3 v = velocityField;
            if (v[axis] * sign < 0f)
            {
                v[axis] = -v[axis] * Physics.bounciness;
                if (Math.Abs(v[axis]) < Physics.gravity.magnitude * Time.fixedDeltaTime * 2f) v[axis] = 0f;
                for (int i = 0; i < 3; i++)
                {
                    if (i != axis) v[i] *= 0.95f;
                }
            }
            velocityField = v;
            angularVelocityField *= 0.8f;
        }
    }

    public class Collider : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set { enabledField = value; }
        }

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();

        /// <summary>World axis-aligned box: a unit box through the object's scale and rotation.</summary>
        public virtual Bounds bounds => Box(transform, Vector3.zero, Vector3.one);

        internal bool Live => !destroyed && enabledField && !go.destroyed && go.activeInHierarchy && !go.IsAsset;

        internal static Bounds Box(Transform t, Vector3 localCenter, Vector3 localSize)
        {
            Vector3 s = t.lossyScale;
            float hx = Math.Abs(localSize.x * s.x) / 2f, hy = Math.Abs(localSize.y * s.y) / 2f, hz = Math.Abs(localSize.z * s.z) / 2f;
            Quaternion r = t.rotation;
            Vector3 cx = r * Vector3.right, cy = r * Vector3.up, cz = r * Vector3.forward;
            var ext = new Vector3(
                Math.Abs(cx.x) * hx + Math.Abs(cy.x) * hy + Math.Abs(cz.x) * hz,
                Math.Abs(cx.y) * hx + Math.Abs(cy.y) * hy + Math.Abs(cz.y) * hz,
                Math.Abs(cx.z) * hx + Math.Abs(cy.z) * hy + Math.Abs(cz.z) * hz);
            return new Bounds(t.TransformPoint(localCenter), ext * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => Box(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    /// <summary>Bounds of the object's renderer when it has one, else a unit box.</summary>
    public class MeshCollider : Collider
    {

        public override Bounds bounds
        {
            get
            {
                Renderer r = go.GetComponent<Renderer>();
                return r is null ? Box(transform, Vector3.zero, Vector3.one) : r.bounds;
            }
        }
    }

    /// <summary>What OnCollisionEnter receives: the other side of the contact.</summary>
    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Transform transform => gameObject?.transform;
        /// <summary>
        /// This is the moving body's velocity from before the bounce, negated for the static side.
        /// It is not a true velocity difference as in Unity, and this Collision has no contact
        /// points, which Unity's carries.
        /// </summary>
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Share of the normal speed kept by a bounce (stand-in setting).</summary>
        internal static float bounciness = 0.5f;

        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, -1);

        /// <summary>
        /// Only each collider's axis-aligned bounds are tested against the sphere. A collider can
        /// therefore be reported even though its real shape lies outside the radius, unlike Unity,
        /// which tests the collider shapes themselves.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Engine.colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0
                && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        internal static void Clear()
        {
            contacts.Clear();
            triggers.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        static bool Touch(Bounds a, Bounds b)
        {
            const float e = 1e-3f;
            Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
            return alo.x <= bhi.x + e && ahi.x >= blo.x - e && alo.y <= bhi.y + e && ahi.y >= blo.y - e && alo.z <= bhi.z + e && ahi.z >= blo.z - e;
        }

        /// <summary>
        /// Only non-kinematic bodies against static or kinematic colliders are resolved. Two
        /// non-kinematic bodies pass through each other and get no collision message, unlike Unity,
        /// which collides them.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.bodies.ToList())
            {
                if (!rb.destroyed && !rb.go.destroyed && rb.go.activeInHierarchy && !rb.go.IsAsset && !rb.isKinematic && !rb.sleeping)
                {
                    rb.Integrate(dt);
                }
            }
            List<Collider> live = Engine.colliders.Where(c => c.Live).ToList();
            var attached = live.ToDictionary(c => c, c => c.attachedRigidbody);
            List<Collider> statics = live.Where(c => !c.isTrigger && (attached[c] is null || attached[c].isKinematic)).ToList();
            var staticBounds = statics.ToDictionary(c => c, c => c.bounds);

            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider, Vector3)>();
            foreach (Collider c in live)
            {
                Rigidbody rb = attached[c];
                if (c.isTrigger || rb is null || rb.isKinematic || rb.sleeping) continue;
                foreach (Collider s in statics)
                {
                    if (ReferenceEquals(attached[s], rb)) continue;
                    Bounds a = c.bounds, b = staticBounds[s];
                    if (!Touch(a, b)) continue;
                    Vector3 before = rb.velocity;
                    rb.Resolve(a, b);
                    now.Add((c, s));
                    if (!contacts.Contains((c, s))) entered.Add((c, s, before));
                }
            }
            contacts = now;
            // Only OnCollisionEnter is ever sent. Unity also sends OnCollisionStay and
            // OnCollisionExit.
            foreach ((Collider c, Collider s, Vector3 v) in entered)
            {
                SendCollision(c, s, v, attached);
                SendCollision(s, c, -v, attached);
            }

            var allBounds = live.ToDictionary(c => c, c => c.bounds);
            var inside = new HashSet<(Collider, Collider)>();
            foreach (Collider t in live.Where(c => c.isTrigger))
            {
                foreach (Collider o in live)
                {
                    if (ReferenceEquals(o, t)) continue;
                    Rigidbody rt = attached[t], ro = attached[o];
                    if ((rt is null && ro is null) || ReferenceEquals(rt, ro)) continue;
                    if (!allBounds[t].Intersects(allBounds[o])) continue;
                    inside.Add(t.instanceId < o.instanceId ? (t, o) : (o, t));
                }
            }
            List<(Collider, Collider)> tEnter = inside.Where(p => !triggers.Contains(p)).ToList();
            List<(Collider, Collider)> tExit = triggers.Where(p => !inside.Contains(p) && p.Item1.Live && p.Item2.Live).ToList();
            triggers = inside;
            // Only Enter and Exit messages go out for triggers; there is no OnTriggerStay as in
            // Unity.
            foreach ((Collider x, Collider y) in tEnter)
            {
                Send(x, "OnTriggerEnter", y);
                Send(y, "OnTriggerEnter", x);
            }
            foreach ((Collider x, Collider y) in tExit)
            {
                Send(x, "OnTriggerExit", y);
                Send(y, "OnTriggerExit", x);
            }
        }

        static void SendCollision(Collider self, Collider other, Vector3 v, Dictionary<Collider, Rigidbody> attached)
        {
            var info = new Collision { gameObject = other.gameObject, collider = other, rigidbody = attached[other], relativeVelocity = v };
            Send(self, "OnCollisionEnter", info);
        }

        /// <summary>To the collider's object and, when it differs, the object of its rigidbody.</summary>
        static void Send(Collider to, string message, object arg)
        {
            Engine.Message(to.gameObject, message, arg, true);
            Rigidbody rb = to.attachedRigidbody;
            if (!(rb is null) && !ReferenceEquals(rb.gameObject, to.gameObject)) Engine.Message(rb.gameObject, message, arg, true);
        }
    }
}
