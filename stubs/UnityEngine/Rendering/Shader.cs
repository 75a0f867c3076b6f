// Stand-in for Unity's UnityEngine.Shader: holds its values and draws nothing.
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
