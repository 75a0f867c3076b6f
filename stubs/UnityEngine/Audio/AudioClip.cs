// Stand-in for Unity's UnityEngine.AudioClip: a clip with a length and no samples (a blank clip lasts one second).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }
}
