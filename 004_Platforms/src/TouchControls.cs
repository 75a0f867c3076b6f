/*
 * Reports whether touch is the active input and keeps the answer in a static flag between reads.
 * On mobile or Android, a connected gamepad turns touch off and touch is on otherwise; on other
 * platforms a touch switches to touch mode and a key press with no touches switches back.
 */
using Platforms.Console.Logger;
using System;
using UnityEngine;

namespace Platforms
{
    [ExecuteInEditMode]
    public class TouchControls : MonoBehaviour
    {
        void Start()
        {
            ConsoleLogger.LogWarning("TouchControls component is no longer necessary. Please remove the TouchControls component.");
        }

        [Obsolete("CheckTouch() is no longer being used. You can use TouchControls.Detected instead.", true)]
        public static void CheckTouch(){ }

        /// <summary>
        /// Detected both reads and updates this flag, so each read can change the result.
        /// </summary>
        static bool Using;

        public static bool Detected
        {
            get
            {
                if (Application.isMobilePlatform || CurrentDevice.currentPlatform == PFPlatform.Android)
                {
                    if (GamePadController.isAnyGamepadConnected)
                    {
                        Using = false;
                        return Using;
                    }
                    else
                        Using = true;
                }
                else
                {
                    // For example, a touch with no gamepad connected sets the flag, and it stays
                    // set until a key goes down while there are zero touches.
                    if (Input.touchCount > 0 && !Using && !GamePadController.isAnyGamepadConnected)
                        Using = true;
                    else if (Input.anyKeyDown && Input.touchCount <= 0 && Using)
                        Using = false;
                }

                return Using;
            }
        }
    }
}
