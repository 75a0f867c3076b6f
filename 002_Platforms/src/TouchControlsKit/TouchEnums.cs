/*
 * Touch input states and settings. Action events and axes are stored as bytes, while arrow, touch
 * phase and update mode use -1 for none, no touch or off.
 */
namespace TouchControlsKit
{
    public enum EActionEvent : byte
    {
        Down = 0,
        Press = 1,
        Up = 2,
        Click = 3
    }

    public enum EArrowType
    {
        none = -1,
        UP = 0,
        DOWN = 1,
        LEFT = 2,
        RIGHT = 3
    }

    public enum EAxisType : byte
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum ETouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        /// <summary>
        /// NoTouch sits at -1, outside the 0 to 3 range of the real phases.
        /// </summary>
        NoTouch = -1
    }

    public enum EUpdateMode
    {
        Normal = 0,
        Late = 1,
        Fixed = 2,
        OFF = -1
    }
}
