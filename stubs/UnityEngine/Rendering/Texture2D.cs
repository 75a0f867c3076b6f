// Stand-in for Unity's UnityEngine.Texture2D: holds its values and draws nothing.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
