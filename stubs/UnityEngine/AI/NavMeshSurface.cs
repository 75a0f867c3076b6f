// Stand-in for Unity's AI Navigation package NavMeshSurface: the agents walk without a mesh, so building does nothing.
namespace Unity.AI.Navigation
{
    public class NavMeshSurface : UnityEngine.MonoBehaviour
    {
        public void BuildNavMesh() { }
    }
}
