/*
 * Exposes a static Vibrate call that always throws an exception instead of vibrating.
 */
using System;

namespace UnityEngine
{
    public class Handheld
    {
        public static void Vibrate()
        {
            throw new Exception("Error: called non-existent method System.Void UnityEngine.Handheld::Vibrate()");
        }
    }
}
