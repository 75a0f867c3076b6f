// Stand-in for Unity's UnityEngine.GraphicsBuffer: only named by a `using static`; nothing of it is called.
namespace UnityEngine
{
    public sealed class GraphicsBuffer
    {
    }
}
