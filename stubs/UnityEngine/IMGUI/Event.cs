// Stand-in for Unity's UnityEngine.Event: the one GUI event object, set by EngineLoop for each OnGUI pass
// (no key in the layout pass, then each key pressed this frame).
namespace UnityEngine
{
    public class Event
    {
        public static Event current { get; } = new Event();
        public bool isKey => keyCode != KeyCode.None;
        public KeyCode keyCode { get; set; }
    }
}
