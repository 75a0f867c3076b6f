/*
 * Acts while Mrs Pomp is angry and not screaming, watching the door component on this object. If
 * the door opens while the player is outside, she screams and the player takes damage. If the
 * player stays in the classroom for 60 seconds, the player is moved to a fixed spot, takes heavier
 * damage scaled by height, and the door is locked. When the player is in the classroom and the
 * door is shut, she is stopped and moved to a fixed point once per door opening.
 */
using UnityEngine;
public class ClassroomScript : MonoBehaviour
{
    DoorScript door;
    public Pomp mrsPomp;
    bool closed, onAngry;
    /// <summary>
    /// Counts seconds while Mrs Pomp is angry and not screaming, and is reset whenever this script
    /// makes her scream.
    /// </summary>
    public float angryTimer;
    void Start()
    {
        door = GetComponent<DoorScript>();
        mrsPomp = GameObject.Find("Mrs Pomp").GetComponent<Pomp>();
    }
    void Update()
    {
        if (!mrsPomp.angry || mrsPomp.screaming)
            return;
        angryTimer += Time.deltaTime;
        if (mrsPomp.playerInClassroom & angryTimer >= 60f)
        {
            mrsPomp.playerInClassroom = false;
            onAngry = false;
            angryTimer = 0f;
            // Damage multiplier by player height: 1.75 at y 40 or above, 1.10 at y 20 or above,
            // otherwise 1. For example, a roll of 80 at y 44 deals 140 damage.
            var a = 1f;
            if (mrsPomp.player.position.y >= 40f)
            {
                a = 1.75f;
            }
            else
            if (mrsPomp.player.position.y >= 20f)
            {
                a = 1.10f;
            }
            mrsPomp.player.GetComponent<PlayerScript>().SetPosition(new Vector3(-132.9f, 4f, 274.4f));
            mrsPomp.player.GetComponent<PlayerScript>().TakeDamage(Random.Range(50f, 100f) * a);
            // If the player's health drops to zero, the game-over camera is aimed at Mrs Pomp.
            if (mrsPomp.player.GetComponent<PlayerScript>().health <= 0f)
            {
                mrsPomp.player.GetComponent<PlayerScript>().cameraScript.gameOverCharacterTarget = mrsPomp.transform;
            }
            mrsPomp.Teleport(new Vector3(-132.9f, 1.64f, 274.4f));
            mrsPomp.stop = false;
            mrsPomp.screaming = true;
            mrsPomp.Scream();
            door.LockDoor(19.273f);
        }
        // closed is set true at the start of each anger cycle, so the closed-door branch below
        // cannot run until an open door resets it.
        if (!onAngry)
        {
            onAngry = true;
            closed = true;
        }

        if (door.bDoorOpen & !mrsPomp.screaming)
        {
            mrsPomp.stop = false;
            closed = false;
            if (!mrsPomp.playerInClassroom & !mrsPomp.screaming)
            {
                mrsPomp.screaming = true;
                onAngry = false;
                angryTimer = 0f;
                mrsPomp.player.GetComponent<PlayerScript>().TakeDamage(Random.Range(20f, 50f));
                if (mrsPomp.player.GetComponent<PlayerScript>().health <= 0f)
                {
                    mrsPomp.player.GetComponent<PlayerScript>().cameraScript.gameOverCharacterTarget = mrsPomp.transform;
                }
                mrsPomp.Scream();
            }
        }
        else
        if (mrsPomp.playerInClassroom & !closed)
        {
            // closed stays true until the door is seen open again, which limits this branch to
            // once per opening.
            closed = true;
            mrsPomp.playerInClassroom = false;
            // The player is moved to the fixed spot only if PlayerScript does not already flag
            // them as in the classroom.
            if (!mrsPomp.ps.onClassroom)
            {
                mrsPomp.player.position = new Vector3(-132.9f, 4f, 274.4f);
            }
            mrsPomp.stop = true;
            mrsPomp.Teleport(new Vector3(-106f, 1.64f, 274.4f));
        }
    }
}
