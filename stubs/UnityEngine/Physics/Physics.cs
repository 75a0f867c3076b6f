// Stand-in for Unity's UnityEngine.Physics: queries test the bounds of enabled colliders on active objects; Simulate
// moves bodies and sends the trigger and collision messages when bounds start, go on and stop touching.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2); // every layer but "Ignore Raycast"
        /// <summary>
        /// A fixed constant here, while Unity's Physics.queriesHitTriggers is a settable property.
        /// </summary>
        const bool queriesHitTriggers = true;
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static Dictionary<(Collider a, Collider b), bool> touching = new Dictionary<(Collider, Collider), bool>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        // The nearest collider the ray enters within maxDistance; one the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var ray = new Ray(origin, direction);
            hitInfo = default;
            foreach (Collider c in Colliders(layerMask, queryTriggerInteraction))
                if (c.bounds.IntersectRay(ray, out float d) && d > 0f && d <= maxDistance && (hitInfo.collider == null || d < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
            return hitInfo.collider != null;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Colliders(layerMask, queryTriggerInteraction).Any(c => c.bounds.SqrDistance(position) <= radius * radius);

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var k = (System.Math.Min(layer1, layer2), System.Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(k); else ignoredLayers.Remove(k);
        }

        static (Collider, Collider) Key(Collider a, Collider b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        static IEnumerable<Collider> AllLive() =>
            EngineLoop.Objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.Components.OfType<Collider>().ToList()).Where(c => c.Live);

        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction q) =>
            AllLive().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
                && (!c.isTrigger || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers)));

        // One fixed step. Messages need a body on one side (a Rigidbody, kinematic or not, or a CharacterController);
        // collision messages need a non-kinematic Rigidbody on one side, as in Unity.
        internal static void Simulate(float dt)
        {
            ignored.RemoveWhere(k => k.Item1.destroyed || k.Item2.destroyed);
            foreach (Rigidbody rb in EngineLoop.Objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.Components.OfType<Rigidbody>().ToList()).Where(r => !r.destroyed && !r.isKinematic))
                rb.Step(dt);

            var boxes = AllLive().Select(c => (c, bounds: c.bounds, body: c.attachedRigidbody)).ToList();
            var now = new Dictionary<(Collider a, Collider b), bool>();
            foreach (var a in boxes)
            {
                if (a.body == null && !(a.c is CharacterController)) continue;
                foreach (var b in boxes)
                {
                    var key = Key(a.c, b.c);
                    if (a.c == b.c || a.c.gameObject == b.c.gameObject || (a.body != null && a.body == b.body) || now.ContainsKey(key)
                        || ignored.Contains(key) || !a.bounds.Intersects(b.bounds)) continue;
                    int la = a.c.gameObject.layer, lb = b.c.gameObject.layer;
                    if (ignoredLayers.Contains((System.Math.Min(la, lb), System.Math.Max(la, lb)))) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    if (trigger || (a.body != null && !a.body.isKinematic) || (b.body != null && !b.body.isKinematic)) now[key] = trigger;
                }
            }

            Dictionary<(Collider a, Collider b), bool> before = touching;
            touching = now;
            foreach (var p in before)
                if (!(now.TryGetValue(p.Key, out bool t) && t == p.Value)) Send(p.Key.a, p.Key.b, p.Value, "Exit");
            foreach (var p in now)
                Send(p.Key.a, p.Key.b, p.Value, before.TryGetValue(p.Key, out bool t) && t == p.Value ? "Stay" : "Enter");
        }

        // To every script (enabled or not, as in Unity) on each collider's object and on its Rigidbody's object.
        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (!self.Live || !other.Live) return;
                object arg = trigger ? other : new Collision(other);
                var targets = new List<GameObject> { self.gameObject };
                Rigidbody rb = self.attachedRigidbody;
                if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
                foreach (GameObject go in targets)
                    foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
                        if (!m.destroyed) EngineLoop.Call(m, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : (collider.attachedRigidbody?.transform ?? collider.transform);
    }

    public class Collision
    {
        readonly Collider other;
        internal Collision(Collider other) { this.other = other; }
        public GameObject gameObject => other.gameObject;
        public Transform transform => other.attachedRigidbody?.transform ?? other.transform;
    }

    /// <summary>
    /// Unity also has Collide = 2, which lets a query hit triggers regardless of
    /// queriesHitTriggers. Without it, only UseGlobal lets triggers through here, and Ignore
    /// excludes them.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1 }
}
