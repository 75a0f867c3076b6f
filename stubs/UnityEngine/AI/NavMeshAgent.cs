// Stand-in for Unity's UnityEngine.AI.NavMeshAgent: there is no mesh; the agent walks straight toward its destination
// at its speed (no acceleration) and turns to face where it walks (a stopped agent does not turn).
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        bool hasPath;
        Vector3 target;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public bool autoBraking { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh => isActiveAndEnabled;
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        public Vector3 steeringTarget => destination;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = target;
            hasPath = true;
            return true;
        }

        // Moves the agent by offset, keeping its path.
        public void Move(Vector3 offset) => transform.position += offset;

        // Puts the agent there and clears its path.
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            velocity = Vector3.zero;
            return true;
        }

        internal static void Step(float dt)
        {
            foreach (NavMeshAgent a in EngineLoop.Objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<NavMeshAgent>()).ToList())
                if (a.isActiveAndEnabled) a.Walk(dt);
        }

        void Walk(float dt)
        {
            Vector3 to = target - transform.position;
            float left = to.magnitude;
            if (!hasPath || isStopped || dt <= 0f || left < 1e-4f) { velocity = Vector3.zero; return; }
            Vector3 dir = to / left;
            float step = Mathf.Min(speed * dt, left);
            transform.position += dir * step;
            velocity = dir * (step / dt);
            if (step > 0f && (dir.x != 0f || dir.z != 0f)) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
        }
    }
}
