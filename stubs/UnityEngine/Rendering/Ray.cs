// Stand-in for Unity's UnityEngine.Ray: an origin and a normalized direction.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }
}
