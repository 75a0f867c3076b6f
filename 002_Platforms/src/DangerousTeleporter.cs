/*
 * Teleports the player to random targets 12 to 15 times in a row, with gaps that grow longer, and
 * keeps noclip on for the whole run. Each step asks the location selector for a new target, then
 * moves the player above teleportTarget.
 */
using UnityEngine;
using System.Collections;
public class DangerousTeleporter : MonoBehaviour
{
    public AILocationSelectorScript teleporter;
    public GameControllerScript gc;
    public Transform teleportTarget;
    public Transform player;
    public AudioSource audioDevice;
    public AudioClip teleportSound;

    public ElevatorScript Elevator;
    public GameOptimizer Optimizer;

    public void UseTeleporter()
    {
        StartCoroutine(Teleporter());
    }

    private void Teleport()
    {
        teleporter.GetNewTarget();
        // The move is skipped when gc.HASManager is set, hiderOrSeeker is "Hider" and the target
        // is at height 20 or higher; the step still counts.
        if (!gc.HASManager || !(gc.HASManager.hiderOrSeeker == "Hider" && teleportTarget.position.y >= 20f))
        {
            if(Elevator != null && Elevator.unavailable && teleportTarget.position.y >= 20f)
            {
                // If the elevator is unavailable, targets at height 20 or higher are replaced by
                // rooms[1].
                teleportTarget.position = teleporter.rooms[1].position;
            }

            Vector3 position = new Vector3(teleportTarget.position.x, teleportTarget.position.y + 4f, teleportTarget.position.z);
            if(Optimizer != null && Optimizer.isActiveAndEnabled)
            {
                Optimizer.ForceUpdate(teleportTarget.position.y);
            }
            gc.player.transform.position = position;
            gc.player.SetPosition(position);
            audioDevice.PlayOneShot(teleportSound);
        }
    }

    private IEnumerator Teleporter()
    {

        // The integer Range excludes its upper bound, which gives 12 to 15 teleports.
        int teleports = UnityEngine.Random.Range(12, 16);
        int teleportCount = 0;
        float baseTime = 0.2f;
        float currentTime = baseTime;
        float increaseFactor = 1.1f;

        gc.SetNoclip(true);
        while (teleportCount < teleports)
        {
            currentTime -= Time.deltaTime;
            if(currentTime < 0)
            {
                Teleport();
                teleportCount ++;
                // Each gap is 10% longer than the last: 0.2, 0.22, 0.242 seconds. Scaled time
                // stops the countdown while the game is paused.
                baseTime *= increaseFactor;
                currentTime = baseTime;
            }
            yield return null;
        }
        gc.SetNoclip(false);
    }
}
