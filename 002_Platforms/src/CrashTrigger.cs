/*
 * Calls CrashGame.Crash when any collider enters this trigger; it does not check the tag or name.
 */
using UnityEngine;

public class CrashTrigger : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        CrashGame.Crash();
    }
}
