// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box; colliders report theirs and the physics stand-in tests them.
namespace UnityEngine
{
    /// <summary>
    /// Unity's Bounds also has Contains, ClosestPoint, Expand and SetMinMax, which are absent from
    /// this stub.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = Vector3.Min(min, point), hi = Vector3.Max(max, point);
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }

        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;

        public float SqrDistance(Vector3 point)
        {
            Vector3 d = point - Vector3.Max(min, Vector3.Min(max, point));
            return d.x * d.x + d.y * d.y + d.z * d.z;
        }

        // Distance along the ray to where it enters the box (negative when the ray starts inside).
        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
            bool hit = Slab(o.x, d.x, lo.x, hi.x, ref near, ref far) && Slab(o.y, d.y, lo.y, hi.y, ref near, ref far)
                && Slab(o.z, d.z, lo.z, hi.z, ref near, ref far) && far >= 0f;
            distance = hit ? near : 0f;
            return hit;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far)
        {
            if (System.MathF.Abs(d) < 1e-8f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            near = System.MathF.Max(near, System.MathF.Min(t1, t2));
            far = System.MathF.Min(far, System.MathF.Max(t1, t2));
            return near <= far;
        }
    }
}
