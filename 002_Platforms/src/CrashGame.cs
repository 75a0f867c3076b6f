/*
 * Provides a static crashing flag and the static Crash method that CrashTrigger calls.
 */
using UnityEngine;

public class CrashGame : MonoBehaviour
{
    private static bool crashing = false;
    public static void Crash()
    {
    }
}
