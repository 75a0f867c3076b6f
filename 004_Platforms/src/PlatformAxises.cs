/*
 * Describes one named input axis and turns its bindings into a single float and into button-style
 * queries. The bindings are keyboard keys, mouse buttons, mouse movement and scroll wheel, and, on
 * Windows, the first XInput gamepad. GetValue polls these sources in a fixed priority and returns
 * the first non-zero reading; value and smoothedValue wrap it in raw and smoothed form. Each of
 * pressedDown, pressed and pressedUp first compares value against hasPressed to record a down or
 * up edge for the current frame, then checks keys and mouse directly, and falls back to the
 * recorded edge. Edges are only recorded when one of these properties is read, so reading them
 * every frame keeps them current.
 */
using Platforms.XInputDotNetPure;

using System.Collections.Generic;

using UnityEngine;

namespace Platforms {
    /// <summary>
    /// This is a single axis in the Platforms Axis system.
    /// </summary>
    [System.Serializable]
    public class PlatformAxises {
        /// <summary>
        /// The name of the axis. It is used to be found by the axis system.
        /// </summary>
        public string AxisName;

        /// <summary>
        /// This key is the positive axis key.
        /// </summary>
        public KeyCode positiveAxisKey;
        [HideInInspector] public KeyCode positiveDefaultKey;

        /// <summary>
        /// This key is the negative axis key.
        /// </summary>
        public KeyCode negativeAxisKey;
        [HideInInspector] public KeyCode negativeDefaultKey;

        /// <summary>
        /// This member holds information about the axis. This is the mouse's axis.
        /// </summary>
        public MouseMovement mouseMovement;

        /// <summary>
        /// This member holds information about the axis. This is the mouse's button. This is the main mouse button that can be used for the axis.
        /// </summary>
        public MouseButton mouseButton;
        [HideInInspector] public MouseButton defaultMouseButton;

        /// <summary>
        /// This member holds information about the axis. This is the mouse's button. This is the alternate mouse button that can be used for the axis.
        /// </summary>
        public MouseButton alternativeMouseButton;
        [HideInInspector] public MouseButton defaultAltMouseButton;

        /// <summary>
        /// This member holds information about the axis. This is the mouse's scroll wheel axis.
        /// </summary>
        public MouseScrollWheel mouseScrollWheel;
        [HideInInspector] public MouseScrollWheel defaultMouseScrollWheel;

        /// <summary>
        /// The Header groups the controller fields below in the inspector. GetValue and the press
        /// properties only consult these fields when CurrentDevice reports Windows and
        /// GamePadController.isAnyGamepadConnected is true.
        /// </summary>
        [Header("These options are only for windows.")]
        /// <summary>
        /// This member holds information about the axis. This is the controller's Trigger axis.
        /// Only works on windows.
        /// </summary>
        public ControllerTriggers controllerAxisTrigger;
        [HideInInspector] public ControllerTriggers defaultControllerTrigger;

        /// <summary>
        /// This member holds information about the axis. This is the controller's DPad axis.
        /// Only works on windows.
        /// </summary>
        public ControllerDPad controllerDPad;
        [HideInInspector] public ControllerDPad defaultControllerDPad;

        /// <summary>
        /// This member holds information about the axis. This is the controller's Stick axis.
        /// Only works on windows.
        /// </summary>
        public ControllerSticks controllerStick;
        [HideInInspector] public ControllerSticks defaultControllerStick;

        /// <summary>
        /// This member holds information about the axis but has no axis but is used for button clicks. This is the controller's buttons axis.
        /// Only works on windows.
        /// </summary>
        public ControllerButtons controllerButtons;
        [HideInInspector] public ControllerButtons defaultControllerButtons;

        /// <summary>
        /// This member holds information about the axis but has no axis but is used for button clicks. This is the controller's bumper axis.
        /// Only works on windows.
        /// </summary>
        public ControllerBumpers controllerBumpers;
        [HideInInspector] public ControllerBumpers defaultControllerBumpers;

        /// <summary>
        /// Whether the last check saw a non-zero value. Each press property compares it with a
        /// fresh reading to detect a transition from zero to non-zero (down) or back (up).
        /// </summary>
        private bool hasPressed = false;
        /// <summary>
        /// These per-instance lists only ever receive this axis's own AxisName, so each acts as a
        /// flag meaning an edge of that kind was seen during the frame stored in lastFrameUpdated.
        /// </summary>
        private List<string> ButtonsDown = new List<string>();
        private List<string> ButtonsUp = new List<string>();
        /// <summary>
        /// Frame number of the most recently recorded edge; it starts at 0.
        /// </summary>
        private int lastFrameUpdated;

        // Private Functions
        private void PressButtonDown() {
            // The first edge recorded in a new frame wipes both lists, so an edge is only reported
            // in the frame it happened. For example, a down recorded at frame 10 is discarded when
            // an up is recorded at frame 11.
            if (Time.frameCount != lastFrameUpdated) {
                ButtonsDown.Clear();
                ButtonsUp.Clear();
                lastFrameUpdated = Time.frameCount;
            }

            // The Contains check keeps at most one entry per list, even if several properties
            // record the same edge in one frame.
            if (!ButtonsDown.Contains(AxisName)) {
                ButtonsDown.Add(AxisName);
            }
        }

        private void PressButtonUp() {
            if (Time.frameCount != lastFrameUpdated) {
                ButtonsDown.Clear();
                ButtonsUp.Clear();
                lastFrameUpdated = Time.frameCount;
            }

            if (!ButtonsUp.Contains(AxisName)) {
                ButtonsUp.Add(AxisName);
            }
        }

        /// <summary>
        /// Gets if the button was pressed down.
        /// </summary>
        private bool GetButtonDown() {
            // True only while the entry exists and was recorded this frame. An entry left over
            // from an earlier frame is cleared here, so later calls also return false.
            if (ButtonsDown.Contains(AxisName)) {
                if (Time.frameCount == lastFrameUpdated) {
                    return true;
                }

                ButtonsDown.Clear();
                ButtonsUp.Clear();
            }

            return false;
        }

        /// <summary>
        /// Gets if the button was Released.
        /// </summary>
        private bool GetButtonUp() {
            // Mirrors GetButtonDown for the release list. A stale entry clears both lists,
            // including any pending down flag.
            if (ButtonsUp.Contains(AxisName)) {
                if (Time.frameCount == lastFrameUpdated) {
                    return true;
                }

                ButtonsDown.Clear();
                ButtonsUp.Clear();
            }

            return false;
        }

        /// <summary>
        /// Order: edge bookkeeping, then GetKeyDown on either key, then mouse button presses, then
        /// the gamepad trigger via PlatTools.GetTriggerDown, and finally the recorded down edge.
        /// The recorded edge covers sources with no direct check here, such as sticks, the DPad,
        /// face buttons, bumpers and mouse movement.
        /// </summary>
        public bool pressedDown {
            get {
                // Release is checked before press. Each condition evaluates value again, so every
                // source is polled on each check.
                if (hasPressed && value == 0f) {
                    hasPressed = false;
                    PressButtonUp();
                }

                if (!hasPressed && value != 0f) {
                    hasPressed = true;
                    PressButtonDown();
                }

                // Keyboard
                if (UnityEngine.Input.GetKeyDown(positiveAxisKey) || UnityEngine.Input.GetKeyDown(negativeAxisKey)) {
                    return true;
                }

                // Mouse buttons are ignored on mobile and console platforms and whenever touch
                // controls are detected.
                if (!Application.isMobilePlatform && !Application.isConsolePlatform && !TouchControls.Detected) {
                    // A MouseButton of 0 means no binding. Unity's mouse buttons are zero-based,
                    // so enum value 1 is passed as button 0.
                    if (mouseButton > 0) {
                        if (UnityEngine.Input.GetMouseButtonDown(((int)mouseButton) - 1)) {
                            return true;
                        }
                    }

                    if (alternativeMouseButton > 0) {
                        if (UnityEngine.Input.GetMouseButtonDown(((int)alternativeMouseButton) - 1)) {
                            return true;
                        }
                    }
                }

                // Controller
                if (CurrentDevice.currentPlatform == PFPlatform.Windows) {
                    // isAnyGamepadConnected repeats the Windows check and also requires
                    // Controller.isEnabled and a non-empty first joystick name.
                    if (GamePadController.isAnyGamepadConnected) {
                        if (PlatTools.GetTriggerDown(controllerAxisTrigger)) {
                            return true;
                        }
                    }
                }

                return GetButtonDown();
            }
        }

        /// <summary>
        /// Held state. Besides the explicit key, mouse and trigger checks, the final value != 0f
        /// makes any bound source with a non-zero reading count as pressed.
        /// </summary>
        public bool pressed {
            get {
                if (hasPressed && value == 0f) {
                    hasPressed = false;
                    PressButtonUp();
                }

                if (!hasPressed && value != 0f) {
                    hasPressed = true;
                    PressButtonDown();
                }

                if (UnityEngine.Input.GetKey(positiveAxisKey) || UnityEngine.Input.GetKey(negativeAxisKey)) {
                    return true;
                }

                if (!Application.isMobilePlatform && !Application.isConsolePlatform && !TouchControls.Detected) {
                    if (mouseButton > 0) {
                        if (UnityEngine.Input.GetMouseButton(((int)mouseButton) - 1)) {
                            return true;
                        }
                    }

                    if (alternativeMouseButton > 0) {
                        if (UnityEngine.Input.GetMouseButton(((int)alternativeMouseButton) - 1)) {
                            return true;
                        }
                    }
                }

                // Controller
                if (CurrentDevice.currentPlatform == PFPlatform.Windows) {
                    if (GamePadController.isAnyGamepadConnected) {
                        if (PlatTools.GetTrigger(controllerAxisTrigger)) {
                            return true;
                        }
                    }
                }

                return value != 0f;
            }
        }

        /// <summary>
        /// Unlike pressedDown, this property has no direct trigger check. Controller releases are
        /// only reported through the value edge that GetButtonUp reads.
        /// </summary>
        public bool pressedUp {
            get {
                if (hasPressed && value == 0f) {
                    hasPressed = false;
                    PressButtonUp();
                }

                if (!hasPressed && value != 0f) {
                    hasPressed = true;
                    PressButtonDown();
                }

                if (UnityEngine.Input.GetKeyUp(positiveAxisKey) || UnityEngine.Input.GetKeyUp(negativeAxisKey)) {
                    return true;
                }

                if (!Application.isMobilePlatform && !Application.isConsolePlatform && !TouchControls.Detected) {
                    if (mouseButton > 0) {
                        if (UnityEngine.Input.GetMouseButtonUp(((int)mouseButton) - 1)) {
                            return true;
                        }
                    }

                    if (alternativeMouseButton > 0) {
                        if (UnityEngine.Input.GetMouseButtonUp(((int)alternativeMouseButton) - 1)) {
                            return true;
                        }
                    }
                }

                return GetButtonUp();
            }
        }

        /// <summary>
        /// Priority: positive key gives 1, negative key gives -1 (positive wins if both are held),
        /// then mouse X or Y, then scroll wheel, then the gamepad. Smoothed only switches between
        /// GetAxis and GetAxisRaw for the mouse readings; keys and gamepad values are the same
        /// either way.
        /// </summary>
        private float GetValue(bool Smoothed) {
            if (UnityEngine.Input.GetKey(positiveAxisKey)) {
                return 1f;
            }

            if (UnityEngine.Input.GetKey(negativeAxisKey)) {
                return -1f;
            }

            if (!Application.isMobilePlatform && !Application.isConsolePlatform && !TouchControls.Detected) {
                // A mouseMovement of 0 means no binding. Only the X or Y branch can match, and a
                // zero reading falls through to the scroll wheel.
                if (mouseMovement > 0) {
                    if (mouseMovement == MouseMovement.X) {
                        // Unity throws if "Mouse X" is not defined in the Input Manager. The catch
                        // reports this through RunInputException and lets polling continue with
                        // the next source.
                        try {
                            float mX = Smoothed ? UnityEngine.Input.GetAxis("Mouse X") : UnityEngine.Input.GetAxisRaw("Mouse X");
                            if (mX != 0f) {
                                return mX;
                            }
                        }
                        catch (System.Exception) {
                            Console.Logger.ConsoleLogger.RunInputException("Using the mouse input is required to have \"Mouse X\" on the unity input manager. Please add it and set to mouse movement and set the axis to x.");
                        }
                    }

                    if (mouseMovement == MouseMovement.Y) {
                        try {
                            float mY = Smoothed ? UnityEngine.Input.GetAxis("Mouse Y") : UnityEngine.Input.GetAxisRaw("Mouse Y");
                            if (mY != 0f) {
                                return mY;
                            }
                        }
                        catch (System.Exception) {
                            Console.Logger.ConsoleLogger.RunInputException("Using the mouse input is required to have \"Mouse Y\" on the unity input manager. Please add it and set to mouse movement and set the axis to y.");
                        }
                    }
                }

                // The scroll wheel is checked separately from mouseMovement, so an axis can bind
                // both; a non-zero movement reading wins.
                if (mouseScrollWheel == MouseScrollWheel.Active) {
                    try {
                        float mW = Smoothed ? UnityEngine.Input.GetAxis("Mouse ScrollWheel") : UnityEngine.Input.GetAxisRaw("Mouse ScrollWheel");
                        if (mW != 0f) {
                            return mW;
                        }
                    }
                    catch (System.Exception) {
                        Console.Logger.ConsoleLogger.RunInputException("Using the mouse input is required to have \"Mouse ScrollWheel\" on the unity input manager. Please add it and set to mouse movement and set the axis to 3rd axis.");
                    }
                }
            }

            // The gamepad section always reads player index 0. Each later source is only consulted
            // while p is still 0, so the earliest non-zero source wins. For example, with X_Left
            // at 0.4 and button A held, the result is 0.4.
            if (CurrentDevice.currentPlatform == PFPlatform.Windows) {
                if (GamePadController.isAnyGamepadConnected) {
                    var p = 0f;

                    // Only one branch of this else-if chain can match. The p == 0 tests here
                    // always hold because p was just set to 0.
                    if (controllerStick == ControllerSticks.X_Left) {
                        p = GamePad.GetState((PlayerIndex)0).ThumbSticks.Left.X;
                    }
                    else if (controllerStick == ControllerSticks.X_Right && p == 0) {
                        p = GamePad.GetState((PlayerIndex)0).ThumbSticks.Right.X;
                    }
                    else if (controllerStick == ControllerSticks.Y_Left && p == 0) {
                        p = GamePad.GetState((PlayerIndex)0).ThumbSticks.Left.Y;
                    }
                    else if (controllerStick == ControllerSticks.Y_Right && p == 0) {
                        p = GamePad.GetState((PlayerIndex)0).ThumbSticks.Right.Y;
                    }

                    // The single & evaluates both operands, but the result is the same as with &&.
                    // A pressed button yields exactly 1, never a partial value.
                    if (controllerButtons > 0 & p == 0) {
                        p = GetButtonState((PlayerIndex)0, controllerButtons) ? 1 : 0;
                    }

                    if (controllerBumpers > 0 & p == 0) {
                        p = GetBumperState((PlayerIndex)0, controllerBumpers) ? 1 : 0;
                    }

                    if (controllerButtons > 0 & p == 0) {
                        p = GetButtonState((PlayerIndex)0, controllerButtons) ? 1 : 0;
                    }

                    // The single-direction DPad options only ever produce 1, never a negative
                    // value.
                    if (controllerDPad == ControllerDPad.Left && p == 0) {
                        if (GamePad.GetState((PlayerIndex)0).DPad.Left == ButtonState.Pressed) { p = 1; }
                    }

                    if (controllerDPad == ControllerDPad.Right && p == 0) {
                        if (GamePad.GetState((PlayerIndex)0).DPad.Right == ButtonState.Pressed) { p = 1; }
                    }

                    if (controllerDPad == ControllerDPad.Down && p == 0) {
                        if (GamePad.GetState((PlayerIndex)0).DPad.Down == ButtonState.Pressed) { p = 1; }
                    }

                    if (controllerDPad == ControllerDPad.Up && p == 0) {
                        if (GamePad.GetState((PlayerIndex)0).DPad.Up == ButtonState.Pressed) { p = 1; }
                    }


                    // AxisX maps left to -1 and right to 1; if both read as pressed, left wins.
                    // AxisY does the same with down as -1 and up as 1.
                    if (controllerDPad == ControllerDPad.AxisX && p == 0) {
                        if (GamePad.GetState((PlayerIndex)0).DPad.Left == ButtonState.Pressed) {
                            p = -1;
                        }
                        else if (GamePad.GetState((PlayerIndex)0).DPad.Right == ButtonState.Pressed) {
                            p = 1;
                        }
                    }
                    else if (controllerDPad == ControllerDPad.AxisY && p == 0) {
                        if (GamePad.GetState((PlayerIndex)0).DPad.Down == ButtonState.Pressed) {
                            p = -1;
                        }
                        else if (GamePad.GetState((PlayerIndex)0).DPad.Up == ButtonState.Pressed) {
                            p = 1;
                        }
                    }

                    // Triggers return their analog reading, so a half-pulled trigger gives a
                    // fractional value rather than 1.
                    if (controllerAxisTrigger == ControllerTriggers.Left && p == 0) {
                        p = GamePad.GetState((PlayerIndex)0).Triggers.Left;
                    }
                    else if (controllerAxisTrigger == ControllerTriggers.Right && p == 0) {
                        p = GamePad.GetState((PlayerIndex)0).Triggers.Right;
                    }

                    // Returns even when p is 0, so with a pad connected on Windows the fallback 0f
                    // below is never reached.
                    return p;
                }
            }

            return 0f;
        }

        /// <summary>
        /// Same source priority as value, but mouse axes use Unity's smoothing.
        /// </summary>
        public float smoothedValue {
            get { return GetValue(true); }
        }

        public float value {
            get { return GetValue(false); }
        }

        /// <summary>
        /// Each branch fetches a fresh GamePad state. Button enum values not listed here, including
        /// 0, give false.
        /// </summary>
        private bool GetButtonState(PlayerIndex playerIndex, ControllerButtons button) {
            if (GamePadController.isAnyGamepadConnected == false) return false;

            if (button == ControllerButtons.A) {
                return GamePad.GetState(playerIndex).Buttons.A == ButtonState.Pressed;
            }

            if (button == ControllerButtons.B) {
                return GamePad.GetState(playerIndex).Buttons.B == ButtonState.Pressed;
            }

            if (button == ControllerButtons.Start) {
                return GamePad.GetState(playerIndex).Buttons.Start == ButtonState.Pressed;
            }

            if (button == ControllerButtons.Guide) {
                return GamePad.GetState(playerIndex).Buttons.Guide == ButtonState.Pressed;
            }

            if (button == ControllerButtons.Back) {
                return GamePad.GetState(playerIndex).Buttons.Back == ButtonState.Pressed;
            }

            if (button == ControllerButtons.X) {
                return GamePad.GetState(playerIndex).Buttons.X == ButtonState.Pressed;
            }

            if (button == ControllerButtons.Y) {
                return GamePad.GetState(playerIndex).Buttons.Y == ButtonState.Pressed;
            }

            if (button == ControllerButtons.LeftStick) {
                return GamePad.GetState(playerIndex).Buttons.LeftStick == ButtonState.Pressed;
            }

            if (button == ControllerButtons.RightStick) {
                return GamePad.GetState(playerIndex).Buttons.RightStick == ButtonState.Pressed;
            }

            return false;
        }

        /// <summary>
        /// Bumpers map to XInput's LeftShoulder and RightShoulder buttons. Any other value,
        /// including 0, gives false.
        /// </summary>
        private bool GetBumperState(PlayerIndex playerIndex, ControllerBumpers bumper) {
            if (bumper == ControllerBumpers.Left) {
                return GamePad.GetState(playerIndex).Buttons.LeftShoulder == ButtonState.Pressed;
            }

            if (bumper == ControllerBumpers.Right) {
                return GamePad.GetState(playerIndex).Buttons.RightShoulder == ButtonState.Pressed;
            }

            return false;
        }
    }
}
