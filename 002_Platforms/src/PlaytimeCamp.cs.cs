/*
 * Drives a camping companion that wanders on the NavMesh and, once playCool runs out, walks to a
 * random wood pickup. Any pickup within 4.5 units is then hidden and counted. While it holds
 * sticks, the player can click it from within 20 units to pass them to CampingScript. FixedUpdate
 * calls Wander again whenever the agent has nearly stopped and coolDown is over. Jump rope freezes
 * it instead.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlaytimeCamp : NPC
{
	public AudioClip[] aud_Random = new AudioClip[2];

	public bool db;
	public bool playerSeen;
	public bool disappointed;
	public int audVal;

	public Animator animator;

	public Transform player;
	public PlayerScript ps;

	public float coolDown;
	public float playCool;
	
	public bool playerSpotted = false;
	public bool jumpRopeStarted = false;

	NavMeshAgent agent;

	public AudioClip aud_Sad;
	public AudioSource audioDevice;

	bool stop1;
	int sticks;

	void Start()
	{
		agent = GetComponent<NavMeshAgent>();
		audioDevice = GetComponent<AudioSource>();
		playCool = 2f;
		Wander();
		player = FindObjectOfType<PlayerScript>().transform;
	}

	protected override void Update()
	{
        base.Update();

		// The stick sprite shows only while at least one stick is held.
		stickSprite.SetActive(sticks > 0);

		if (coolDown > 0f)
		{
			coolDown -= 1f * Time.deltaTime;
		}

		// playCool is frozen while collecting, so a collection trip lasts until a stick is
		// actually reached.
		if (playCool >= 0 && !collectingSticks)
		{
			playCool -= Time.deltaTime;
		}

		var r = Camera.main.ScreenPointToRay(ReticleScript.Position());
		// All three tests must pass: sticks held, within 20 units, and the first thing the reticle
		// ray hits is this object.
		bool canClick = sticks > 0 && Vector3.Distance(player.position, transform.position) < 20 && Physics.Raycast(r, out RaycastHit hit) && hit.transform == transform;

		if (InteractScript.Intracting && Time.timeScale != 0 && canClick)
		{
			audioDevice.PlayOneShotWC(aud_Random[1]);
			FindObjectOfType<CampingScript>().AddSticks(sticks);
			sticks = 0;
		}

		if (canClick)
		{
			// The click prompt is created once and destroyed as soon as canClick turns false.
			if (click == null)
				click = Instantiate(clickPrefab);
		}
		else if (click != null)
			Destroy(click);

		// pick up sticks that are close enough
		foreach (var stick in FindObjectsOfType<WoodPickupScript>())
		{
			// The first nearby stick clears collectingSticks, so at most one stick is taken per
			// frame and playCool restarts at 2 seconds.
			if (collectingSticks && Vector3.Distance(transform.position, stick.transform.position) < 4.5f)
			{
				playCool = 2;
				collectingSticks = false;
				stick.gameObject.SetActive(false);
				sticks++;
			}
		}
	}

	protected override void FixedUpdate()
	{
        base.FixedUpdate();

        if (ps.jumpRope)
        {
            // Steps back 10 units only on the first jump-rope tick. stop1 then silences the voice
            // line and skips coolDown on the next Wander.
            if (!jumpRopeStarted)
				agent.Warp(transform.position - (transform.forward * 10));
            
            jumpRopeStarted = true;

			Speed = 0f;
			playCool = 15f;
			stop1 = true;
            return;
        }
        
        jumpRopeStarted = false;

		if (agent.velocity.magnitude <= 1f && coolDown <= 0f && !wantsElevate && !usingElevate)
			Wander();
	}

	void Wander()
	{
		if (FindObjectOfType<CloudyCopterCampingScript>().blowing)
			return;

		// While collecting, every Wander picks a new random pickup. With no pickups at all,
		// collecting is dropped for 30 seconds.
		if (playCool <= 0 || collectingSticks)
		{
			// go grab the sticks

			collectingSticks = true;
			
			var ps = FindObjectsOfType<WoodPickupScript>();
			if (ps.Length == 0)
			{
				playCool = 30;
				collectingSticks = false;
				return;
			}
			else
				SetTarget(ps[Random.Range(0, ps.Length)].transform.position);
		}
		else
			SetTarget(transform.position - (transform.forward * Random.Range(-90f, 90f)));

		Speed = 15f;

		if (!stop1)
		{
			// audVal is 0 or 1. A line plays only about a quarter of the time, and only when
			// nothing is playing.
			audVal = Mathf.RoundToInt(Random.Range(0f, 1f));
			if (!audioDevice.isPlaying && Random.Range(0f, 1f) > 0.74f)
				audioDevice.PlayOneShotWC(aud_Random[audVal]);
			coolDown = 1f;
		}
		stop1 = false;
	}
	
	bool collectingSticks = false;
	
    public GameObject stickSprite;

	GameObject click;
	public GameObject clickPrefab;
}
