/*
 * Playtime wanders the halls and runs to the player she sees once she is ready to play again (playCool over).
 * Touching her starts the jump rope (PlayerScript.ActivateJumpRope); while it lasts she stands still and swings the
 * rope once a second: a swing counts when the player is in the air (the camera's jumpHeight), a grounded one starts
 * the count again. Five jumps end the game; a player who leaves early makes her sad. Then she waits 15 seconds.
 */
using TMPro;
using UnityEngine;

public class PlaytimeScript : NPC
{
    public float playCool, walkSpeed = 15f, runSpeed = 25f;
    public TMP_Text jumpCount;
    public AudioClip aud_LetsPlay, aud_Oops, aud_Congrats, aud_Sad;
    AudioSource audioDevice;
    float coolDown, swing;
    int jumps;
    bool playing, playerSeen;

    void Start()
    {
        audioDevice = GetComponent<AudioSource>();
        Wander();
    }

    protected override void Update()
    {
        base.Update();
        coolDown -= Time.deltaTime;
        playCool -= Time.deltaTime;
        PlayerScript ps = GameManager.player;
        if (ps.jumpRope)
        {
            if (!playing)
            {
                playing = true;
                jumps = 0;
                swing = 1f;
            }
            if ((swing -= Time.deltaTime) <= 0f)
            {
                swing = 1f;
                if (GameManager.cameraScript.jumpHeight > 0f) jumps++;
                else
                {
                    jumps = 0;
                    audioDevice.PlayOneShotWC(aud_Oops);
                }
                if (jumps >= 5)
                {
                    audioDevice.PlayOneShotWC(aud_Congrats);
                    playCool = 15f;
                    ps.DeactivateJumpRope();
                }
            }
            jumpCount.text = jumps + "/5";
        }
        else if (playing)
        {
            playing = false;
            playCool = 15f;
            if (jumps < 5) audioDevice.PlayOneShotWC(aud_Sad);
            Wander();
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (playing)
        {
            Speed = 0f;
            return;
        }
        Transform p = GameManager.playerTransform;
        bool sees = playCool <= 0f && IsInSameFloor() && !GameManager.player.isInvisible && GameManager.player.NoFacultyAlert <= 0f
            && Physics.Raycast(transform.position, p.position - transform.position, out RaycastHit hit, float.PositiveInfinity, 3, QueryTriggerInteraction.Ignore) && hit.transform.tag == "Player";
        if (sees)
        {
            if (!playerSeen) audioDevice.PlayOneShotWC(aud_LetsPlay);
            Speed = runSpeed;
            SetTarget(p.position);
        }
        else if (MyAgent.velocity.magnitude <= 1f && coolDown <= 0f && !wantsElevate && !usingElevate) Wander();
        playerSeen = sees;
    }

    void Wander()
    {
        Speed = walkSpeed;
        coolDown = 1f;
        WanderAround(WanderType.Halls);
    }
}
