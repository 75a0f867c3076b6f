/*
 * 1st Prize roams the halls and turns in place toward the next path corner before he drives. When he sees the
 * player he says so and chases at run speed, and says it again when he loses them. Touching the player he hugs
 * them (PlayerScript pushes the player with GetVelocity) and drives on without braking.
 */
using UnityEngine;

public class FirstPrizeScript : NPC
{
    public float turnSpeed = 22.5f, walkSpeed = 10f, runSpeed = 25f;
    public AudioClip[] aud_Found = new AudioClip[2], aud_Lost = new AudioClip[2], aud_Hug = new AudioClip[2];
    AudioSource audioDevice;
    /// <summary>
    /// coolDown holds off wandering and the lost line. Each new wander sets it to 1 and each
    /// sighting to 0.5, so the player must stay unseen half a second before he gives up.
    /// </summary>
    float coolDown, autoBrakeCool, currentSpeed;
    bool playerSeen, hugAnnounced;

    void Start()
    {
        audioDevice = GetComponent<AudioSource>();
        currentSpeed = walkSpeed;
        Wander();
    }

    protected override void Update()
    {
        base.Update();
        coolDown -= Time.deltaTime;
        // Each physics step of touching the player sets autoBrakeCool to 1, so braking only comes
        // back a second after the last touch.
        if ((autoBrakeCool -= Time.deltaTime) <= 0f) MyAgent.autoBraking = true;
        Vector3 s = MyAgent.steeringTarget;
        // Signed yaw from his facing to the next path corner, from -180 to 180. For example,
        // facing 0 with the corner at 90 gives 90, so he turns right at turnSpeed while standing
        // still.
        float angleDiff = Mathf.DeltaAngle(transform.eulerAngles.y, Mathf.Atan2(s.x - transform.position.x, s.z - transform.position.z) * Mathf.Rad2Deg);
        if (Mathf.Abs(angleDiff) < 5f)
        {
            transform.LookAt(new Vector3(s.x, transform.position.y, s.z));
            Speed = currentSpeed;
        }
        else
        {
            transform.Rotate(0f, turnSpeed * Mathf.Sign(angleDiff) * Time.deltaTime, 0f);
            Speed = 0f;
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        Transform p = GameManager.playerTransform;
        // He only sees the player when the ray, ignoring triggers, hits the player first.
        if (IsInSameFloor() && !GameManager.player.isInvisible && Physics.Raycast(transform.position, p.position - transform.position, out RaycastHit hit, float.PositiveInfinity, 3, QueryTriggerInteraction.Ignore) && hit.transform.tag == "Player")
        {
            if (!playerSeen) Say(aud_Found);
            playerSeen = true;
            currentSpeed = runSpeed;
            SetTarget(p.position);
            coolDown = 0.5f;
            return;
        }
        currentSpeed = walkSpeed;
        if (playerSeen && coolDown <= 0f)
        {
            Say(aud_Lost);
            playerSeen = false;
            Wander();
        }
        else if (MyAgent.velocity.magnitude <= 1f && coolDown <= 0f && (transform.position - MyAgent.destination).magnitude < 5f && !wantsElevate && !usingElevate) Wander();
    }

    void Wander()
    {
        hugAnnounced = false;
        coolDown = 1f;
        WanderAround(WanderType.Halls);
    }

    void Say(AudioClip[] clips) { audioDevice.PlayOneShotWC(clips[Random.Range(0, clips.Length)]); }

    public Vector3 GetVelocity() { return MyAgent.velocity; }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !other.isTrigger && !hugAnnounced)
        {
            // Only Wander clears this flag, so the hug line plays once per wander or chase.
            hugAnnounced = true;
            Say(aud_Hug);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag != "Player" || other.isTrigger) return;
        // Turning off auto braking keeps his speed through the contact.
        MyAgent.autoBraking = false;
        autoBrakeCool = 1f;
    }
}
