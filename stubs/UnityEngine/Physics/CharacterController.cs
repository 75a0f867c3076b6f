// Stand-in for Unity's UnityEngine.CharacterController: a capsule collider that Move simply moves (no sliding along walls).
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 velocity { get; private set; }
        internal override Bounds LocalBox => Capsule(center, radius, height, 1);

        public void Move(Vector3 motion)
        {
            if (!Live) { Debug.LogError("CharacterController.Move called on inactive controller"); return; }
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }
    }
}
