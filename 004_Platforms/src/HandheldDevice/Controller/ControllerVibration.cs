using UnityEngine;
using Platforms.XInputDotNetPure;

namespace Platforms.HandheldDevice.Controller
{
    public class ControllerVibration : MonoBehaviour
    {
        /// <summary>
        /// Sets the Player 1 controller vibration.
        /// </summary>
        public static void Set(float leftMotor, float rightMotor)
        {
            GamePad.SetVibration(PlayerIndex.One, leftMotor, rightMotor);
        }

        /// <summary>
        /// Stops the Player 1 controller vibration.
        /// </summary>
        public static void Stop()
        {
            GamePad.SetVibration(PlayerIndex.One, 0, 0);
        }

        /// <summary>
        /// Sets the controller vibration based on the players index.
        /// </summary>
        public static void SetWithIndex(PlayerIndex index, float leftMotor, float rightMotor)
        {
            GamePad.SetVibration(index, leftMotor, rightMotor);
        }
    }
}
