/*
 * The principal walks the halls and goes to whistles and other noises (the higher priority wins). When he sees a player
 * who is breaking a rule (PlayerScript's guilt) he runs after them, and on touch takes them to the office: the
 * player stands in the office, he names the rule, and the office door locks for a detention 5 seconds longer each
 * time (15 to 60). He catches nobody while flattened, on his break (the break event) or for 5 seconds after.
 */
using System;
using Multiplayer;
using UnityEngine;

public class PrincipalScript : NPC
{
    public Transform office;
    public AudioQueueScript audioQueue;
    public AudioClip[] aud_Rules = new AudioClip[5]; // in the order of rules
    public AudioClip aud_Detention;
    public float walkSpeed = 20f, runSpeed = 40f;
    static readonly string[] rules = { "running", "faculty", "escape", "lockers", "sneaking" };
    float coolDown, rest, heard;
    bool angry;
    int detentions;

    void Start()
    {
        Wander();
    }

    protected override void Update()
    {
        base.Update();
        coolDown -= Time.deltaTime;
        rest -= Time.deltaTime;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        PlayerScript ps = GameManager.player;
        Vector3 p = GameManager.playerTransform.position;
        if (rest <= 0f && ps.guilt > 0f && !IsFlatten && !GameManager.cheatingConsole.schoolEventSystem.principalBreak && IsInSameFloor() && !ps.isInvisible && ps.NoFacultyAlert <= 0f
            && Physics.Raycast(transform.position, p - transform.position, out RaycastHit hit, float.PositiveInfinity, 3, QueryTriggerInteraction.Ignore) && hit.transform.tag == "Player")
        {
            angry = true;
            Speed = runSpeed;
            ClearTargetsAndSetTarget(p);
        }
        else if (MyAgent.velocity.magnitude <= 1f && coolDown <= 0f && !wantsElevate && !usingElevate)
            Wander();
    }

    void Wander()
    {
        angry = false;
        Speed = walkSpeed;
        heard = 0f;
        coolDown = 1f;
        WanderAround(WanderType.Halls);
    }

    public void Hear(Vector3 soundLocation, float priority, bool sendEvent = true)
    {
        if (sendEvent && MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer)
            ClientSend.SendActionToOtherPlayer(FormattableString.Invariant($"WOHOO:{soundLocation.x},{soundLocation.y},{soundLocation.z}"));
        if (angry || priority < heard) return;
        heard = priority;
        ClearTargetsAndSetTarget(soundLocation);
        coolDown = 1f;
    }

    void OnTriggerStay(Collider other)
    {
        if (!angry || other.tag != "Player" || IsFlatten) return;
        PlayerScript ps = GameManager.player;
        ps.SetPosition(office.position);
        int rule = Array.IndexOf(rules, ps.guiltType);
        if (rule >= 0) audioQueue.Queue(aud_Rules[rule]);
        audioQueue.Queue(aud_Detention);
        ps.door.LockDoor(Mathf.Min(15f + 5f * detentions++, 60f));
        rest = 5f;
        Wander();
    }
}
