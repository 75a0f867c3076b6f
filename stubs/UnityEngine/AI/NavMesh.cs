// Stand-in for Unity's UnityEngine.AI.NavMesh, NavMeshHit and NavMeshObstacle: there is no mesh, so every point is on it.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public class NavMeshObstacle : Behaviour
    {
    }
}
