// Stand-in for Unity's UnityEngine.Material: holds its values and draws nothing.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
