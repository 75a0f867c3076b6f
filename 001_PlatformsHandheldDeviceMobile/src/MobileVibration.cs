/*
 * Wraps the Android vibrator service, reached through Unity's Java bridge, behind two static
 * Vibrate calls. Each call runs SetupVibration lazily until setup succeeds, and the vibrator
 * object it fetches is cached in static fields shared by both overloads. On other platforms, setup
 * logs an error and the Vibrate calls do nothing.
 */
using Platforms.Console.Logger;

namespace Platforms.HandheldDevice.Mobile {
    public static class MobileVibration {
        static bool started;
        public static UnityEngine.AndroidJavaClass unityPlayer;
        public static UnityEngine.AndroidJavaObject currentActivity;
        public static UnityEngine.AndroidJavaObject vibrator;
        public static void Vibrate() {
            if (!started) SetupVibration();
            // Uses a fixed duration of 1000 milliseconds, passed as a long to the Java vibrate
            // method.
            if (CurrentDevice.currentPlatform == PFPlatform.Android)
                vibrator.Call("vibrate", 1000L);
        }
        public static void Vibrate(long milliseconds) {
            if (!started) SetupVibration();
            if (CurrentDevice.currentPlatform == PFPlatform.Android)
                vibrator.Call("vibrate", milliseconds);
        }
        public static void SetupVibration() {
            CurrentDevice.CheckDevice(false);
            if (CurrentDevice.currentPlatform == PFPlatform.Android) {
                // These steps depend on each other: the UnityPlayer class yields the current
                // activity, and that activity's getSystemService returns the vibrator.
                unityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
                currentActivity = unityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
                vibrator = currentActivity.Call<UnityEngine.AndroidJavaObject>("getSystemService", "vibrator");
                ConsoleLogger.Log("Android Vibrator Class started.");
                started = true;
            } else {
                // Left false so the next Vibrate call runs setup again, which logs this error each
                // time.
                started = false;
                ConsoleLogger.LogError("This setup is only for android");
            }
        }
    }
}
