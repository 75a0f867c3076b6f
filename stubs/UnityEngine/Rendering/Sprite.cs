// Stand-in for Unity's UnityEngine.Sprite: holds its values and draws nothing.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
