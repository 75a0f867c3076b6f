using System.Timers;
using UnityEngine;
using Platforms.HandheldDevice.Mobile;
using Platforms.XInputDotNetPure;
using System;
using System.Collections;
using Platforms.Console.Logger;
using Platforms.HandheldDevice.Controller;
using Platforms.Internal;

namespace Platforms.HandheldDevice
{
    public class Vibration
    {
        private static bool isTimerRunning;

        #region Public Vibrations
        /// <summary>
        /// Runs the platform default device vibration.
        /// </summary>
        public static void VibrateDevice()
        {
            if(CurrentDevice.currentPlatform == PFPlatform.Android || CurrentDevice.currentPlatform == PFPlatform.iPhone)
            {
                MobileVibration.Vibrate();
                return;
            }

            if(CurrentDevice.currentPlatform != PFPlatform.Windows)
            {
                ConsoleLogger.LogError("You cannot use this function when not on windows.");
                return;
            }

            ControllerVibration.Set(1, 1);
        }

        /// <summary>
        /// Runs the old unity vibration method.
        /// </summary>
        public static void OldVibration()
        {
            Handheld.Vibrate();
        }

        /// <summary>
        /// Runs the platform default device vibration on a millisecond timer.<para/>
        /// Important: This method is iOS/Android exclusive. Important note: The iOS SDK has no support to vibrate the "Use VibrateDevice()" function and is default Apple vibration.
        /// </summary>
        public static void VibrateDevice(long milliseconds)
        {
            if (CurrentDevice.currentPlatform == PFPlatform.Android || CurrentDevice.currentPlatform == PFPlatform.iPhone)
            {
                MobileVibration.Vibrate(milliseconds);
            }
        }
        #endregion

        #region Windows Controller Vibrations
        /// <summary>
        /// Sets the xinput controller vibration.<para/>
        /// Important: This function is only for device vibrations that uses the left and right motors of a windows device. Use VibrateDevice() for controllers vibrations that have a single vibration.
        /// </summary>
        public static void VibrateController(float leftMotor, float rightMotor)
        {
            if(CurrentDevice.currentPlatform == PFPlatform.Windows)
            {
                ControllerVibration.Set(leftMotor, rightMotor);
            }
        }

        /// <summary>
        /// Sets the xinput controller vibration for a specific time.<para/>
        /// Important: This function is only for device vibrations that uses the left and right motors of a windows device. Use VibrateDevice() for controllers vibrations that have a single vibration.
        /// </summary>
        public static void VibrateController(float leftMotor, float rightMotor, float duration)
        {
            ControllerVibration.Set(leftMotor, rightMotor);
            RunTimer(duration, ControllerVibration.Stop);
        }

        /// <summary>
        /// Sets the xinput controller vibration by a specific index.<para/>
        /// Important: This function is only for device vibrations that uses the left and right motors of a windows device. Use VibrateDevice() for controllers vibrations that have a single vibration.
        /// </summary>
        public static void VibrateController(float leftMotor, float rightMotor, int playerIndex)
        {
            if(CurrentDevice.currentPlatform == PFPlatform.Windows)
            {
                ControllerVibration.SetWithIndex(ConvertIntToPlayerIndex(playerIndex), leftMotor, rightMotor);
            }
        }

        /// <summary>
        /// Sets the xinput controller vibration by a specific index and for a specific time.<para/>
        /// Important: This function is only for device vibrations that uses the left and right motors of a windows device. Use VibrateDevice() for controllers vibrations that have a single vibration.
        /// </summary>
        public static void VibrateController(float leftMotor, float rightMotor, float duration, int playerIndex)
        {
            if (CurrentDevice.currentPlatform == PFPlatform.Windows)
            {
                PlayerIndex index = ConvertIntToPlayerIndex(playerIndex);

                ControllerVibration.SetWithIndex(index, leftMotor, rightMotor);
                RunTimer(duration, () =>
                {
                    ControllerVibration.SetWithIndex(index, 0, 0);
                });
            }
        }

        static void RunTimer(float seconds, Action afterAction)
        {
            new DelayedTask(seconds, afterAction);
        }

        static PlayerIndex ConvertIntToPlayerIndex(int index)
        {
            return (PlayerIndex)index - 1;
        }

        [System.Obsolete("This function was deprecated since a method was discovered. Use RunTimer instead.")]
        private IEnumerator vibrationDurationController(float duration)
        {
            while (duration > 0.0f)
            {
                duration -= Time.unscaledDeltaTime;
                yield return null;
            }
            ControllerVibration.Stop();
        }

        [System.Obsolete("This function was deprecated since a method was discovered. Use RunTimer instead.")]
        private IEnumerator vibrationDurationController(float duration, PlayerIndex index)
        {
            while (duration > 0.0f)
            {
                duration -= Time.unscaledDeltaTime;
                yield return null;
            }
            ControllerVibration.SetWithIndex(index, 0, 0);
        }
        #endregion

        /// <summary>
        /// Checks if the platform has a vibrator. Use VibrateDevice() if the platform has a vibration.<para/>
        /// Important: This function is only Android.
        /// </summary>
        public static bool HasVibrator()
        {
            return isAndroid();
        }

        private static bool isAndroid()
        {
            return CurrentDevice.currentPlatform == PFPlatform.Android;
        }

        /// <summary>
        /// Stops the controller vibration.
        /// </summary>
        public static void StopControllerVibration()
        {
            ControllerVibration.Stop();
        }
    }
}
