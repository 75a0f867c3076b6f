// Stand-in for Unity's UnityEngine.LayerMask: a bit per layer (none set by default, as in Unity).
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
    }
}
