// Stand-in for Unity's UnityEngine.Camera: holds its values and draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
