/*
 * Drives an NPC that wanders the halls, turns slowly toward where it is heading, chases a player
 * it spots, runs a timed reflex test with a randomly chosen correct answer, and, if the player
 * walks off, fetches a hammer and flattens whatever it touches. Update handles turning, the test
 * timers and the looping chase sound. FixedUpdate, or one of its multiplayer variants, handles
 * sight checks, chasing and the angry hammer state, and the trigger callbacks do the flattening.
 * The transition methods always rewrite the state flags and the shared coolDown timer together. In
 * multiplayer the main player runs the logic, and MP_CharacterState replays each transition on the
 * other clients from a numbered state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SchoolSaves;
using Multiplayer;
using Photon.Pun;
using ExitGames.Client.Photon;
using Photon.Realtime;

public class DrReflex : NPC
{
    /// <summary>
    /// Exposed for the editor; none of the methods shown here use it.
    /// </summary>
    public Animator[] AngleAnimators;

	[Header("Audio (Voicelines)")]
    public AudioClip[] IdleSounds;
	public AudioClip[] PlayerFailsTest;
	public AudioClip SeenPlayer_Start;
	public AudioClip SeenPlayer_Loop;
	public AudioClip SeenPlayer_End;
	public AudioClip PlayerStartTest;
	public AudioClip PlayerTooSlow1;
	public AudioClip PlayerTooSlow2;
	public AudioClip PlayerWrong1;
	public AudioClip PlayerWrong2;
	public AudioClip PlayerRetryPrompt;
	public AudioClip PlayerQuicklyRight;
	public AudioClip[] PlayerRight;
	public AudioClip[] PlayerRight2;
	public AudioClip PlayerLeaves;
	public AudioClip[] AngryAtPlayer;
	public AudioClip CalmAtPlayer;
	public AudioClip SFX_Boink;
	public AudioClip SFX_Hammer;
	public AudioQueueScript MainAudioMan;

	[Header("Angle Turning (from 1st Prize)")]
	public float turnSpeed; //Degrees per second
	/// <summary>
	/// Signed yaw difference in degrees, from -180 to 180, between the facing and the bearing to
	/// the agent's steering target. Besides driving the turn, it gates sight checks, which only run
	/// while this is under 5 degrees.
	/// </summary>
	public float angleDiff;
	public float currentSpeed;
	public bool HasSlowRotation = true;
	/// <summary>
	/// Shared timer. Wander, TargetPlayer and the hammer paths set it to 1 second, and
	/// PutBackHammer sets it to 0.2. Update counts it down except while WantsTheHammer is true.
	/// While it is above zero, idle re-wandering, random idle lines and the trip to return the
	/// hammer all wait.
	/// </summary>
	private float coolDown;

	[Header("Normal Variables")]
	private AudioSource audioDevice;
	public GameObject[] Sprites;
	public Animator BaseAnim;
	public bool Angry;
	public bool WantsTheHammer;
	bool HasTheHammer;
	public Transform WheresTheHammer;
	public bool ChasingPlayer;
	public int PlayerAttempts;

	/// <summary>
	/// Chase-audio phase. 0 means the start clip is playing and the loop has not begun, and 1 means
	/// the loop is playing. -1 (hammer chase) and 2 (test started) keep Update from starting the
	/// loop.
	/// </summary>
	int ThinkStage;

	bool IsTesting;
	/// <summary>
	/// Seconds until the next test round begins. It is set to the end clip's length plus 1 when a
	/// test starts, and to 7 after a failed round. While it is above zero, the step-away check in
	/// FixedUpdate is suppressed.
	/// </summary>
	float TestingDelay;
	/// <summary>
	/// Remaining time in the current answer window. If it reaches zero before Answer is called, the
	/// round counts as too slow.
	/// </summary>
	float TestingGO;

	/// <summary>
	/// While it is above zero, the doctor will not start a new test. It is set to 30 seconds after
	/// a correct answer and to 35 after the player has been flattened.
	/// </summary>
	float TestCooldown;

	/// <summary>
	/// The correct answer for the current round, compared against the value passed to Answer.
	/// </summary>
	bool AnswerIsRight;

	/// <summary>
	/// While it is above zero, the angry state stands still and plays the hammer-strike animation.
	/// Each flattening sets it to 1 second.
	/// </summary>
	float HammeringDelay;

	Transform player;
	GameControllerScript gc;
	/// <summary>
	/// The player's position when the doctor got angry, refreshed while he is walking to the
	/// hammer. CarryHammer heads here once the hammer is picked up.
	/// </summary>
	Vector3 LastSeen;

	public GameObject Hands;

	[Header("Clinic/Unique Mechs")]
	public ClinicRoom Clinic;
	public ClinicHammerTrigger HammerManager;
	public bool ReturningHammer;
	public bool HasHammer;
	public bool ChasingTheHammer;
	[Tooltip("This is Dr. Reflex's Height from the beta tester version.")]
	public bool PreHeightChange;

	/// <summary>
	/// Counts physics steps between hammer sounds, so SFX_Hammer plays on every fifth step of a
	/// hammering delay.
	/// </summary>
	int HammerAudio;
	/// <summary>
	/// In multiplayer, the player this doctor is locked onto. Wander clears it. TargetPlayer sets
	/// it to the local player, and TargetAnotherPlayer sets it to a remote one. Sightings and
	/// step-away checks only follow this player.
	/// </summary>
	Transform targetPlayer;

    void Start()
    {
        currentSpeed = 10;
        audioDevice = GetComponent<AudioSource>();
		player = FindObjectOfType<PlayerScript>().transform;
		gc = FindObjectOfType<GameControllerScript>();
		// Starting through Wander puts the doctor in the idle hall-roaming state with slow
		// rotation on and a walking speed of 10.
		Wander();

		// Sprites must hold at least three entries. Indices 0 and 1 are the turning and walking
		// views, whose children are moved, and index 2 is the chase/test view, which is moved
		// itself.
		if (PreHeightChange)
		{
			for (int spriteIndex = 0; spriteIndex < 2; spriteIndex++)
			{
				foreach (Transform child in Sprites[spriteIndex].transform)
				{
					child.localPosition = new Vector3(child.localPosition.x, 2.654f, child.localPosition.z);
					child.localScale = new Vector3(3, 3, 3);
				}
			}
			Sprites[2].transform.localPosition = new Vector3(Sprites[2].transform.localPosition.x, 2.654f, Sprites[2].transform.localPosition.z);
			Sprites[2].transform.localScale = new Vector3(3, 3, 3);
		}
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

		// The cooldown is frozen while he walks to the hammer, so it still holds its value when
		// CarryHammer takes over.
		if (coolDown > 0 && !WantsTheHammer)
		{
			coolDown -= 1f * Time.deltaTime;
		}

		// Every frame, the target is re-pinned to the hammer spot while he wants the hammer, or
		// while he is returning it and the cooldown has run out. Returning therefore waits for
		// HappyDelay's calm clip to finish.
		if (WantsTheHammer || (HasHammer && ReturningHammer && coolDown <= 0))
		{
			SetTarget(WheresTheHammer.position);
		}

		if (HasSlowRotation)
        {
            // Atan2 of the x and z offsets gives the world yaw toward the steering target.
            // Example: a target straight along +x gives 90 degrees, and if he faces 0 the
            // difference is 90.
            angleDiff = Mathf.DeltaAngle(transform.eulerAngles.y,
                Mathf.Atan2(MyAgent.steeringTarget.x - transform.position.x, MyAgent.steeringTarget.z - transform.position.z) * 180 / Mathf.PI);
            // Within 5 degrees he snaps the rest of the way and moves. Otherwise he stands still
            // and turns at turnSpeed. Example: turnSpeed 90 with a 45 degree difference takes
            // about half a second before he walks.
            if (Mathf.Abs(angleDiff) < 5f)
            {
                transform.LookAt(new Vector3(MyAgent.steeringTarget.x, transform.position.y, MyAgent.steeringTarget.z));
                Speed = currentSpeed;
				// The sprite choice is only made locally in single player or on the main player.
				// SetActiveSprite then sends it to the others as a state from -3 to -1.
				if (!MultiplayerManager.isActive || MultiplayerManager.instance.isMainPlayer)
				{
					SetActiveSprite(1);
				}
			}
            else
            {
                transform.Rotate(new Vector3(0, turnSpeed * Mathf.Sign(angleDiff) * Time.deltaTime, 0));
                Speed = 0;
				if (!MultiplayerManager.isActive || MultiplayerManager.instance.isMainPlayer)
				{
					SetActiveSprite(0);
				}
			}
        }
		else if (IsTesting)
		{
			Speed = 0;
			if (TestingDelay > 0)
			{
				TestingDelay -= Time.deltaTime;
				// The round starts as the delay crosses zero. A coin flip picks the correct
				// answer, the animator is told which with "Right" and started with "GO", and the
				// hands are detached from the sprite so they stay put in the world.
				if (TestingDelay <= 0)
				{
					Audio_PlayOneShotWC(PlayerStartTest);
					// Rounding a uniform value in 0 to 1 gives 1 for values from 0.5 up, which is
					// about half the time.
					AnswerIsRight = Mathf.RoundToInt(Random.Range(0f, 1f)) == 1;
					BaseAnim.SetBool("Right", AnswerIsRight);
					BaseAnim.SetTrigger("GO");
					// The answer window grows with failures: 0.9 seconds on the first try, 1.05
					// after one miss, 1.25 after two or three, and 2.2 from four onward.
					TestingGO = 0.9f;
					if (PlayerAttempts > 0)
					{
						TestingGO = 1.05f;
					}
					if (PlayerAttempts > 1)
					{
						TestingGO = 1.25f;
					}
					if (PlayerAttempts >= 4)
					{
						TestingGO = 2.2f;
					}
					Hands.SetActive(true);
					TurnOffCollision(true);
				}
			}
			else if (TestingGO > 0)
			{
				TestingGO -= Time.deltaTime;
				// Each threshold freezes the animation about 0.88 seconds into the round: 1.05
				// minus 0.17, 1.25 minus 0.37, and 2.2 minus 1.32. The first try, with a 0.9
				// second window, never freezes.
				if (PlayerAttempts == 1 && TestingGO <= 0.17f)
				{
					BaseAnim.speed = 0;
				}
				if (PlayerAttempts > 1 && PlayerAttempts < 4 && TestingGO <= 0.37f)
				{
					BaseAnim.speed = 0;
				}
				if (PlayerAttempts >= 4 && TestingGO <= 1.32f)
				{
					BaseAnim.speed = 0;
				}
				// Time ran out without an answer. The hands are restored, other speech and
				// captions are cleared on the driving client, and the "too slow" lines are queued.
				// The next round starts after 7 seconds with one more attempt counted.
				if (TestingGO <= 0)
				{
					Hands.SetActive(false);
					BaseAnim.speed = 1;
					TurnOffCollision(false);
					if (!MultiplayerManager.isActive || MultiplayerManager.instance.isMainPlayer)
					{
						audioDevice.Stop();
						MainAudioMan.ClearQueue();
						if (gc.CM != null && gc.CM.isActiveAndEnabled)
						{
							gc.CM.DestroyAllCaptions();
						}
					}
					// Rounding a uniform value in 0 to Length-1 picks a valid index, but the first
					// and last clips come up about half as often as the others. Example: with 3
					// clips the chances are 25%, 50% and 25%.
					Audio_Queue(PlayerFailsTest[Mathf.RoundToInt(Random.Range(0f, (float)(PlayerFailsTest.Length - 1)))]);
					Audio_Queue(Mathf.RoundToInt(Random.Range(0f, 1f)) == 1 ? PlayerTooSlow1 : PlayerTooSlow2);
					Audio_Queue(PlayerRetryPrompt);
					TestingDelay = 7f;
					PlayerAttempts += 1;
				}
			}
		}
		else
		{
			Speed = currentSpeed;
			if (!MultiplayerManager.isActive || MultiplayerManager.instance.isMainPlayer)
			{
				SetActiveSprite(2);
			}
			// The loop starts only after the SeenPlayer_Start one-shot from TimeToThink has ended,
			// and only once, because ThinkStage moves to 1.
			if (ThinkStage == 0 && audioDevice.isPlaying == false)
			{
				audioDevice.clip = SeenPlayer_Loop;
				audioDevice.loop = true;
				audioDevice.Play();
				ThinkStage = 1;
			}
		}

		if (TestCooldown > 0)
		{
			TestCooldown -= Time.deltaTime;
		}

    }

	/// <summary>
	/// Called when he reaches the hammer. Because HasTheHammer is now true, FixedUpdate's angry
	/// branch runs at speed 30 and hunts the player, starting from where they were last seen.
	/// </summary>
	public void CarryHammer()
	{
		WantsTheHammer = false;
		HasTheHammer = true;
		ClearTargetsAndSetTarget(LastSeen);

		// State 4 makes the other clients enter the same armed, angry state.
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
		{
			ClientSend.SendCharacterState("Doctor Reflex", 4);
		}
	}

	/// <summary>
	/// When detach is true, the hands are reparented to this object's parent so they stop following
	/// the body. When it is false, they return under sprite 2. In both cases they are snapped to
	/// sprite 2's pose.
	/// </summary>
	private void TurnOffCollision(bool detach)
	{
		Transform WhereIBeAt = Hands.transform;
		WhereIBeAt.SetParent(detach ? transform.parent : Sprites[2].transform, true);
		WhereIBeAt.rotation = Sprites[2].transform.rotation;
		WhereIBeAt.position = Sprites[2].transform.position;
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		// In multiplayer the single-player logic below is always skipped. With more than two
		// players, the main player runs the full logic, and the other clients, except the one
		// flagged isBaldi, only report sightings. With two or fewer players, only the main player
		// runs anything.
		if (MultiplayerManager.isActive)
		{
			if (MultiplayerManager.instance.HasMoreThan2Players)
			{
				if (MultiplayerManager.instance.isMainPlayer)
				{
					MP_FixedUpdate();
				}
				else if (!MultiplayerManager.instance.isBaldi)
				{
					MP_FixedUpdateOthers();
				}
			}
			else if (MultiplayerManager.instance.isMainPlayer)
			{
				MP_FixedUpdate();
			}
			return;
		}

		// When he is idle and has nearly stopped within 5 units of his destination, he picks a new
		// hall to wander to.
		if (!IsTesting && !Angry && coolDown <= 0)
        {
			if (MyAgent.velocity.magnitude <= 1f & !wantsElevate & !usingElevate)
			{
				if ((transform.position - MyAgent.destination).magnitude < 5)
				{
					Wander();
				}
			}
        }
		// Idle sight check. He must be aimed within 5 degrees, be on the same floor, and be shown
		// in angle 0, and the player must be visible and not under a faculty alert. Raycasts use
		// layer mask 3, which covers layers 0 and 1, and ignore triggers. A player holding the
		// hammer is chased for it; otherwise he starts a test unless the test cooldown is running.
		if (!ChasingPlayer && !IsTesting && !Angry)
		{
			Vector3 Direction = player.position - transform.position;
			RaycastHit Hit;
			if (Mathf.Abs(angleDiff) < 5f && IsInSameFloor() && !GameManager.player.isInvisible && GameManager.player.NoFacultyAlert <= 0f && !ReturningHammer && GetAngle() == 0)
			{
				if (Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore) && Hit.transform.tag == "Player")
				{
					if (GameManager.HasHammer())
					{
						ChaseAndGetBackTHEHAMMER();
					}
					else if (!gc.HASManager && TestCooldown <= 0f)
					{
						TimeToThink();
					}
				}
			}
			// He also goes after the hammer pickup if it is in direct line of sight while he is
			// lined up.
			if (GameManager.HammerReflex != null)
			{
				Direction = GameManager.HammerReflex.transform.position - transform.position;
				if (Mathf.Abs(angleDiff) < 5f)
				{
					if (Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore))
					{
						if (Hit.transform.name == "Pickup_HammerReflex")
						{
							ChaseAndGetBackTHEHAMMER();
						}
					}
				}
			}
		}
		else if (Angry)
		{
			// After a flattening he stands for HammeringDelay seconds playing the strike
			// animation.
			if (HammeringDelay > 0)
			{
				currentSpeed = 0;
				HammeringDelay -= Time.deltaTime;
				Anim_SetBool("BAM", true);
				if (HammerAudio < 4)
				{
					HammerAudio += 1;
				}
				else
				{
					Audio_PlayOneShot(SFX_Hammer);
					HammerAudio = 0;
				}
			}
			else
			{
				Anim_SetBool("BAM", false);
				// While walking to the hammer, he keeps LastSeen up to date whenever the player is
				// in view.
				if (WantsTheHammer)
				{
					Vector3 Direction = player.position - transform.position;
					RaycastHit Hit;
					if (IsInSameFloor() && !GameManager.player.isInvisible && Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore))
					{
						if (Hit.transform.tag == "Player")
						{
							LastSeen = player.position;
						}
					}
				}
				if (HasTheHammer)
				{
					currentSpeed = 30;
					Anim_SetBool("HasHammer", true);
					if (coolDown <= 0)
					{
						// While armed and idle near his destination, he roams rooms. There is
						// about a 1 in 4 chance of an angry line, because only values below 0.5 of
						// a 0 to 2 range round to 0.
						if (MyAgent.velocity.magnitude <= 1f & (transform.position - MyAgent.destination).magnitude < 5 & !wantsElevate & !usingElevate)
						{
							WanderAround(WanderType.Rooms);
							coolDown = 1f;
							if (Mathf.RoundToInt(Random.Range(0f, 2f)) == 0)
							{
								int clipIndex = Mathf.RoundToInt(Random.Range(0f, (float)(AngryAtPlayer.Length - 1)));
								Audio_Queue(AngryAtPlayer[clipIndex]);
							}
						}
					}
					// Seeing the player while armed re-targets him straight at their current
					// position.
					Vector3 Direction = player.position - transform.position;
					RaycastHit Hit;
					if (IsInSameFloor() && !GameManager.player.isInvisible && Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore))
					{
						if (Hit.transform.tag == "Player")
						{
							TargetPlayer();
						}
					}
				}
			}
		}
		else if (IsTesting)
		{
			// During a test, walking more than 10 units away between rounds, once the start delay
			// has run out, makes him angry.
			if (Vector3.Distance(player.position, transform.position) > 10 && TestingDelay <= 0)
			{
				IStepAway();
			}
		}
		else
		{
			Vector3 Direction = player.position - transform.position;
			RaycastHit Hit;
			if (Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore))
			{
				// When chasing for the hammer, he only locks onto a player who is still holding
				// it.
				if (!ChasingTheHammer)
				{
					if (Hit.transform.tag == "Player" && IsInSameFloor() && !GameManager.player.isInvisible)
					{
						TargetPlayer();
					}
				}
				else
				{
					if (Hit.transform.tag == "Player" && IsInSameFloor() && GameManager.HasHammer() && !GameManager.player.isInvisible)
					{
						TargetPlayer();
					}
				}
			}
			// Getting within 7 units of the player starts the test, but not during a hammer chase.
			if (Vector3.Distance(player.position, transform.position) <= 7f && !ChasingTheHammer)
			{
				ReachedPlayer();
			}

			if (ChasingTheHammer && GameManager.HammerReflex != null)
			{
				Direction = GameManager.HammerReflex.transform.position - transform.position;
				if (Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore))
				{
					if (Hit.transform.name == "Pickup_HammerReflex")
					{
						coolDown = 1f;
						ClearTargetsAndSetTarget(Hit.transform.position);
						// He has to be within 7 units of the pickup and not flattened to collect
						// it. Collecting it puts him in the returning state that Update steers to
						// WheresTheHammer.
						if (Vector3.Distance(Hit.transform.position, transform.position) <= 7)
						{
							if (FlattenDuration <= 0)
							{
								Destroy(Hit.transform.gameObject, 0f);
								GameManager.HammerReflex = GameObject.Find("Pickup_HammerReflex");
								HasHammer = true;
								ReturningHammer = true;
								ChasingTheHammer = false;
								ChasingPlayer = false;
								coolDown = 0f;
							}
						}
					}
				}
			}
		}
    }

	/// <summary>
	/// The main player's version of the logic. It is locked to a single targetPlayer, and sightings
	/// of the local player are broadcast as position messages over UDP instead of steering
	/// directly. There is no hammer-chase branch here.
	/// </summary>
	void MP_FixedUpdate()
	{
		if (!IsTesting && !Angry && coolDown <= 0)
		{
			if (MyAgent.velocity.magnitude <= 1f & !wantsElevate & !usingElevate)
			{
				if ((transform.position - MyAgent.destination).magnitude < 5)
				{
					Wander();
				}
			}
		}
		if (!ChasingPlayer && !IsTesting && !Angry)
		{
			Vector3 Direction = player.position - transform.position;
			RaycastHit Hit;
			if (Mathf.Abs(angleDiff) < 5f && TestCooldown <= 0f && IsInSameFloor() && !GameManager.player.isInvisible && GameManager.player.NoFacultyAlert <= 0f && !ReturningHammer && GetAngle() == 0)
			{
				// A test only starts if no player is already targeted, so the first sighting wins.
				if (Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore) && Hit.transform.tag == "Player" && targetPlayer == null)
				{
					TimeToThink();
					targetPlayer = (player);
				}
			}
		}
		else if (Angry)
		{
			if (HammeringDelay > 0)
			{
				currentSpeed = 0;
				HammeringDelay -= Time.deltaTime;
				// The animator bools are only set when they change, because each Anim_SetBool on
				// the main player raises a reliable network event.
				if (!Anim_GetBool("BAM"))
				{
					Anim_SetBool("BAM", true);
				}
				if (HammerAudio < 4)
				{
					HammerAudio += 1;
				}
				else
				{
					Audio_PlayOneShot(SFX_Hammer);
					HammerAudio = 0;
				}
			}
			else
			{
				if (Anim_GetBool("BAM"))
				{
					Anim_SetBool("BAM", false);
				}
				if (HasTheHammer)
				{
					currentSpeed = 30;
					if (!Anim_GetBool("HasHammer"))
					{
						Anim_SetBool("HasHammer", true);
					}
					if (coolDown <= 0)
					{
						if (MyAgent.velocity.magnitude <= 1f & (transform.position - MyAgent.destination).magnitude < 5 & !wantsElevate & !usingElevate)
						{
							WanderAround(WanderType.Rooms);
							coolDown = 1f;
							if (Mathf.RoundToInt(Random.Range(0f, 2f)) == 0)
							{
								int clipIndex = Mathf.RoundToInt(Random.Range(0f, (float)(AngryAtPlayer.Length - 1)));
								Audio_Queue(AngryAtPlayer[clipIndex]);
							}
						}
					}
					if (targetPlayer == player || targetPlayer == null)
					{
						Vector3 Direction = player.position - transform.position;
						RaycastHit Hit;
						if (IsInSameFloor() && !GameManager.player.isInvisible && Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore))
						{
							if (Hit.transform.tag == "Player")
							{
								MultiplayerManager.instance.client.SendAsUDP(5, ReceiverGroup.All, "Doctor Reflex", player.position.ToFloat());
							}
						}
					}
				}
			}
		}
		else if (IsTesting)
		{
			// The step-away check is measured against the targeted player, who may be remote.
			if (targetPlayer != null && Vector3.Distance(targetPlayer.position, transform.position) > 10 && TestingDelay <= 0)
			{
				IStepAway();
			}
		}
		else
		{
			if (targetPlayer != null)
			{
				if (targetPlayer == player)
				{
					Vector3 Direction = targetPlayer.position - transform.position;
					RaycastHit Hit;
					if (Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore))
					{
						if (Hit.transform.tag == "Player" && IsInSameFloor() && !GameManager.player.isInvisible)
						{
							MultiplayerManager.instance.client.SendAsUDP(5, ReceiverGroup.All, "Doctor Reflex", player.position.ToFloat());
						}
					}
				}
				if (Vector3.Distance(targetPlayer.position, transform.position) <= 7f && !ChasingTheHammer)
				{
					ReachedPlayer();
				}
			}
		}
	}

	/// <summary>
	/// Run by clients that are neither the main player nor isBaldi. They do not move the doctor;
	/// they only broadcast the local player's position when he could see them idle, or when he is
	/// armed and targeting them.
	/// </summary>
	private void MP_FixedUpdateOthers()
	{
		if (Angry)
		{
			if (HasTheHammer && targetPlayer == player)
			{
				Vector3 Direction = player.position - transform.position;
				RaycastHit Hit;
				if (IsInSameFloor() && !GameManager.player.isInvisible && Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore))
				{
					if (Hit.transform.tag == "Player")
					{
						MultiplayerManager.instance.client.SendAsUDP(5, ReceiverGroup.All, "Doctor Reflex", player.position.ToFloat());
					}
				}
			}
		}
		else if (!IsTesting)
		{
			Vector3 Direction = player.position - transform.position;
			RaycastHit Hit;
			if (TestCooldown <= 0f && IsInSameFloor() && !GameManager.player.isInvisible && GameManager.player.NoFacultyAlert <= 0f && !ReturningHammer && GetAngle() == 0)
			{
				if (Physics.Raycast(transform.position, Direction, out Hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore) && Hit.transform.tag == "Player")
				{
					MultiplayerManager.instance.client.SendAsUDP(5, ReceiverGroup.All, "Doctor Reflex", player.position.ToFloat());
				}
			}
		}
	}

	/// <summary>
	/// Replays a transition sent by the main player. -3 to -1 select sprites 0 to 2, the reverse of
	/// SetActiveSprite's sprite-3. 0 starts a chase, 1 starts a test, 2 wanders, 3 is stepping
	/// away, and 4 is armed. 5 is a hammer strike on the main player only, 6 is the
	/// flattened-player calm-down, and 8 is a correct answer. Values without a branch do nothing.
	/// </summary>
	public void MP_CharacterState(int state)
	{
		if (state == -3)
		{
			SetActiveSprite(0);
		}
		if (state == -2)
		{
			SetActiveSprite(1);
		}
		if (state == -1)
		{
			SetActiveSprite(2);
		}
		// Mirrors TimeToThink without re-sending the state, and is ignored if this client already
		// sees him testing or angry.
		if (state == 0 && !IsTesting && !Angry)
		{
			ChasingPlayer = true;
			ChasingTheHammer = false;
			HasSlowRotation = false;
			WantsTheHammer = false;
			HasTheHammer = false;

			PlayerAttempts = 0;
			ThinkStage = 0;
			audioDevice.Stop();
			audioDevice.PlayOneShotWC(SeenPlayer_Start);

			HasSlowRotation = false;
		}
		// Mirrors ReachedPlayer so this client also counts down TestingDelay before the round
		// starts.
		if (state == 1)
		{
			ThinkStage = -1;
			ChasingPlayer = false;
			ChasingTheHammer = false;
			HasSlowRotation = false;
			WantsTheHammer = false;
			HasTheHammer = false;
			audioDevice.Stop();
			PlayerAttempts = 0;
			ThinkStage = 2;
			audioDevice.clip = null;
			if (gc.CM != null && gc.CM.isActiveAndEnabled)
			{
				gc.CM.DeleteClipCaption(this.gameObject, SeenPlayer_Loop.name);
			}
			audioDevice.loop = false;
			IsTesting = true;
			TestingDelay = SeenPlayer_End.length + 1f;
		}
		if (state == 2)
		{
			Wander();
		}
		if (state == 3)
		{
			// Mirrors IStepAway's state changes without the sound or the delayed GETTHEHAMMER
			// call.
			TurnOffCollision(false);
			Hands.SetActive(false);
			coolDown = 1f;
			PlayerAttempts = 0;
			BaseAnim.speed = 1f;

			HasSlowRotation = false;
			WantsTheHammer = false;
			HasTheHammer = false;
			IsTesting = false;
			Angry = true;
		}
		if (state == 4)
		{
			coolDown = 1f;
			PlayerAttempts = 0;
			BaseAnim.speed = 1f;

			HasSlowRotation = false;
			WantsTheHammer = false;
			HasTheHammer = true;
			IsTesting = false;
			Angry = true;
		}
		if (state == 5)
		{
			if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
            {
				HammeringDelay = 1f;
				Anim_SetBool("BAM", true);
			}
		}
		if (state == 6)
		{
			TestCooldown = 35f;
			Invoke("HappyDelay", 1f);
		}
		if (state == 8)
		{
			TestCooldown = 30f;
			bool Perfect = PlayerAttempts == 0;
			PlayerAttempts = 0;
			TestingGO = 0f;
			TestingDelay = 0f;
			Wander();
			if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
			{
				audioDevice.Stop();
				MainAudioMan.ClearQueue();
				// Same voice-line pick as in Answer; sound is only queued on the main player.
				int WhatPlayerRight =  Mathf.RoundToInt(Random.Range(0f, (float)(PlayerRight.Length - (Perfect ? 0 : 1))));
				Audio_Queue(WhatPlayerRight == PlayerRight.Length ? PlayerQuicklyRight : PlayerRight[WhatPlayerRight]);
				Audio_Queue(PlayerRight2[Mathf.RoundToInt(Random.Range(0f, (float)(PlayerRight2.Length - 1)))]);
				Audio_PlayOneShot(SFX_Boink);
			}
		}
	}

	/// <summary>
	/// Locks onto the local player and heads for their current position. The 1 second cooldown
	/// holds off idle re-wandering.
	/// </summary>
	void TargetPlayer()
	{
		coolDown = 1f;
		targetPlayer = player;
		ClearTargetsAndSetTarget(player.position);
	}

	/// <summary>
	/// Called for players other than the local one. While the test cooldown runs it does nothing. A
	/// non-main client only records the first target. On the main player an idle doctor starts a
	/// chase at this player, and an already busy one only follows the player he is already
	/// targeting.
	/// </summary>
	public void TargetAnotherPlayer(Transform thisOne, bool isMainPlayer)
	{
		if (TestCooldown > 0)
			return;

		if (!isMainPlayer)
		{
			if (targetPlayer == null)
				targetPlayer = thisOne;
			return;
		}

		if (!ChasingPlayer && !IsTesting && !Angry)
		{
			TimeToThink();
			targetPlayer = thisOne;
		}
		else if (thisOne != targetPlayer)
			return;

		ClearTargetsAndSetTarget(thisOne.position);
	}

	void TimeToThink()
	{
		// State 0 is sent only on the transition into chasing, so repeated calls do not resend it.
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer && !ChasingPlayer)
        {
			ClientSend.SendCharacterState("Doctor Reflex", 0);
		}
		ChasingPlayer = true;
		ChasingTheHammer = false;
		HasSlowRotation = false;
		WantsTheHammer = false;
		HasTheHammer = false;

		PlayerAttempts = 0;
		ThinkStage = 0;
		audioDevice.Stop();
		MainAudioMan.ClearQueue();
		// ThinkStage 0 lets Update start SeenPlayer_Loop once this one-shot ends.
		audioDevice.PlayOneShotWC(SeenPlayer_Start);
		
		currentSpeed = 30;
		SetActiveSprite(2);

		Anim_SetTrigger("CallRun");
		Anim_SetBool("HasHammer", false);
		Anim_SetBool("Right", false);
		Anim_SetBool("Running", true);
	}

	/// <summary>
	/// Sends him toward a noise unless he is disabled, the noise is more than 200 units away, or
	/// the global anti-hearing flag is set. His current mode flags are left unchanged.
	/// </summary>
	public void Hear(Vector3 Location)
	{
		if (!isActiveAndEnabled)
        {
			return;
        }
		if ((transform.position - Location).magnitude > 200)
		{
			return;
		}
		if (GameManager.baldiScrpt.antiHearing)
		{
			return;
		}
		ClearTargetsAndSetTarget(Location);
	}

	/// <summary>
	/// The same chase setup as TimeToThink, but with no network state, no start line and ThinkStage
	/// -1, so no chase loop plays while he hunts the hammer.
	/// </summary>
	void ChaseAndGetBackTHEHAMMER()
	{
		ChasingPlayer = true;
		ChasingTheHammer = true;
		HasSlowRotation = false;
		WantsTheHammer = false;
		HasTheHammer = false;
		PlayerAttempts = 0;
		ThinkStage = -1;
		audioDevice.Stop();
		
		currentSpeed = 30;
		SetActiveSprite(2);
		Anim_SetTrigger("CallRun");
		Anim_SetBool("HasHammer", false);
		Anim_SetBool("Right", false);
		Anim_SetBool("Running", true);
	}

	/// <summary>
	/// Moves from chasing into a test. He stops, the chase loop and its caption are removed, and
	/// the end line is queued. The first round starts after the line's length plus 1 second.
	/// </summary>
	void ReachedPlayer()
	{
		SetActiveSprite(2);

		ChasingPlayer = false;
		ChasingTheHammer = false;
		HasSlowRotation = false;
		WantsTheHammer = false;
		HasTheHammer = false;
		audioDevice.Stop();
		PlayerAttempts = 0;
		ThinkStage = 2;
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
        {
			ClientSend.SendCharacterState("Doctor Reflex", 1);
		}
		audioDevice.clip = null;
		audioDevice.loop = false;
		if (gc.CM != null && gc.CM.isActiveAndEnabled)
		{
			gc.CM.DeleteClipCaption(this.gameObject, SeenPlayer_Loop.name);
		}
		Audio_Queue(SeenPlayer_End);

		currentSpeed = 0;
		IsTesting = true;
		TestingDelay = SeenPlayer_End.length + 1f;
		
		Anim_SetBool("HasHammer", false);
		Anim_SetBool("Running", false);
		Anim_SetTrigger("GoIdle_Test");
	}

	/// <summary>
	/// Resets him to the idle hall-roaming state: slow rotation on, speed 10 and no target. If he
	/// was chasing, the chase audio is cleaned up and state 2 is broadcast.
	/// </summary>
	void Wander()
	{
		WanderAround(WanderType.Halls);
		if (ChasingPlayer)
		{
			ThinkStage = 0;
			audioDevice.Stop();
			MainAudioMan.ClearQueue();
			audioDevice.clip = null;
			audioDevice.loop = false;
			if (gc.CM != null && gc.CM.isActiveAndEnabled)
			{
				gc.CM.DeleteClipCaption(this.gameObject, SeenPlayer_Loop.name);
			}
		
			if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
            {
				ClientSend.SendCharacterState("Doctor Reflex", 2);
			}
		}
		// An idle line plays about 1 time in 18, since only values below 0.5 of a 0 to 9 range
		// round to 0, and never while the cooldown is running.
		if ((Mathf.RoundToInt(Random.Range(0f, 9f)) == 0 & coolDown <= 0))
		{
			int clipIndex = Mathf.RoundToInt(Random.Range(0f, (float)(IdleSounds.Length - 1)));
			Audio_Queue(IdleSounds[clipIndex]);
		}
		coolDown = 1f;

		IsTesting = false;
		ChasingPlayer = false;
		HasSlowRotation = true;
		ChasingTheHammer = false;
		WantsTheHammer = false;
		HasTheHammer = false;

		currentSpeed = 10;
		targetPlayer = null;

		Anim_SetBool("HasHammer", false);
		Anim_SetBool("Running", false);
		Anim_SetTrigger("GoIdle");
	}

	/// <summary>
	/// Returns the angle field of the first active sprite other than index 2, or 0 if only sprite 2
	/// is shown. The idle sight checks require 0.
	/// </summary>
	int GetAngle()
    {
		for (int i = 0; i < Sprites.Length; i++)
		{
			if (Sprites[i].activeSelf && i != 2)
			{
				return Sprites[i].GetComponent<DrReflexSpriteScript>().angle;
			}
		}
		return 0;
	}

	/// <summary>
	/// Receives the player's answer. The hands are reset whatever the state, but scoring and the
	/// boink sound only happen during a test.
	/// </summary>
	public void Answer(bool Right)
	{
		TurnOffCollision(false);
		Hands.SetActive(false);
		if (IsTesting)
		{
			// A wrong answer counts as a failed attempt, which widens the next answer window, and
			// restarts after 7 seconds.
			if (Right != AnswerIsRight)
			{
				audioDevice.Stop();
				MainAudioMan.ClearQueue();
				Audio_Queue(PlayerFailsTest[Mathf.RoundToInt(Random.Range(0f, (float)(PlayerFailsTest.Length - 1)))]);
				Audio_Queue(Mathf.RoundToInt(Random.Range(0f, 1f)) == 1 ? PlayerWrong1 : PlayerWrong2);
				Audio_Queue(PlayerRetryPrompt);
				TestingDelay = 7f;
				PlayerAttempts += 1;
				BaseAnim.speed = 1;
			}
			else
			{
				audioDevice.Stop();
				MainAudioMan.ClearQueue();
				bool Perfect = PlayerAttempts == 0;
				// With no earlier failures, the random index can reach PlayerRight.Length, which
				// selects PlayerQuicklyRight. Example: 3 clips and a perfect first try pick it
				// about 1 time in 6, for values from 2.5 to 3. After a failure the top index is
				// Length-1, so it never plays.
				int WhatPlayerRight =  Mathf.RoundToInt(Random.Range(0f, (float)(PlayerRight.Length - (Perfect ? 0 : 1))));
				Audio_Queue(WhatPlayerRight == PlayerRight.Length ? PlayerQuicklyRight : PlayerRight[WhatPlayerRight]);
				Audio_Queue(PlayerRight2[Mathf.RoundToInt(Random.Range(0f, (float)(PlayerRight2.Length - 1)))]);
				TestCooldown = 30f;
				PlayerAttempts = 0;
				BaseAnim.speed = 1;
				if (MultiplayerManager.isActive)
                {
					ClientSend.SendCharacterState("Doctor Reflex", 8);
				}
				Wander();
			}
			Audio_PlayOneShot(SFX_Boink);
		}
	}

	/// <summary>
	/// The player left the test. He becomes angry and empty-handed, plays PlayerLeaves, and
	/// remembers where the player was. When the clip ends, GETTHEHAMMER sends him after the hammer.
	/// </summary>
	public void IStepAway()
	{
		TurnOffCollision(false);
		Hands.SetActive(false);
		coolDown = 1f;
		PlayerAttempts = 0;
		BaseAnim.speed = 1f;
		HammerAudio = 0;
		HammeringDelay = 0f;

		HasSlowRotation = false;
		WantsTheHammer = false;
		HasTheHammer = false;
		IsTesting = false;
		Angry = true;
		MainAudioMan.ClearQueue();
		audioDevice.Stop();
		if (gc.CM != null && gc.CM.isActiveAndEnabled)
		{
			gc.CM.DestroyAllCaptions();
		}
		Audio_PlayOneShotWC(PlayerLeaves);
		
		SetActiveSprite(2);

		Anim_SetBool("Running", false);
		Anim_SetTrigger("UhOh");
		LastSeen = player.position;
		Invoke("GETTHEHAMMER", PlayerLeaves.length);
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
        {
			ClientSend.SendCharacterState("Doctor Reflex", 3);
		}
	}

	/// <summary>
	/// Single player only. He jumps straight into the armed, angry state and drops any hammer he
	/// was returning. "Running" is only set if he was in slow-rotation roaming beforehand.
	/// </summary>
	public void GetInstantAngry()
	{
		if (MultiplayerManager.isActive)
		{
			return;
		}
		TurnOffCollision(false);
		Hands.SetActive(false);
		coolDown = 1f;
		PlayerAttempts = 0;
		BaseAnim.speed = 1f;

		bool HasSlow = HasSlowRotation;
		HasSlowRotation = false;
		WantsTheHammer = false;
		HasTheHammer = true;
		ReturningHammer = false;
		HasHammer = false;
		IsTesting = false;
		Angry = true;
		MainAudioMan.ClearQueue();
		audioDevice.Stop();
		
		SetActiveSprite(2);
		Anim_SetTrigger("UhOh");
		if (HasSlow)
		{
			Anim_SetBool("Running", true);
		}
		Anim_SetBool("HasHammer", true);
	}

	/// <summary>
	/// From here Update steers him to WheresTheHammer every frame, and his cooldown stays frozen
	/// until CarryHammer runs.
	/// </summary>
	void GETTHEHAMMER()
	{
		Anim_SetBool("Running", true);
		WantsTheHammer = true;
		currentSpeed = 30;
	}

	/// <summary>
	/// Last sprite index sent over the network. It starts at 0, so an initial SetActiveSprite(0) is
	/// not sent.
	/// </summary>
	int _LastSprite;

	void SetActiveSprite(int sprite)
	{
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
        {
			if (_LastSprite != sprite)
			{
				ClientSend.SendCharacterState("Doctor Reflex", sprite - 3);
            }
			_LastSprite = sprite;
        }
		// For sprites 0 and 1 the others are switched off only when the requested one was
		// inactive, which avoids redundant toggles each frame. Sprite 2 always forces 0 and 1 off.
		if (sprite <= 1)
		{
			if (!Sprites[sprite].activeSelf)
			{
				Sprites[sprite].SetActive(true);
				for (int i = 0; i < Sprites.Length; i++)
				{
					if (i != sprite)
					{
						Sprites[i].SetActive(false);
					}
				}
			}
		}
		else
		{
			Sprites[0].SetActive(false);
			Sprites[1].SetActive(false);
			Sprites[2].SetActive(true);
		}
	}

	/// <summary>
	/// Ends the whole hammer episode and returns him to neutral. The 0.2 second cooldown delays the
	/// next idle re-wander. Multiplayer clients are told to wander.
	/// </summary>
	public void PutBackHammer()
	{
		Angry = false;
		WantsTheHammer = false;
		HasTheHammer = false;
		ChasingPlayer = false;
		IsTesting = false;

		Anim_SetBool("BAM", false);
		Anim_SetBool("Running", false);
		Anim_SetBool("HasHammer", false);
		Anim_SetTrigger("GoIdle");
		coolDown = 0.2f;

		HasHammer = false;
		ReturningHammer = false;
		ChasingTheHammer = false;
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
        {
			ClientSend.SendCharacterState("Doctor Reflex", 2);
		}
	}

	void OnTriggerStay(Collider other)
	{
		// During a hammer chase, touching the player who holds it takes it back, unless he is
		// flattened. With the cooldown at 0, Update immediately steers him to return it.
		if (ChasingTheHammer && ChasingPlayer && other.name == "Player" && GameManager.HasHammer() && IsFlatten == false)
		{
			GameManager.TakeAwayHammer();
			HasHammer = true;
			ReturningHammer = true;
			ChasingTheHammer = false;
			ChasingPlayer = false;
			HasSlowRotation = false;
			coolDown = 0f;
			int clipIndex = Mathf.RoundToInt(Random.Range(0f, (float)(IdleSounds.Length - 1)));
			Audio_Queue(IdleSounds[clipIndex]);
		}
		if (HasTheHammer)
		{
			// While armed, any NPC touched that is not flattened gets flattened for 30 seconds, as
			// long as he is not flattened himself, and he stops for a 1 second strike.
			if (other.GetComponent<NPC>() && other.GetComponent<NPC>().FlattenDuration <= 0 && FlattenDuration <= 0)
			{
				other.GetComponent<NPC>().FlattenDuration = 30f;
				HammeringDelay = 1f;
				Anim_SetBool("BAM", true);
				if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
				{
					ClientSend.SendActionToOtherPlayer("squish:" + other.name);
				}
			}
			if (other.name == "Its a Bully" && other.GetComponent<BullyScript>() && other.GetComponent<BullyScript>().FlattenDuration <= 0 && FlattenDuration <= 0)
			{
				other.GetComponent<BullyScript>().SetFlatDuration(30f);
				HammeringDelay = 1f;
				Anim_SetBool("BAM", true);
				if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
				{
					ClientSend.SendActionToOtherPlayer("squish:Its a Bully");
				}
			}
			if (MultiplayerManager.isActive)
			{
				// In multiplayer, each non-isBaldi client flattens its own local player on
				// contact. If that player was his target, or he had none, it also starts the
				// calm-down locally and on the others through state 6. State 5 plays the strike on
				// the main player.
				if (!MultiplayerManager.instance.isBaldi && other.GetComponent<PlayerScript>() && !other.GetComponent<PlayerScript>().IsFlat && !other.isTrigger)
				{
					other.GetComponent<PlayerScript>().SetFlatDuration(30f);
					HammeringDelay = 1f;
					if (targetPlayer == player || targetPlayer == null)
					{
						TestCooldown = 35f;
						Invoke("HappyDelay", 1f);
						ClientSend.SendCharacterState("Doctor Reflex", 6);
					}
					Anim_SetBool("BAM", true);
					ClientSend.SendActionToOtherPlayer("squish_player:" + PhotonNetwork.LocalPlayer.ActorNumber.ToString());
					ClientSend.SendCharacterState("Doctor Reflex", 5);
				}
			}
			else if (other.GetComponent<PlayerScript>() && !other.GetComponent<PlayerScript>().IsFlat && !other.isTrigger)
			{
				// In single player, hitting the player while he is flattened himself still stops
				// him for the strike, but does not flatten the player or start the calm-down.
				if (!IsFlatten)
				{
					other.GetComponent<PlayerScript>().SetFlatDuration(30f);
				}
				HammeringDelay = 1f;
				if (!IsFlatten)
				{
					Invoke("HappyDelay", 1f);
				}
				Anim_SetBool("BAM", true);
			}
		}
	}

	/// <summary>
	/// While armed, brushing any trigger collider that is not an NPC, the player or the bully plays
	/// a swing and a hammer sound, but not during a strike.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (HasTheHammer)
		{
			if (other.tag != "NPC")
			{
				if(other.name != "Player")
                {
					if (other.name != "Its a Bully")
					{
						if (other.isTrigger)
						{
							if (HammeringDelay <= 0f)
							{
								Anim_SetTrigger("SWAH");
								Audio_PlayOneShot(SFX_Hammer);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs 1 second after the player is flattened. He calms down, speaks CalmAtPlayer and is set
	/// to return the hammer. The cooldown equals the clip length, so Update only starts the trip
	/// once the line ends, and HappyDelay2 restores walking then.
	/// </summary>
	void HappyDelay()
	{
		Angry = false;
		WantsTheHammer = false;
		HasTheHammer = false;
		ChasingPlayer = false;
		IsTesting = false;

		Anim_SetBool("BAM", false);
		Anim_SetBool("Running", false);
		Anim_SetBool("HasHammer", false);
		Anim_SetTrigger("GoIdle");

		audioDevice.PlayOneShotWC(CalmAtPlayer);
		coolDown = CalmAtPlayer.length;
		Invoke("HappyDelay2", CalmAtPlayer.length);
		HasHammer = true;
		ReturningHammer = true;
		ChasingTheHammer = false;
		TestCooldown = 35f;
	}

	void HappyDelay2()
    {
		currentSpeed = 10;
		HasSlowRotation = true;
		Speed = currentSpeed;
	}

	/// <summary>
	/// Passes straight through to Audio_PlayOneShot.
	/// </summary>
	public void Audio_PlayOneShotWC(AudioClip audio, bool AllowSoundPlayingIfNoMain = false)
	{
		Audio_PlayOneShot(audio, AllowSoundPlayingIfNoMain);
	}

	public void Audio_PlayOneShot(AudioClip audio, bool AllowSoundPlayingIfNoMain = false)
	{
		// On non-main multiplayer clients, sounds are skipped unless the caller allows them.
		// Whatever does play is also sent to the other players by clip name.
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer && !AllowSoundPlayingIfNoMain)
		{
			return;
		}
		audioDevice.PlayOneShotWC(audio);
		if (MultiplayerManager.isActive)
		{
			ClientSend.PlaySoundClip(gameObject.name, audio.name);
		}
	}

	public void Audio_Queue(AudioClip audio)
	{
		// Queued speech only exists on single player or the main player.
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer)
		{
			return;
		}
		MainAudioMan.Queue(audio);
	}

	public void Anim_SetBool(string name, bool value)
	{
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer)
		{
			return;
		}
		BaseAnim.SetBool(name, value);
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
		{
			// Event 6 carries the character name, a kind flag (1 for a bool, 0 for a trigger), the
			// parameter name and the value. It is sent reliably so the others' animators stay in
			// step.
			object[] sendData = new object[] { "Doctor Reflex", 1, name, value };

			RaiseEventOptions raiseEventOptions = new RaiseEventOptions
			{ Receivers = ReceiverGroup.Others };

			PhotonNetwork.RaiseEvent(6, sendData, raiseEventOptions, SendOptions.SendReliable);
		}
	}

	public bool Anim_GetBool(string name)
	{
		// Reads the local animator with no network check, so MP_FixedUpdate can skip Anim_SetBool
		// calls that would not change anything.
		return BaseAnim.GetBool(name);
	}

	public void Anim_SetTrigger(string name)
	{
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer)
		{
			return;
		}
		BaseAnim.SetTrigger(name);
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isMainPlayer)
		{
			object[] sendData = new object[] { "Doctor Reflex", 0, name, null };

			RaiseEventOptions raiseEventOptions = new RaiseEventOptions
			{ Receivers = ReceiverGroup.Others };

			PhotonNetwork.RaiseEvent(6, sendData, raiseEventOptions, SendOptions.SendReliable);
		}
	}


}
