// Stand-in for Unity's UnityEngine.Font: holds its values and draws nothing.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
