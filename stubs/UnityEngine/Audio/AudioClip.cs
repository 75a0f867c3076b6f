// Stand-in for Unity's UnityEngine.AudioClip: a clip with a length and no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
