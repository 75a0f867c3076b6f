using Platforms.Internal;

using System.Collections.Generic;

using UnityEngine;

namespace Platforms {
    /// <summary>
    /// Experimental.
    /// </summary>
    public class MobileInput {
        private static int lastFrameUpdated = 0;

        private static List<string> ButtonsDown = new List<string>();
        private static List<string> ButtonsUp = new List<string>();

        // These are called from unity buttons.
        /// <summary>
        /// *Experimental* Sets an input axis value by name. 
        /// Which is used for mobile input only.
        /// </summary>
        public static void SetAxis(string name, float axis) {
            ValueStorer.Set(name + "_pA", axis);
        }

        /// <summary>
        /// *Experimental* Sets an input button axis value by name.,
        /// Which is used for mobile input only.
        /// </summary>
        public static void SetTriggerButton(string name, bool isPressed) {
            int pressed = ValueStorer.Get(name + "_pAPressed", false) ? 1 : 0;
            if (pressed == 0 && isPressed) {
                PressButtonDownMobile(name);
            }

            if (pressed == 1 && !isPressed) {
                PressButtonUpMobile(name);
            }

            ValueStorer.Set(name + "_pAPressed", isPressed);
        }

        // The real definitions.
        /// <summary>
        /// *Experimental* Gets an input button axis value by name.,
        /// Which is used for mobile input only.
        /// </summary>
        public static float GetMobileInputAxis(string name) {
            return ValueStorer.Get(name + "_pA", 0f);
        }

        /// <summary>
        /// *Experimental* Gets an input button's value this axis is currently on.
        /// </summary>
        public static bool GetMobileInputButton(string name) {
            return ValueStorer.Get(name + "_pAPressed", false);
        }

        /// <summary>
        /// *Experimental* Gets an input button's value this axis is currently on.
        /// Which is used for mobile input only.
        /// </summary>
        public static bool GetMobileInputButtonDown(string name) {
            return GetMobileButtonDown(name);
        }

        /// <summary>
        /// *Experimental* Gets an input button's value this axis is currently on.
        /// Which is used for mobile input only.
        /// </summary>
        public static bool GetMobileInputButtonUp(string name) {
            return GetMobileButtonUp(name);
        }

        internal static void PressButtonDownMobile(string buttonName) {
            if (Time.frameCount != lastFrameUpdated) {
                ButtonsDown.Clear();
                ButtonsUp.Clear();
            }

            lastFrameUpdated = Time.frameCount;

            ButtonsDown.Add(buttonName);
        }

        internal static void PressButtonUpMobile(string buttonName) {
            if (Time.frameCount != lastFrameUpdated) {
                ButtonsDown.Clear();
                ButtonsUp.Clear();
            }

            lastFrameUpdated = Time.frameCount;

            ButtonsUp.Add(buttonName);
        }

        internal static bool GetMobileButtonDown(string name) {
            if (ButtonsDown.Contains(name) == false) {
                return false;
            }

            if (Time.frameCount != lastFrameUpdated) {
                ButtonsDown.Clear();
                ButtonsUp.Clear();
                return false;
            }

            return true;
        }

        internal static bool GetMobileButtonUp(string name) {
            if (ButtonsUp.Contains(name) == false) {
                return false;
            }

            if (Time.frameCount != lastFrameUpdated) {
                ButtonsDown.Clear();
                ButtonsUp.Clear();
                return false;
            }

            return true;
        }
    }
}
