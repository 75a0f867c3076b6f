/*
 * Drives a hall-roaming robot on a NavMeshAgent. It wanders hall targets and turns in place toward
 * the next path corner before it moves. It chases at run speed when it can see the player. Sight
 * and target choice run in FixedUpdate. Update handles cooldowns, steering, the spin and stun
 * timers, and the lockdown system shutdown, which stops and silences it. Voice lines go through
 * AudioQueueScript and are dropped while it is shut down.
 */
using UnityEngine;
using UnityEngine.AI;

public class FifthPrizeScript : NPC {
	public AudioClip[]	aud_Found = new AudioClip[2],
						aud_Lost = new AudioClip[2],
						aud_Hug = new AudioClip[2],
						aud_Random = new AudioClip[2];

	public float		debug,
						turnSpeed,
						str,
						angleDiff,
						normSpeed,
						runSpeed,
						currentSpeed,
						acceleration,
						speed,
						autoBrakeCool,
						crazyTime;
	public bool WanderAnotherTarget = false;

	public Quaternion	targetRotation;

	public float		coolDown;

	public bool			playerSeen,
						hugAnnounced;

	public AILocationSelectorScript wanderer;
	public Transform	player,
						wanderTarget;
	public AudioSource	audioDevice,
						motorAudio;
	NavMeshAgent		agent;
	public RandomEvent	eventScript;

	AudioQueueScript audMan;

	bool stabbed;
	public float stabTime;

	public Transform playerTransformPosition;

	bool HasShutdown;

	void Start() {
		agent = GetComponent<NavMeshAgent>();
		audMan = GetComponent<AudioQueueScript>();

		// Because coolDown is still 1 when Wander first runs, the random voice line, which needs
		// coolDown at or below zero, never plays on the first wander.
		coolDown = 1f;
		Wander();
	}

	protected override void Update()
    {
		base.Update();

		// Setting WanderAnotherTarget from outside forces one new wander target on the next frame.
		if (WanderAnotherTarget)
        {
			WanderAnotherTarget = false;
			Wander();
        }

		if (coolDown > 0f)
			coolDown -= 1f * Time.deltaTime;

		// Auto-braking stays off for one second after the player leaves the trigger, so the agent
		// does not slow near its destination during that time.
		if (autoBrakeCool > 0f)
			autoBrakeCool -= 1f * Time.deltaTime;
		else
			agent.autoBraking = true;

		// This is the signed angle in degrees from the current heading to the next path corner;
		// with a heading of 0 and the corner directly along +x, it is 90.
		angleDiff = Mathf.DeltaAngle(transform.eulerAngles.y, Mathf.Atan2(agent.steeringTarget.x - transform.position.x, agent.steeringTarget.z - transform.position.z) * Mathf.Rad2Deg);
		if (!HasShutdown)
        {
			if (crazyTime <= 0f && stabTime <= 0f)
			{
				stabbed = false;
				// Only within 5 degrees does it snap to face the corner and drive; otherwise it
				// turns at turnSpeed with zero speed, so it turns before it moves.
				if (Mathf.Abs(angleDiff) < 5f)
				{
					transform.LookAt(new Vector3(agent.steeringTarget.x, transform.position.y, agent.steeringTarget.z));
					Speed = currentSpeed;
				}
				else
				{
					transform.Rotate(new Vector3(0f, turnSpeed * Mathf.Sign(angleDiff) * Time.deltaTime, 0f));
					Speed = 0f;
				}
			}
			else if (crazyTime > 0f)
			{
				Speed = 0f;
				transform.Rotate(new Vector3(0f, 180 * Time.deltaTime, 0f));
				crazyTime -= Time.deltaTime;
			}
			else if (stabTime > 0f)
			{
				Speed = 0;

				stabTime -= Time.deltaTime;
			}
		}

		// Motor pitch is 1 at rest, rises with agent speed, and is scaled by timeScale, so it
		// drops to 0 when the game is paused.
		motorAudio.pitch = (agent.velocity.magnitude + 1f) * Time.timeScale;

		// Entering shutdown mutes the motor, clears the queued lines and stops the robot once;
		// leaving shutdown only unmutes the motor.
		if (!HasShutdown && GameManager.cheatingConsole.schoolEventSystem.lockDownDoorMain.systemShutdown)
        {
			HasShutdown = true;
			motorAudio.mute = true;
			audMan.ClearQueue();
			audioDevice.Stop();
			Speed = 0f;
		} else if (HasShutdown && !GameManager.cheatingConsole.schoolEventSystem.lockDownDoorMain.systemShutdown)
        {
			HasShutdown = false;
			motorAudio.mute = false;
		}
	}

	protected override void OnPartyHaveToAttend()
	{
		AttendParty();
	}

	protected override void FixedUpdate()
    {
		base.FixedUpdate();

		// During a party it forgets the player and only sets its speed: normal speed while
		// eventEndTimer is above 20 and OnPartyHavingFun is false, run speed otherwise.
		if (eventScript.party)
		{
			playerSeen = false;
			if (eventScript.eventEndTimer > 20f && !OnPartyHavingFun)
			{
				if (!HasShutdown)
					currentSpeed = normSpeed;
			}
			else if (!HasShutdown) 
				currentSpeed = runSpeed;
			return;
		}

		Vector3 distance = player.position - transform.position;
		RaycastHit hit;
		// The player is seen only within 80 units, on the same floor, when not invisible, and when
		// the ray hits the Player tag first; mask 3 tests layers 0 and 1.
		if (distance.magnitude <= 80f && IsInSameFloor() && !GameManager.player.isInvisible && Physics.Raycast(transform.position, distance, out hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore) && hit.transform.tag == "Player")
		{
			if (!playerSeen && !stabbed)
			{
				// Rounding a float between 0 and 1 picks index 0 or 1 for the two clips.
				int rSound = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f));
				QueueAudio(aud_Found[rSound]);
			}
			playerSeen = true;
			TargetPlayer();
			if (!HasShutdown) currentSpeed = runSpeed;
        }
		else
        {
			if (!HasShutdown)
				currentSpeed = normSpeed;

			// The chase ends only after the half-second coolDown set by TargetPlayer runs out, so
			// brief breaks in sight do not end it.
			if (playerSeen && coolDown <= 0f)
			{
				if (!stabbed)
				{
					int rSound = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f));
					QueueAudio(aud_Lost[rSound]);
				}
				playerSeen = false;
				Wander();
			}
			else if (agent.velocity.magnitude <= 1f & coolDown <= 0f & (transform.position - agent.destination).magnitude < 5f & !wantsElevate & !usingElevate)
			{
				Wander();
			}
		}
    }

	void Wander()
	{
		WanderAround(WanderType.Halls);

		hugAnnounced = false;
		// Rounding a value between 0 and 9 gives 0 only below 0.5, so the idle line plays on about
		// one wander in eighteen.
		if (Mathf.RoundToInt(UnityEngine.Random.Range(0f, 9f)) == 0 & coolDown <= 0f & !stabbed)
		{
			int rSound = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f));
			QueueAudio(aud_Random[rSound]);
		}
		coolDown = 1f;
	}

	void TargetPlayer()
	{
		SetTarget(player.position);
		coolDown = 0.5f;
	}

	void OnTriggerEnter(Collider other)
	{
		// Touching the player's solid collider announces the hug once per wander, because Wander
		// resets the flag, and it turns auto-braking off.
		if (other.tag == "Player" & !other.isTrigger)
		{
			if (!hugAnnounced & !stabbed)
			{
				int rSound = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f));
				QueueAudio(aud_Hug[rSound]);
				hugAnnounced = true;
			}
			agent.autoBraking = false;
		}

		// While chasing at 15 or more units per second, the robot breaks any window it passes
		// through.
		if (other.name == "Window Collider" && playerSeen)
		{
			if (agent.velocity.magnitude >= 15f && other.GetComponent<WindowScript>())
			{
				other.GetComponent<WindowScript>().Break();
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player" & !other.isTrigger)
		{
			autoBrakeCool = 1f;
		}
	}

	public void GoCrazy()
    {
		crazyTime = 30f;
	}

	private void QueueAudio(AudioClip clip)
	{
		if (!HasShutdown)
			audMan.Queue(clip);
	}

	public void Stabbed()
    {
		stabTime = 30f;
		stabbed = true;
		QueueAudio(aud_Lost[0]);
	}
}
