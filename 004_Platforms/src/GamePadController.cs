using Platforms.HandheldDevice.Controller;
using Platforms.XInputDotNetPure;

using UnityEngine;

namespace Platforms {
    public class GamePadController {
        private int playerIndex;

        public GamePadController(PlayerIndex playerIndex) {
            this.playerIndex = (int)playerIndex;
        }

        /// <summary>
        /// The current gamepad buttons this controller is in right now.
        /// </summary>
        /// <value>If not connected it's blank.</value>
        public GamePadButtons buttons {
            get {
                if (isConnected == false) {
                    return default(GamePadButtons);
                }

                return GetGamepadState(playerIndex).Buttons;
            }
        }

        /// <summary>
        /// The current gamepad Triggers this controller is in right now.
        /// </summary>
        public GamePadTriggers triggers {
            get {
                if (isConnected == false) {
                    return default(GamePadTriggers);
                }

                return GetGamepadState(playerIndex).Triggers;
            }
        }

        /// <summary>
        /// The current gamepad ThumbSticks this controller is in right now.
        /// </summary>
        public GamePadThumbSticks sticks {
            get {
                if (isConnected == false) {
                    return default(GamePadThumbSticks);
                }

                return GetGamepadState(playerIndex).ThumbSticks;
            }
        }

        /// <summary>
        /// The current gamepad DPad that this controller is in right now.
        /// </summary>
        public GamePadDPad DPad {
            get {
                if (isConnected == false) {
                    return default(GamePadDPad);
                }

                return GetGamepadState(playerIndex).DPad;
            }
        }

        /// <summary>
        /// Is the gamepad connected?
        /// </summary>
        public bool isConnected {
            get {
                string[] gamepadnames = UnityEngine.Input.GetJoystickNames();
                if (gamepadnames.Length < playerIndex + 1) {
                    return false;
                }

                if (gamepadnames[playerIndex].Length > 0) {
                    return true;
                }

                return false;
            }
        }

        public static bool isAnyGamepadConnected {
            get {
                if (CurrentDevice.currentPlatform != PFPlatform.Windows) {
                    return false;
                }

                string[] gamepadnames = UnityEngine.Input.GetJoystickNames();
                if (Controller.isEnabled && gamepadnames.Length > 0 && gamepadnames[0].Length > 0) {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// The current gamepad name.
        /// </summary>
        public string name {
            get {
                string[] gamepadnames = UnityEngine.Input.GetJoystickNames();
                if (gamepadnames.Length < playerIndex + 1) {
                    return string.Empty;
                }

                return gamepadnames[playerIndex];
            }
        }

        /// <summary>
        /// Vibrates the controller.
        /// </summary>
        public void Vibrate(float leftMotor, float rightMotor) {
            ControllerVibration.SetWithIndex((PlayerIndex)playerIndex, leftMotor, rightMotor);
        }

        /// <summary>
        /// Stop controller Vibration.
        /// </summary>
        public void StopVibrate() {
            ControllerVibration.SetWithIndex((PlayerIndex)playerIndex, 0f, 0f);
        }

        /// <summary>
        /// Gets gamepadstate from index.
        /// </summary>
        private GamePadState GetGamepadState(int index) {
            return GamePad.GetState((PlayerIndex)index);
        }
    }
}
