/*
 * Runs one banana peel. After being thrown it slides along the player's facing for a short time,
 * then rests, and each physics step it passes itself to GameManager.player.IsNearbyABanana when
 * the player is close. Link and Unlink track agents slipping on it, and Trip gives it an agent's
 * velocity. While an agent is linked a slipping loop plays. When the last agent leaves or a timer
 * runs out, the loop stops, a slip sound plays and the peel is destroyed a second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BANANAPEELAAAA : MonoBehaviour
{
    public Rigidbody rb;
    public Collider Mine;
    private Collider Player;

    private GameControllerScript GameManager;

    public Vector3 Velocity { get; private set; }

    private List<Transform> LinkedAgents = new List<Transform>();

    public bool IsMoving;

    public AudioClip SlippingLoop;
    public AudioClip SLIP;
    public AudioClip Splat;
    public AudioSource audioDevice;

    public float Distance = 3f;

    private Transform MainLinked;

    public bool ReturnNone;
    public bool StartNoVelocity;

    /// <summary>
    /// Stays true until Trip runs. While it is true, Update zeroes Velocity once StartVelocityTimer
    /// runs out, so a thrown peel slides for only 0.8 seconds.
    /// </summary>
    private bool WaitForNPC;

    /// <summary>
    /// Counts the 0.3 second start window during which ReturnNone is set and GetVelocity, Trip and
    /// OnCollisionEnter ignore the peel.
    /// </summary>
    private float ReturningNoneTimer;

    private float SlippingTimer;

    private float SlipStopTimer;

    private float StartVelocityTimer;

    /// <summary>
    /// Stays infinite until the slip ends; it is then set to 1, so the peel is destroyed one second
    /// later.
    /// </summary>
    private float DestroyTimer; //i need timer for this yayy

    private void Awake()
    {
        GameManager = FindObjectOfType<GameControllerScript>();
        Player = GameManager.player.cc;
        Physics.IgnoreCollision(Mine, Player, true);
    }

    private void Start()
    {

        if (!StartNoVelocity)
            StartAnim(); //it prob wont matter but im adding it for extra support
        else
        {
            WaitForNPC = true;
            ReturnNone = true;
            ReturningNoneTimer = 0.3f;
            StartVelocityTimer = 0; //set to 0 just incase lol
            DestroyTimer = float.PositiveInfinity;
            Velocity = Vector3.zero;
        }
    }

    public void StartAnim()
    {
        WaitForNPC = true;
        ReturnNone = true;
        ReturningNoneTimer = 0.3f;
        StartVelocityTimer = 0.8f;
        DestroyTimer = float.PositiveInfinity;

        Vector3 pos = Player.transform.position;
        pos.y -= 4f;
        rb.position = pos;
        // The start speed is 25 times the camera's look-behind value, along the player's facing.
        Velocity = Player.transform.forward * GameManager.cameraScript.GetLookBehindValue() * 25f;

        audioDevice.PlayOneShot(SLIP);
    }

    void Update()
    {
        rb.velocity = Velocity; //for some reason this didnt want to move

        if (WaitForNPC)
        {
            if(StartVelocityTimer > 0)
            {
                StartVelocityTimer -= Time.deltaTime;
            }
            else
            {
                Velocity = Vector3.zero;
            }
        }

        if (MainLinked != null)
        {
            // The peel is destroyed once an agent has slipped for 30 seconds or the main agent is
            // more than 10 units away horizontally.
            if(SlippingTimer < 30 && Vector3.Distance(Y(MainLinked.position), Y(transform.position)) <= 10)
            {
                SlippingTimer += Time.deltaTime;
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else if(SlippingTimer > 0)
        {
            SlippingTimer = 0;
        }

        // Setting the timer to this frame's delta makes the countdown below reach zero in this
        // same frame, so the ending runs at once when no agent is linked.
        if(MainLinked == null && SlipStopTimer <= 0 && audioDevice.clip != null)
        {
            SlipStopTimer = Time.deltaTime;
        }

        if (ReturningNoneTimer > 0)
            ReturningNoneTimer -= Time.deltaTime;
        else if (ReturnNone)
            ReturnNone = false;

        // This countdown starts from the 30 second cap set in Link or from the 0.05 second grace
        // set in Unlink.
        if(SlipStopTimer > 0)
        {
            SlipStopTimer -= Time.deltaTime;

            if (SlipStopTimer <= 0)
            {
                audioDevice.clip = null;
                audioDevice.Stop();
                audioDevice.PlayOneShot(SLIP);

                //destroy this banana
                DestroyTimer = 1f;
            }
        }

        if(DestroyTimer > 0)
        {
            DestroyTimer -= Time.deltaTime;
        }
        else
            Destroy(gameObject, 0f);
    }

    void FixedUpdate()
    {
        // Distance is measured on the flat plane, so the 4 unit drop at spawn does not matter.
        if (!GameManager.noclipEnabled && Vector3.Distance(Y(transform.position), Y(Player.transform.position)) <= Distance) //is it close????
        {
            GameManager.player.IsNearbyABanana(this);
        }
    }

    /// <summary>
    /// get current velocity
    /// </summary>
    public Vector3 GetVelocity()
    {
        // Reports no velocity while the peel is stopped or still in the start window, so callers
        // never pick up motion too early.
        if (Velocity.magnitude <= 0 || ReturnNone)
            return Vector3.zero;

        return rb.velocity;
    }

    // version of vector3 with default y (dont mix it up w/ vector2)
    Vector3 Y(Vector3 pos, float y = 0f)
    {
        // Flattens a position to the given height, so distances compare only x and z.
        pos.y = y;
        return pos;
    }

    /// <summary>
    /// To bring back the velocity that was overriden by NPC's
    /// </summary>
    public void Trip(Vector3 CurrentVelocity)
    {
        //this banana is no longer usable!!!!!!!!!!!!!!!
        if (!WaitForNPC && Velocity.magnitude > 0 || ReturnNone)
            return;

        // The check above reads as (already tripped and still moving) or still in the start
        // window, so a second Trip while moving is ignored.
        if (CurrentVelocity.magnitude <= 0) //no velocity lmao
            return;

        WaitForNPC = false;
        DestroyTimer = float.PositiveInfinity;
        CurrentVelocity.y = 0;
        Velocity = CurrentVelocity;
        rb.velocity = Velocity;
    }

    public void Link(Transform agent)
    {
        if (!LinkedAgents.Contains(agent))
        {
            LinkedAgents.Add(agent);
            DestroyTimer = float.PositiveInfinity;

            if (MainLinked == null)
            {
                MainLinked = agent.transform;

                SlipStopTimer = 30f;

                if (audioDevice.clip == null)
                {
                    audioDevice.clip = SlippingLoop;
                    audioDevice.Play();
                }
            }
                
        }
    }
    public void Unlink(Transform agent)
    {
        if (LinkedAgents.Contains(agent))
        {
            LinkedAgents.Remove(agent);

            if (MainLinked == agent)
            {
                // The earliest remaining agent becomes the main one; with none left, a 0.05 second
                // grace runs before the slip ends.
                MainLinked = LinkedAgents.Count > 0 ? LinkedAgents[0] : null;

                if (MainLinked == null)
                {
                    SlipStopTimer = 0.05f;
                }
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (ReturnNone) //to stop any bugss!!
            return;

        if (other.gameObject.name.Contains("Handle"))
        {
            //floaty empty make sure it doesnt go bananana LOLLL!!!
            return;
        }

        if (other.gameObject.name == "WarningStripes")
        {
            //dont touch the warning stripes!!!
            return;
        }

        // The peel stops and splats only while moving, and in multiplayer only the main player
        // applies it.
        if (Velocity.magnitude <= 0) //no velocity metal... zero
            return;
        //^^for some reason it did trigger when it was at .zero

        if (MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer)
        {
            return;
        }

        Velocity = Vector3.zero;
        audioDevice.PlayOneShot(Splat);
    }
}
