// Stand-in for Unity's UnityEngine.Texture: holds its values and draws nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
