/*
 * Drives a hall-wandering NPC that stops, winds up and spits a gum object at the player when it
 * sees them, then shares that spawn in multiplayer. FixedUpdate wanders and checks line of sight,
 * and sight calls GoSpit, which freezes the agent and arms a 3.5 second countdown. Update counts
 * down and calls Spit, which instantiates the gum. Once that gum object is gone, Update starts a
 * 30 second cooldown and resumes wandering. On a non-main multiplayer client, only the walk
 * animation runs, driven by position changes.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.AI;

public class BeansScript : NPC
{
	[SerializeField] private AudioClip[] aud_aboutToSpit = new AudioClip[5];

	[SerializeField] private AudioClip[] aud_idle = new AudioClip[5];

	[SerializeField] private AudioClip[] aud_watchOut = new AudioClip[5];

	[SerializeField] private AudioClip[] aud_sorry = new AudioClip[5];

	[SerializeField] private AudioClip[] aud_sorryNPC = new AudioClip[5];

    private NavMeshAgent agent;

    public AILocationSelectorScript wanderer;

    public Transform wanderTarget;

    public Transform player;

    public PlayerScript ps;

    private bool spitting;

    private float coolDown;

    private AudioSource audioDevice;

    private float goSpitting;

    [SerializeField]
    private AudioQueueScript audioDevice2;

    [SerializeField]
    private AudioClip aud_spit;

    [SerializeField]
    private AudioClip aud_blowing;

    public GameObject gumSpit;

    private GameObject gum;

    public Animator anim;

    public Transform gumPosition;

    private bool gonnaSpit;

    private bool _IsLookingAtPlayer;

	private Vector3 MP_PreviousPosition = new Vector3();
	private Vector3 MP_Velocity = new Vector3();

    // Start is called before the first frame update
    void Start()
	{
		agent = GetComponent<NavMeshAgent>();
		audioDevice = GetComponent<AudioSource>();
		Wander();
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();

		//Multiplayer
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer)
		{
			return;
		}

		// Runs once the spawned gum no longer exists (Unity's == null is also true for destroyed
		// objects) and the wind-up has finished; coolDown blocks the sight check for 30 seconds.
		if (!gonnaSpit && gum == null & spitting)
		{
			coolDown = 30f;
			spitting = false;
			agent.isStopped = false;
			Speed = 35f;
			Wander();
		}
		if (coolDown > 0f)
		{
			coolDown -= Time.deltaTime;
		}
		// Spit fires on the first frame after the 3.5 seconds set in GoSpit run out, and clearing
		// gonnaSpit there stops it firing again.
		if (goSpitting > 0f)
		{
			goSpitting -= Time.deltaTime;
		}
		else if (gonnaSpit)
		{
			Spit();
		}
	}

	//Fixed Update
	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		//Multiplayer
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer)
		{
			// Non-main clients estimate speed from the position change per physics step times 35;
			// for example, a 0.01 step gives 0.35, which is over 0.2, so the walk animation plays.
			MP_Velocity = (MP_CurrentPos - MP_PreviousPosition) * 35f;

			if (MP_Velocity.magnitude < 0.2f)
			{
				anim.SetBool("walking", false);
			}
			else
			{
				anim.SetBool("walking", true);
			}

			MP_PreviousPosition = MP_CurrentPos;

			return;
		}

		if (!spitting)
		{
			// A nearly stopped agent is taken to have reached or lost its target, so a new wander
			// point is picked, unless it is waiting for or riding the elevator.
			if (agent.velocity.magnitude < 0.1f & !wantsElevate & !usingElevate)
			{
				Wander();
			}
			if (agent.velocity.magnitude < 0.2f & !wantsElevate & !usingElevate)
			{
				anim.SetBool("walking", false);
			}
			else
			{
				anim.SetBool("walking", true);
			}
		}

		Vector3 toPlayer = player.position - base.transform.position;

		RaycastHit hitInfo;
		// Every condition must hold for a spit, and the first false one skips the raycast; mask 3
		// selects layers 0 and 1, and the ray starts 2 units up so the first hit must be the
		// Player-tagged object.
		_IsLookingAtPlayer =
			IsInSameFloor() &&
			coolDown <= 0f &&
			!GameManager.player.isInvisible &&
			GameManager.player.NoFacultyAlert <= 0 &&
			Physics.Raycast(base.transform.position + Vector3.up * 2f, toPlayer, out hitInfo, float.PositiveInfinity, 3, QueryTriggerInteraction.Ignore) &&
			hitInfo.transform.tag == "Player";

		if (_IsLookingAtPlayer & !spitting)
		{
			GoSpit();
		}
	}

	private void LateUpdate()
	{
		// Runs after animation each frame so the NPC turns only about the vertical axis to face
		// the player while it sees them.
		if (_IsLookingAtPlayer)
			transform.LookAt(new Vector3(player.position.x, transform.position.y, player.position.z));
	}

	private void Wander()
	{
		WanderAround(NPC.WanderType.Halls);
		// About 19 in 199 calls play an idle line, and only when nothing else is playing.
		if (UnityEngine.Random.Range(0f, 199f) >= 180f && !audioDevice.isPlaying)
		{
			// Rounding a 0 to 4 float gives indices 0 to 4, so each clip array needs at least five
			// entries.
			int clipIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 4f));
			audioDevice.PlayOneShotWC(aud_idle[clipIndex]);
		}
	}

	private void GoSpit()
	{
		spitting = true;
		agent.isStopped = true;
		Speed = 0f;
		anim.SetBool("walking", false);
		// With five clips, Range(0, 4) rounds to 0 to 4, as in the other picks.
		int clipIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, aud_aboutToSpit.Length - 1));
		// Clears queued lines so the blowing sound follows the wind-up line straight away.
		audioDevice2.ClearQueue();
		audioDevice.Stop();
		audioDevice.PlayOneShotWC(aud_aboutToSpit[clipIndex]);
		audioDevice2.Queue(aud_blowing);
		anim.SetTrigger("gum");
		goSpitting = 3.5f;
		gonnaSpit = true;
	}

	private void Spit()
	{
		gum = Instantiate(gumSpit, gumPosition.position, base.transform.rotation);
		
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
        {
			//Tell the other player about the gum
			float[] gumPos = new float[3];
			float[] gumDir = new float[3];

			gumPos = SchoolSaves.Utils.ToFloat(gum.transform.position);
			gumDir = SchoolSaves.Utils.ToFloat(gum.transform.rotation.eulerAngles);

			// Invariant culture keeps '.' as the decimal point, because ',' separates components
			// and ':' separates fields in the "beans_spawngum:pos:euler" message.
			string stringBeansGumSpawn = gumPos[0].ToString(CultureInfo.InvariantCulture) + "," + gumPos[1].ToString(CultureInfo.InvariantCulture) + "," + gumPos[2].ToString(CultureInfo.InvariantCulture);
			string stringBeansGumDir = gumDir[0].ToString(CultureInfo.InvariantCulture) + "," + gumDir[1].ToString(CultureInfo.InvariantCulture) + "," + gumDir[2].ToString(CultureInfo.InvariantCulture);

			Multiplayer.ClientSend.SendActionToOtherPlayer("beans_spawngum:" + stringBeansGumSpawn + ":" + stringBeansGumDir);
		}

		audioDevice.PlayOneShotWC(aud_spit);
		int clipIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 4f));
		audioDevice2.Queue(aud_watchOut[clipIndex]);
		anim.SetTrigger("spit");
		gonnaSpit = false;
	}

	public void SetDestination(Vector3 position)
	{
		SetTarget(position);
	}

	public void Teleport(Vector3 position)
	{
		agent.Warp(position);
	}

	public void SorryForPlayer()
	{
		int clipIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 4f));
		audioDevice2.Queue(aud_sorry[clipIndex]);
	}

	public void SorryForNPC()
	{
		int clipIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 4f));
		audioDevice2.Queue(aud_sorryNPC[clipIndex]);
	}
}
