// Stand-in for Unity's UnityEngine.Mesh and MeshFilter: a mesh holds its vertices (a blank mesh has none).
namespace UnityEngine
{
    public class Mesh : Object
    {
        public bool isReadable => true;
        public Vector3[] vertices { get; set; } = new Vector3[0];
    }

    public class MeshFilter : Component
    {
        Mesh own;
        public Mesh mesh { get => own ??= new Mesh(); set => own = value; }
    }
}
