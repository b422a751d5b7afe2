// Stand-ins for Unity's physics: colliders with their bounds in world space, rigidbodies and the
// character controller keep the values set, and Physics answers ray and sphere queries against the
// bounds of enabled colliders. There is no simulation: nothing falls and no trigger fires by itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct LayerMask {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly List<string> names = new List<string>(builtIn);
        int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
        /// <summary>Known layers have fixed numbers; a new name gets the next free layer, up to 31.</summary>
        public static int NameToLayer(string layerName) {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            // Unity gives -1 for a name not set in the project's layers. This stub takes an
            // unknown name in, padding the list to eight entries first, so the first new name gets
            // layer 8 and the next one 9.
            if (names.Count < 8) while (names.Count < 8) names.Add("");
            if (names.Count >= 32) return -1;
            names.Add(layerName);
            return names.Count - 1;
        }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public PhysicMaterial material { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        protected virtual Vector3 LocalCenter => Vector3.zero;
        protected virtual Vector3 LocalSize => Vector3.one;
        public Bounds bounds {
            get {
                Vector3 c = transform.TransformPoint(LocalCenter);
                Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
                Vector3 half = s * 0.5f, ext = Vector3.zero;
                Quaternion r = transform.rotation;
                foreach (Vector3 axis in new[] { Vector3.right * half.x, Vector3.up * half.y, Vector3.forward * half.z }) {
                    Vector3 w = r * axis;
                    ext += new Vector3(Mathf.Abs(w.x), Mathf.Abs(w.y), Mathf.Abs(w.z));
                }
                return new Bounds(c, ext * 2);
            }
        }
        public Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
            hit = default;
            // The ray is tested against the world-space box from bounds, so spheres and capsules
            // are hit at box corners, where Unity tests the collider's real shape.
            if (!bounds.IntersectRay(ray, out float d) || d > maxDistance) return false;
            // The normal is always the reversed ray direction, not the surface normal that Unity
            // reports.
            hit = new RaycastHit(this, ray.GetPoint(d), d, -ray.direction);
            return true;
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Vector3 LocalCenter => center;
        protected override Vector3 LocalSize => size;
    }
    public class SphereCollider : Collider {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        protected override Vector3 LocalCenter => center;
        protected override Vector3 LocalSize => Vector3.one * radius * 2;
    }
    public class CapsuleCollider : Collider {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public int direction { get; set; } = 1;
        protected override Vector3 LocalCenter => center;
        protected override Vector3 LocalSize {
            get { Vector3 s = Vector3.one * radius * 2; s[direction] = Mathf.Max(height, radius * 2); return s; }
        }
    }

    public class CharacterController : Collider {
        public float stepOffset { get; set; } = 0.3f;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public Vector3 center { get; set; }
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; } = true;
        public CollisionFlags collisionFlags { get; private set; }
        protected override Vector3 LocalCenter => center;
        protected override Vector3 LocalSize => new Vector3(radius * 2, height, radius * 2);
        /// <summary>Moves by the offset; the ground is taken to be where the character stands.</summary>
        public CollisionFlags Move(Vector3 motion) {
            if (!enabled) return CollisionFlags.None;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            // Unity sweeps the controller against other colliders and lets it move down. Here it
            // passes through everything and drops any downward motion, though velocity above still
            // includes it.
            transform.position += new Vector3(motion.x, Mathf.Max(motion.y, 0), motion.z);
            isGrounded = true;
            collisionFlags = CollisionFlags.Below;
            return collisionFlags;
        }
    }

    public class Rigidbody : Component {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool freezeRotation { get; set; }
        public float mass { get; set; } = 1;
        public Vector3 velocity { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// The mode is ignored: every call adds force over mass at once, which matches Unity only
        /// for Impulse.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += force / Mathf.Max(mass, 1e-6f); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwards = 0, ForceMode mode = ForceMode.Force) {
            Vector3 d = transform.position - position;
            // The upwards argument is ignored here, unlike Unity, which uses it to tilt the push
            // upward.
            if (d.magnitude <= radius) AddForce(d.normalized * force * (1 - d.magnitude / radius), mode);
        }
        /// <summary>
        /// The move happens at once, where Unity applies it at the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void Sleep() { velocity = Vector3.zero; }
        public void WakeUp() { }
    }

    public class Joint : Component {
        public float breakForce { get; set; } = float.PositiveInfinity;
    }
    public class SpringJoint : Joint {
        public float spring { get; set; } = 10;
    }

    public struct ContactPoint {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision {
        public Collider collider { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
    }

    public class ControllerColliderHit {
        public Collider collider { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 moveDirection { get; set; }
        public CharacterController controller { get; set; }
    }

    public struct RaycastHit {
        internal RaycastHit(Collider c, Vector3 p, float d, Vector3 n) { collider = c; point = p; distance = d; normal = n; }
        public Collider collider { get; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Vector3 normal { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 1 << 2;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;

        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q) =>
            UnityEngine.Object.FindObjectsOfType<Collider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0
                && (!c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers)));

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask, q))
                if (c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
            // Sorting by distance is this stub's own; Unity's RaycastAll gives its hits in no set
            // order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, q);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Colliders(layerMask, q).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();

        /// <summary>The sphere is swept as the ray with each collider's bounds grown by the radius.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders(layerMask, q)) {
                Bounds b = c.bounds;
                // Growing the box by the radius on every axis makes a larger box, not a rounded
                // one, so near corners this reports hits that a real sphere would miss.
                b.extents += Vector3.one * radius;
                if (b.IntersectRay(ray, out float d) && d <= maxDistance && d < best) {
                    best = d;
                    hit = new RaycastHit(c, c.ClosestPoint(ray.GetPoint(d)), d, -ray.direction);
                }
            }
            return best < float.PositiveInfinity;
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            SphereCast(new Ray(origin, direction), radius, out hit, maxDistance, layerMask, q);

    }
}
