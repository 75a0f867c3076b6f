// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the scene's event system object. The Host plays its
// part, calling the handler interfaces of the objects it points at.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
