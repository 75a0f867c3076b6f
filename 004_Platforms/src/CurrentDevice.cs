using Platforms.Console.Logger;
using Platforms.HandheldDevice;
using Platforms.HandheldDevice.Controller;

using UnityEngine;

namespace Platforms {
    /// <summary>
    /// Finds the current device at runtime and has functions letting you vibrate devices.
    /// </summary>
    public class CurrentDevice : MonoBehaviour {
        /// <summary>
        /// The current platform this game is using.
        /// </summary>
        public static PFPlatform currentPlatform {
            get { return CheckDevice(); }
        }

        /// <summary>
        /// Checks all the platforms and returns that platform as an enum.
        /// </summary>
        public static PFPlatform CheckDevice(bool log = false) {
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
                if (log) ConsoleLogger.Log("Current Platform: Windows");
                return PFPlatform.Windows;
            }

            if (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxEditor) {
                if (log) ConsoleLogger.Log("Current Platform: Linux");
                return PFPlatform.Linux;
            }

            if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
                if (log) ConsoleLogger.Log("Current Platform: Mac OS X");
                return PFPlatform.MacOS;
            }

            if (Application.platform == RuntimePlatform.XboxOne) {
                if (log) ConsoleLogger.Log("Current Platform: Xbox One");
                return PFPlatform.XboxOne;
            }

            if (Application.platform == RuntimePlatform.Android) {
                if (log) ConsoleLogger.Log("Current Platform: Android");
                return PFPlatform.Android;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                if (log) ConsoleLogger.Log("Current Platform: iPhone");
                return PFPlatform.iPhone;
            }

            if (Application.platform == RuntimePlatform.WebGLPlayer) {
                if (log) ConsoleLogger.Log("Current Platform: WebGL");
                return PFPlatform.WebGL;
            }

            if (log) DetectDeviceFailed();

            return PFPlatform.Unknown;
        }

        /// <summary>
        /// Detection of Device Failed throws an error. Sometimes the unity editor does not have platform detection.
        /// </summary>
        private static void DetectDeviceFailed() {
            ConsoleLogger.RunException("Cannot detect platform or not yet supported.");
        }

        /// <summary>
        /// Vibrate Device and Controller.
        /// </summary>
        public static void Vibrate() {
            Vibration.VibrateDevice();
            Vibration.VibrateController(1f, 1f, 1f);
        }


        /// <summary>
        /// Vibrate Device and Controller with the specified strength and duration is seconds.
        /// </summary>
        public static void VibrateDeviceAndController(float duration, float leftMotor, float rightMotor) {
            Vibration.VibrateController(leftMotor, rightMotor, duration);
            duration *= 1000;
            Vibration.VibrateDevice((long) duration);
        }

        /// <summary>
        /// Vibrate Phone for the specified duration is seconds.
        /// </summary>
        public static void VibrateDevice(float duration) {
            duration *= 1000;
            Vibration.VibrateDevice((long) duration);
        }

        /// <summary>
        ///Vibrats an xbox style controller.
        /// </summary>
        public static void VibrateController(float leftMotor, float rightMotor) {
            Vibration.VibrateController(leftMotor, rightMotor);
        }

        /// <summary>
        ///Vibrats an xbox style controller.
        /// </summary>
        public static void VibrateController(float leftMotor, float rightMotor, float duration) {
            Vibration.VibrateController(leftMotor, rightMotor, duration);
        }

        /// <summary>
        ///Vibrats an xbox style controller from a specified gamepad index.
        /// </summary>
        public static void VibrateController(int playerIndex, float leftMotor, float rightMotor) {
            Vibration.VibrateController(leftMotor, rightMotor, playerIndex);
        }

        /// <summary>
        ///Vibrats an xbox style controller from a specified gamepad index.
        /// </summary>
        public static void VibrateController(int playerIndex, float leftMotor, float rightMotor, float duration) {
            Vibration.VibrateController(leftMotor, rightMotor, duration, playerIndex);
        }

        /// <summary>
        /// Stops Controller Vibration.
        /// </summary>
        public static void StopVibrateController() {
            Vibration.StopControllerVibration();
        }
    }
}
