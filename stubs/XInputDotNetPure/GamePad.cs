// Stand-in for the XInput gamepad library that the Platforms library moved into Platforms.XInputDotNetPure.
// A gamepad is a device: no pad is connected unless the Host or a test plugs one in with Connect(index, state);
// a connected pad is also listed by UnityEngine.Input.GetJoystickNames(). SetVibration is remembered per pad.
using UnityEngine;

namespace Platforms.XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }
    public enum ButtonState { Released, Pressed }

    public struct GamePadButtons
    {
        public ButtonState A, B, X, Y, Start, Back, Guide, LeftStick, RightStick, LeftShoulder, RightShoulder;
    }

    public struct GamePadDPad
    {
        public ButtonState Up, Down, Left, Right;
    }

    public struct GamePadThumbSticks
    {
        public struct StickValue { public float X, Y; }
        public StickValue Left, Right;
    }

    public struct GamePadTriggers
    {
        public float Left, Right;
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadDPad DPad;
        public GamePadThumbSticks ThumbSticks;
        public GamePadTriggers Triggers;
    }

    public static class GamePad
    {
        static readonly GamePadState[] pads = new GamePadState[4];
        static readonly Vector2[] vibration = new Vector2[4];

        public static GamePadState GetState(PlayerIndex playerIndex) => pads[(int)playerIndex];

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) =>
            vibration[(int)playerIndex] = new Vector2(leftMotor, rightMotor);

        /// <summary>Stand-in only: the motor strengths last set on that pad.</summary>
        public static Vector2 GetVibration(PlayerIndex playerIndex) => vibration[(int)playerIndex];

        /// <summary>Stand-in only: plugs a pad in (or updates its state).</summary>
        public static void Connect(PlayerIndex playerIndex, GamePadState state)
        {
            state.IsConnected = true;
            pads[(int)playerIndex] = state;
            var names = Input.Joysticks;
            while (names.Count <= (int)playerIndex) names.Add("");
            names[(int)playerIndex] = "Controller (XBOX 360 For Windows)";
        }

        /// <summary>Stand-in only: unplugs a pad.</summary>
        public static void Disconnect(PlayerIndex playerIndex)
        {
            pads[(int)playerIndex] = default;
            if (Input.Joysticks.Count > (int)playerIndex) Input.Joysticks[(int)playerIndex] = "";
        }
    }
}
