/*
 * Tracks whether the player is inside the clinic and escalates each time Doctor Reflex is present
 * with the hammer. The first time activates the faculty trigger, the second and later times play
 * his whistle and alert an active principal, and the third and later times lock the door for
 * longer each time. Neither hammer trigger acts while multiplayer is active.
 */
using UnityEngine;

public class ClinicRoom : MonoBehaviour
{
    public bool IsPlayerInside;
    public DrReflex DoctorReflex;
    public PlayerScript player;
    /// <summary>
    /// Shared by both triggers: OnTriggerStay caps it at 5, and OnTriggerEnter only raises it while
    /// it is below 3.
    /// </summary>
    int Times;
    public DoorScript Door;
    public FacultyTriggerScript FacultyTrigger;
    private void OnTriggerStay(Collider other)
    {
        if (other.name == "Player" && !other.isTrigger)
        {
            IsPlayerInside = true;
        }
        if (other.name == "Doctor Reflex" && DoctorReflex.HasHammer && !MultiplayerManager.isActive)
        {
            if (IsPlayerInside && !player.IsFlat)
            {
                // While NoFacultyAlert is positive, the whole escalation is skipped for this
                // physics step.
                if (player.NoFacultyAlert > 0f)
                    return;
                DoctorReflex.GetInstantAngry();
                if (Times < 5)
                {
                    Times++;
                }
                if (Times == 1)
                {
                    FacultyTrigger.gameObject.SetActive(true);
                }
                if (Times >= 2)
                {
                    DoctorReflex.GetComponent<AudioSource>().PlayOneShot(player.gc.aud_Whistle);
                    if(player.gc.principalNPC.isActiveAndEnabled)
                    player.gc.principalNPC.Hear(player.transform.position, 12, true);
                }
                if (Times >= 3)
                {
                    // The lock value grows by 300 for each step past 2, so Times 3 locks for 300
                    // and Times 5 for 900.
                    Door.LockDoor(300f * (Times - 2));
                }
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Doctor Reflex" && !MultiplayerManager.isActive && DoctorReflex.HasHammer && !DoctorReflex.Angry && !IsPlayerInside && !DoctorReflex.HasSlowRotation)
        {
            if (Times < 3)
            {
                Times++;
            }
            if (Times == 1)
            {
                FacultyTrigger.gameObject.SetActive(true);
            }
            if (Times >= 2)
            {
                // Here the lock value is 300 × Times, so Times 2 locks for 600.
                Door.LockDoor(300f * Times);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            IsPlayerInside = false;
        }
    }
}
