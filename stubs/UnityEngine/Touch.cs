// Stand-in for Unity's UnityEngine.Touch and TouchPhase: a finger on the screen, as the Host feeds it to Input.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
