// Stand-in for UnityEngine (PhysicsModule): Physics raycasts, Ray, RaycastHit, LayerMask, Collider, BoxCollider, Rigidbody and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 originValue, directionValue;

        public Ray(Vector3 origin, Vector3 direction)
        {
            originValue = origin;
            directionValue = direction.normalized;
        }

        public Vector3 origin { get => originValue; set => originValue = value; }
        public Vector3 direction { get => directionValue; set => directionValue = value.normalized; }
        public Vector3 GetPoint(float distance) => originValue + directionValue * distance;
        public override string ToString() => $"Origin: {originValue}, Dir: {directionValue}";
    }

    public struct RaycastHit
    {
        internal Collider colliderValue;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => colliderValue;
        /// <summary>
        /// Always the collider's own transform here. Unity instead gives the transform of the
        /// attached Rigidbody when the hit collider has one.
        /// </summary>
        public Transform transform => colliderValue != null ? colliderValue.transform : null;
        public Rigidbody rigidbody => colliderValue != null ? colliderValue.attachedRigidbody : null;
    }

    public struct LayerMask
    {
        // The project's layer table: Unity's built-in layers and the ones the game names.
        static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
            layerNames[8] = "Ground";
            layerNames[9] = "Road";
            layerNames[10] = "Building";
            layerNames[11] = "Laystall";
            layerNames[12] = "Tree";
        }

        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => Array.IndexOf(layerNames, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? layerNames[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }

    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public static bool queriesHitTriggers { get; set; } = true;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        // Every active, enabled collider the ray enters within maxDistance, nearest first.
        // As in Unity, a ray starting inside a collider does not hit that collider.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var result = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return result;
            direction = direction.normalized;
            bool hitTriggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var c in Collider.Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !hitTriggers) continue;
                if (c.IntersectRay(origin, direction, out float t, out Vector3 normal) && t <= maxDistance)
                    result.Add(new RaycastHit { colliderValue = c, point = origin + direction * t, normal = normal, distance = t });
            }
            // RaycastAll hits come sorted nearest first here, while Unity returns them in no
            // defined order.
            result.Sort((a, b) => a.distance.CompareTo(b.distance));
            return result;
        }

        // ---- Trigger messages, checked once a frame before Update (where Unity's physics step runs) ----
        static bool hooked;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineLoop.BeforeUpdate += StepTriggers;
        }

        static void StepTriggers()
        {
            var live = Collider.Live();
            var body = live.ToDictionary(c => c, c => c.attachedRigidbody);
            var box = live.ToDictionary(c => c, c => c.bounds);
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in live)
            {
                if (body[a] == null) continue;
                foreach (var b in live)
                {
                    if (ReferenceEquals(a, b)) continue;
                    if (!a.isTrigger && !b.isTrigger) continue;
                    // Colliders on one body do not trigger each other.
                    if (ReferenceEquals(body[a], body[b])) continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (!now.Contains(pair) && Overlap(box[a], box[b])) now.Add(pair);
                }
            }
            // Only enter and exit messages are queued here. No OnTriggerStay is ever sent, unlike
            // Unity, which sends it for each overlapping pair on every physics step.
            var calls = new List<(Collider, Collider, string)>();
            foreach (var p in now)
                if (!touching.Contains(p)) calls.Add((p.Item1, p.Item2, "OnTriggerEnter"));
            foreach (var p in touching)
            {
                if (now.Contains(p)) continue;
                // As in Unity, a pair that ends because a collider was destroyed, disabled or deactivated gets no exit message.
                if (IsLive(p.Item1) && IsLive(p.Item2)) calls.Add((p.Item1, p.Item2, "OnTriggerExit"));
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b, message) in calls)
            {
                Send(a, b, message);
                Send(b, a, message);
            }
        }

        static bool IsLive(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>
        /// Compares world-space axis-aligned bounds, so a rotated box can raise trigger messages
        /// where its actual shape touches nothing. Unity tests the colliders' real shapes.
        /// </summary>
        static bool Overlap(Bounds a, Bounds b)
        {
            // Faces that only touch (neighbouring grid cells) do not count.
            const float eps = 1e-3f;
            return a.min.x < b.max.x - eps && b.min.x < a.max.x - eps
                && a.min.y < b.max.y - eps && b.min.y < a.max.y - eps
                && a.min.z < b.max.z - eps && b.min.z < a.max.z - eps;
        }

        // The message goes to the collider's object and, if different, to its rigidbody's object.
        static void Send(Collider self, Collider other, string message)
        {
            if (!IsLive(self)) return;
            self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject && body.gameObject.activeInHierarchy)
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class Collider : Component
    {
        bool enabledValue = true;
        bool isTriggerValue;

        static Collider() { Physics.Hook(); }

        public bool enabled { get => enabledValue; set => enabledValue = value; }
        public bool isTrigger { get => isTriggerValue; set => isTriggerValue = value; }
        public Rigidbody attachedRigidbody => gameObject != null ? gameObject.GetComponentInParent<Rigidbody>() : null;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // Distance along a unit direction to where the ray enters this collider, and the surface normal there.
        internal virtual bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            return false;
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            // Clamps to the world-space axis-aligned bounds, so for a rotated box the result can
            // lie outside the box. Unity gives the closest point on the collider's own shape.
            var b = bounds;
            return new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!IntersectRay(ray.origin, ray.direction, out float t, out Vector3 n) || t > maxDistance) return false;
            hitInfo = new RaycastHit { colliderValue = this, point = ray.GetPoint(t), normal = n, distance = t };
            return true;
        }

        internal static List<Collider> Live() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
    }

    public class BoxCollider : Collider
    {
        Vector3 centerValue = Vector3.zero;
        Vector3 sizeValue = Vector3.one;

        public Vector3 center { get => centerValue; set => centerValue = value; }
        public Vector3 size { get => sizeValue; set => sizeValue = value; }

        // World box: local center/size, scaled by lossyScale, rotated by the transform's rotation.
        Vector3 ToLocal(Vector3 world, Vector3 scale) =>
            Vector3.Scale(Quaternion.Inverse(transform.rotation) * (world - transform.position), new Vector3(1 / scale.x, 1 / scale.y, 1 / scale.z));
        Vector3 ToWorld(Vector3 local, Vector3 scale) => transform.position + transform.rotation * Vector3.Scale(local, scale);

        public override Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                Vector3 h = sizeValue * 0.5f;
                var b = new Bounds(ToWorld(centerValue, scale), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = centerValue + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                    b.Encapsulate(ToWorld(corner, scale));
                }
                return b;
            }
        }

        internal override bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0; normal = Vector3.zero;
            var scale = transform.lossyScale;
            if (scale.x == 0 || scale.y == 0 || scale.z == 0) return false;
            // The local ray keeps world distances as its parameter: local(o + t*d) = lo + t*ld.
            Vector3 lo = ToLocal(origin, scale);
            Vector3 ld = ToLocal(origin + direction, scale) - lo;
            Vector3 min = centerValue - sizeValue * 0.5f, max = centerValue + sizeValue * 0.5f;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            int axis = -1; float side = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = lo[i], d = ld[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                float s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tEnter) { tEnter = t1; axis = i; side = s; }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return false;
            }
            // No entry ahead of the origin (behind it, or starting inside): no hit.
            if (axis < 0 || tEnter < 0) return false;
            distance = tEnter;
            var ln = Vector3.zero;
            ln[axis] = side;
            normal = (transform.rotation * new Vector3(ln.x / scale.x, ln.y / scale.y, ln.z / scale.z)).normalized;
            return true;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    // Nothing moves by physics here: the body only marks its colliders as able to raise trigger messages.
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool detectCollisions { get; set; } = true;
        /// <summary>
        /// Setting position writes the transform at once, as do rotation, MovePosition and
        /// MoveRotation. In Unity a Rigidbody's position and MovePosition take effect at the next
        /// physics step.
        /// </summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
    }
}
