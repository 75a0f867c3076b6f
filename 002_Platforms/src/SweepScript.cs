/*
 * Gotta Sweep waits in his closet for 120 to 180 seconds, then sweeps: he wanders the halls for sweepTime seconds,
 * saying his line as he sets off and when he sweeps someone up, and goes back to the closet to wait again. The
 * player he touches is carried along with his velocity (GetVelocity, PlayerScript).
 */
using UnityEngine;

public class SweepScript : NPC
{
    public float sweepTime = 30f;
    public AudioClip aud_Intro, aud_Sweep;
    AudioSource audioDevice;
    Vector3 home;
    float wait, active, coolDown;

    void Start()
    {
        audioDevice = GetComponent<AudioSource>();
        home = transform.position;
        wait = Random.Range(120f, 180f);
    }

    protected override void Update()
    {
        base.Update();
        coolDown -= Time.deltaTime;
        if (active > 0f)
        {
            if ((active -= Time.deltaTime) <= 0f)
            {
                ClearTargetsAndSetTarget(home);
                wait = Random.Range(120f, 180f);
            }
        }
        else if ((wait -= Time.deltaTime) <= 0f)
        {
            active = sweepTime;
            audioDevice.PlayOneShotWC(aud_Intro);
            Wander();
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (active > 0f && MyAgent.velocity.magnitude <= 1f && coolDown <= 0f && !wantsElevate && !usingElevate) Wander();
    }

    void Wander()
    {
        coolDown = 1f;
        WanderAround(WanderType.Halls);
    }

    public Vector3 GetVelocity() { return MyAgent.velocity; }

    void OnTriggerEnter(Collider other)
    {
        if (active > 0f && (other.tag == "Player" || other.tag == "NPC") && !audioDevice.isPlaying) audioDevice.PlayOneShotWC(aud_Sweep);
    }
}
