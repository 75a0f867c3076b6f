// Stand-in for Unity's UnityEngine.Collider and its shapes: each reports world bounds, the axis-aligned box around its shape.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy;
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);

        /// <summary>
        /// Computed even for a disabled collider or an inactive object, where Unity returns an
        /// empty box.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Vector3 e = local.extents;
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                // Boxes the eight corners of the rotated local box, so a rotated capsule gets a
                // looser box than Unity's, which fits the shape itself.
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }

        // A capsule's box: 2 radius across, the height (at least 2 radius) along its axis (0 = X, 1 = Y, 2 = Z).
        internal static Bounds Capsule(Vector3 center, float radius, float height, int direction)
        {
            float r2 = 2f * radius, len = Mathf.Max(height, r2);
            return new Bounds(center, direction == 0 ? new Vector3(len, r2, r2) : direction == 2 ? new Vector3(r2, r2, len) : new Vector3(r2, len, r2));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds LocalBox => Capsule(center, radius, height, direction);
    }

    // The box around the MeshFilter's mesh when it has vertices, else a unit box.
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }

        internal override Bounds LocalBox
        {
            get
            {
                Vector3[] v = GetComponent<MeshFilter>()?.mesh.vertices;
                if (v == null || v.Length == 0) return base.LocalBox;
                var b = new Bounds(v[0], Vector3.zero);
                foreach (Vector3 p in v) b.Encapsulate(p);
                return b;
            }
        }
    }
}
