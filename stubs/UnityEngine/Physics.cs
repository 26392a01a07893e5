// Stand-in for the Unity engine (not Unity's code): colliders as world boxes, Physics.Raycast
// with layer masks (nearest hit), and trigger enter/stay/exit messages each fixed step between a
// trigger and a collider when one of the two has a Rigidbody. No forces are simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct LayerMask
    {
        private static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        /// <summary>
        /// Only the built-in layers 0 to 5 have names here, so any other layer gives an empty name
        /// and NameToLayer finds only these, unlike Unity, where the layer names set in the project
        /// count too.
        /// </summary>
        public static string LayerToName(int layer) { return layer >= 0 && layer < builtIn.Length ? builtIn[layer] : ""; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(builtIn, layerName); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider() { Physics.colliders.Add(this); }

        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

        /// <summary>The box in the collider's own space (centre and size, before its transform).</summary>
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    b.Encapsulate(transform.TransformPoint(corner));
                }
                return b;
            }
        }

        /// <summary>Ray against the collider's box in its own space; true with the hit distance. As in
        /// Unity, a ray that starts inside the collider does not hit it.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Bounds local = LocalBox;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            if (local.Contains(o)) return false;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float tMin = 0f, tMax = maxDistance;
            int axisHit = -1; float sign = 0f;
            for (int a = 0; a < 3; a++)
            {
                float min = local.min[a], max = local.max[a];
                if (Math.Abs(d[a]) < 1e-8f)
                {
                    if (o[a] < min || o[a] > max) return false;
                    continue;
                }
                float t1 = (min - o[a]) / d[a], t2 = (max - o[a]) / d[a];
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tMin) { tMin = t1; axisHit = a; sign = s; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            // A ray that starts inside the box does not hit it, as in Unity.
            if (axisHit < 0) return false;
            Vector3 n = Vector3.zero;
            n[axisHit] = sign;
            hitInfo.distance = tMin;
            hitInfo.point = ray.origin + ray.direction * tMin;
            hitInfo.normal = transform.TransformDirection(n).normalized;
            hitInfo.collider = this;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        /// <summary>
        /// The sphere is tested as the cube around it, so rays and trigger overlaps near that
        /// cube's corners count here, unlike Unity, which uses the true sphere.
        /// </summary>
        internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        /// <summary>
        /// As with the sphere, the capsule is handled as its bounding box here, where Unity tests
        /// the rounded shape.
        /// </summary>
        internal override Bounds LocalBox { get { return new Bounds(center, new Vector3(radius * 2f, height, radius * 2f)); } }
    }

    /// <summary>
    /// Here it derives from BoxCollider and ignores any mesh, using the box from center and size,
    /// while Unity's MeshCollider is not a BoxCollider and collides with its mesh.
    /// </summary>
    public class MeshCollider : BoxCollider { }

    public class WheelCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, suspensionDistance = 0.3f;
        /// <summary>
        /// Steer, motor and brake values are only stored and nothing here reads them, while in
        /// Unity they turn the wheel and drive its Rigidbody.
        /// </summary>
        public float steerAngle, motorTorque, brakeTorque;
        internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2f); } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f, height = 2f;
        internal override Bounds LocalBox { get { return new Bounds(center, new Vector3(radius * 2f, height, radius * 2f)); } }
    }

    public sealed class Rigidbody : Component
    {
        public bool useGravity = true, isKinematic;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        /// <summary>Every collider made; the live, active and enabled ones take part.</summary>
        internal static List<Collider> colliders = new List<Collider>();

        private static IEnumerable<Collider> ActiveColliders()
        {
            colliders.RemoveAll(c => c.destroyed || (c.gameObject != null && c.gameObject.destroyed));
            return colliders.Where(c => c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out RaycastHit h, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(origin, direction, out RaycastHit h, distance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(origin, direction, out RaycastHit h, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float distance) { return Raycast(ray.origin, ray.direction, out RaycastHit h, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

        /// <summary>The nearest collider on a layer in <paramref name="layerMask"/> along the ray.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude == 0f) return false;
            var ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in colliders)
            {
                if (c.gameObject == null || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.enabled || c.destroyed || !c.gameObject.activeInHierarchy) continue;
                if (c.Raycast(ray, out RaycastHit h, distance) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in ActiveColliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit h, distance)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>One fixed step of trigger contacts: OnTriggerEnter, OnTriggerStay, OnTriggerExit.</summary>
        internal static void Simulate()
        {
            Collider[] all = ActiveColliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var boxes = new Dictionary<Collider, Bounds>();
            Func<Collider, Bounds> box = c => boxes.TryGetValue(c, out Bounds b) ? b : (boxes[c] = c.bounds);
            foreach (Collider a in all.Where(c => c.attachedRigidbody != null))
                foreach (Collider b in all)
                {
                    // Pairs where neither collider is a trigger are skipped, so OnCollisionEnter,
                    // OnCollisionStay and OnCollisionExit are never sent here, unlike Unity.
                    if (a == b || (!a.isTrigger && !b.isTrigger) || a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (box(a).Intersects(box(b))) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var pair in now.ToArray())
                Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
                Send(pair, "OnTriggerExit");
            touching = now;
        }

        private static void Send((Collider a, Collider b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }

        private static void Deliver(Collider self, Collider other, string message)
        {
            if (!self || !other) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Engine.Call(mb, message, other);
        }

        internal static void ResetAll() { touching.Clear(); colliders.Clear(); }
    }
}
