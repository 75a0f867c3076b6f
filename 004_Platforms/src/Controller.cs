using Platforms.Internal;
using Platforms.XInputDotNetPure;

using System;

using UnityEngine;

namespace Platforms {
    /// <summary>
    /// Global Controller support.
    /// </summary>
    public class Controller {
        /// <summary>
        /// Global Controller support.
        /// </summary>
        private static bool useController = true; // This toggle is for more (Local) multiplayer options.

        /// <summary>
        /// Holds Controllers for Local Multiplayer
        /// </summary>
        private static GamePadController[] gamePadControllers;

        /// <summary> 
        /// Checks if it is using a xbox style controller. Works with xbox 360, xbox one, and Playstation.
        /// <para>(Linux and Microsoft support only currently).</para>
        /// <para>Now Depricated, use GamepadController.isAnyGamepadConnected instead.</para>
        /// </summary>
        [Obsolete("Use GamepadController.isAnyGamepadConnected. A new gamepad system.", false)]
        public static bool usingJoystick() {
            if (useController == false) {
                return false;
            }

            if (UnityEngine.Input.GetJoystickNames().Length > 0) {
                started = true;
            }

            if (started == false) {
                return false;
            }

            if (UnityEngine.Input.GetJoystickNames()[0].Length > 0) {
                usedController = true;
                return true;
            }

            return false;
        }

        public static bool usedController = false;
        public static bool started = false;

        public static void DisablePad() {
            useController = false;
            usedController = false;
            started = false;
        }

        public static void EnablePad() {
            useController = true;
        }

        public static bool isEnabled {
            get { return useController; }
        }

        public static GamePadController[] GamePads {
            get {
                if (CurrentDevice.currentPlatform != PFPlatform.Windows) {
                    return new GamePadController[4];
                }

                if (gamePadControllers == null || gamePadControllers.Length == 0) {
                    gamePadControllers = new GamePadController[]
                    {
                        new GamePadController(PlayerIndex.One),
                        new GamePadController(PlayerIndex.Two),
                        new GamePadController(PlayerIndex.Three),
                        new GamePadController(PlayerIndex.Four)
                    };
                }

                return gamePadControllers;
            }
        }
    }
}
