namespace Platforms
{
    /// <summary>
    /// This enum was used for getting windows controller variables.
    /// </summary>
    public enum ControllerSticks
        {
            None,

            X_Left,
            X_Right,
            Y_Left,
            Y_Right
        }

        /// <summary>
        /// This enum was used for getting windows controller variables.
        /// </summary>
        public enum ControllerTriggers
        {
            None,

            Left,
            Right,
            TriggerLeft = Left,
            TriggerRight = Right
        }
        /// <summary>
        /// This enum was used for getting windows controller variables.
        /// </summary>
        public enum ControllerBumpers
        {
            None,

            Left,
            Right
        }
        /// <summary>
        /// This enum was used for getting windows controller variables.
        /// </summary>
        public enum ControllerButtons
        {
            None,

            X,
            Y,
            A,
            B,

            Start,
            LeftStick,
            RightStick,

            Back,
            Guide
        }
        /// <summary>
        /// This enum was used for getting windows controller variables.
        /// </summary>
        public enum ControllerDPad
        {
            None,

            AxisX,
            AxisY,
            Left,
            Right,
            Down,
            Up
        }

        /// <summary>
        /// This enum was used for getting windows mouse varaibles.
        /// </summary>
        public enum MouseButton {
            None,

            Left,
            Right,
            Middle,
            Mouse4,
            Mouse5,
            Mouse6
        }
        /// <summary>
        /// This enum was used for getting windows mouse variables.
        /// </summary>
        public enum MouseMovement { 
            None,

            X, 
            Y
        }
        /// <summary>
        /// This enum was used for getting windows mouse variables.
        /// </summary>
        public enum MouseScrollWheel { 
            None,

            Active 
        }

        /// <summary>
        /// This enum was a feature for getting a current system platform. If the device is Windows on any platform, use PFPlatform.Windows.
        /// </summary>
        public enum PFPlatform
        {
            Windows, 
            MacOS, 
            Linux, 
            Android, 
            XboxOne,
            iPhone, 
            WebGL,
            Unknown,
            PlayStation,
            Switch,
            Desktop = Windows,
            standalone = Windows,
            android = Android,
            Ios = iPhone,
            iPhoneOS = iPhone,
            MacOSX = MacOS
        }
}
