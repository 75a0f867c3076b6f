// Stand-in for Unity's UnityEngine.Rigidbody: Physics.Simulate moves a non-kinematic body by its velocity (and gravity);
// there is no collision response. Mass is 1.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once here. Unity applies added forces during the next physics
            // step, and it also has the Impulse and Acceleration modes.
            if (!isKinematic) velocity += mode == ForceMode.Force ? force * Time.fixedDeltaTime : force;
        }

        internal void Step(float dt)
        {
            Vector3 v = useGravity ? velocity + Physics.gravity * dt : velocity;
            int f = (int)constraints;
            velocity = new Vector3((f & 2) != 0 ? 0f : v.x, (f & 4) != 0 ? 0f : v.y, (f & 8) != 0 ? 0f : v.z);
            transform.position += velocity * dt;
        }
    }

    public enum ForceMode { Force = 0, VelocityChange = 2 }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete = 0 }
}
