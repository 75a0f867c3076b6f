// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset with no game object.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
