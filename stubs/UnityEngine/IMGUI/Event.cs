// Stand-in for Unity's UnityEngine.Event: the GUI event being handled. No GUI events are sent, so the current
// event is an empty one (no key).
namespace UnityEngine
{
    public class Event
    {
        public static Event current { get; set; } = new Event();
        public bool isKey => keyCode != KeyCode.None;
        public KeyCode keyCode { get; set; }
    }
}
