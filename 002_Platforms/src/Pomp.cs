/*
 * Drives a stomping teacher who advances only on each stomp. Update counts timeToMove down and
 * calls Move. Move grants 10 fixed frames at full speed, and between stomps she crawls at 10.
 * FixedUpdate raycasts for the player and chases. Within 15 units she either consumes a pass or
 * runs MeetClass, which announces 4 to 9 minutes and starts the countdown. Reaching the classroom
 * while counting dismisses the player. Running out makes her angry until Scream's AngryTimer
 * resets her. The flags stop, count, meeting, angry, targetPlayer and metPlayer are shared by all
 * of these.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

public class Pomp : NPC
{
	public bool stop; //checks if pomp is stopped

	public TMP_Text timerText; //Timer asset

	public float time; //Countown
	
	[HideInInspector]
	public bool angry;

	public AudioClip[] aud_Numbers = new AudioClip[10]; //0 - 9

	public bool playerInClassroom;

	float timeSeconds; //Calculation altered by Timer()
	float timeMinutes; //Calculation altered by Timer()

	bool mention;

	public AudioClip aud_map;

	public TMP_Text worldText;

	public SpriteRenderer sprite;

	public Sprite angrySprite;

	public AudioClip aud_there;

	public AudioSource stompSound;

	Sprite normalSprite; //the sprite without angry eyes

	bool count; //Actiavtion of poop timer

	[HideInInspector]
	public bool screaming; //screaming ;)

	bool wanderingInClass; //does what it says LMAO

	public float Cooldown;

	int wanderPoints;

	public Transform[] wanderTargets;

	bool meeting; //Determines if Pomp is meeting you for the class

	bool keepWandering; //Determines to HELP HIM GET OUT (and accidentally into the flood) after a long time of waiting.

	float regularSpeed;

	float ForceRun;
    

    void Start()
	{
		regularSpeed = speed;

		audioDevice = GetComponent<AudioSource>();
		agent = GetComponent<NavMeshAgent>();

		normalSprite = sprite.sprite;

		Wander();

		targetPlayer = true;

		timeToMove = waitTime;

		timerText.gameObject.SetActive(false);
	}

	protected override void Update()
	{
        base.Update();

		if (timeToMove > 0)
		{
			timeToMove -= 1f * Time.deltaTime;
		}
		else if (!stop)
			Move();

		// Timer Thing
		timeMinutes = Mathf.Floor(time / 60);
		// Example: time 119.5 gives minutes 1 and seconds ceil(59.5) = 60, which GetTimer shows as
		// 2:00.
		timeSeconds = Mathf.CeilToInt(time % 60);
		//

		if (ps.onClassroom && count && !angry) //leaves class on time
		{
			count = false;
			timerText.gameObject.SetActive(false);
			keepWandering = false;
			audioQueue.Queue(inTime);
			audioQueue.Queue(aud_dismiss);
			stop = false;
		}

		// forcedToStop lets the base class keep control of the agent's stopped state.
		if (!forcedToStop) //Stop controlling
            agent.isStopped = stop;

		// time to meet

		if ((timeSeconds > 59 || timeSeconds < 1) && count && !mention && !meeting)
		{
			mention = true;

			if (time < 1)
			{
				if (!angry)
				{
					StartCoroutine(MinutesLeft(Mathf.RoundToInt(timeMinutes) + 1, true));
					angry = true;
					stop = true;
					sprite.sprite = angrySprite;
					targetPlayer = true;
					playerInClassroom = true;
					// Lifts her 31 units straight up at the moment she turns angry.
					agent.Warp(transform.position + new Vector3(0, 31, 0));
				}
			}
			else
				StartCoroutine(MinutesLeft(Mathf.RoundToInt(timeMinutes + 1), false));
		}
		else if (!audioDevice.isPlaying && audioQueue.audioInQueue <= 0)
			mention = false;

		// Le Timer

		if (time > 0 && count)
		{
			time -= Time.deltaTime;

			timerText.gameObject.SetActive(true);
		}
		else if (count)
		{
			count = false;

			timerText.gameObject.SetActive(false);

			time = 0;
		}

		//

		worldText.text = GetTimer();
		timerText.text = "Class: " + GetTimer();
	}

	IEnumerator MinutesLeft(int timeLeft, bool timesUp)
	{
		audioDevice.PlayOneShotWC(aud_Numbers[timeLeft]);

		yield return new WaitForSecondsRealtime(0.75f);

		audioDevice.PlayOneShotWC(aud_MinutesLeft);
		
		if (timesUp)
			audioQueue.Queue(aud_TimesUp);
	}

	protected override void FixedUpdate()
	{
        base.FixedUpdate();

		// For 10 fixed frames after each stomp she moves at speed, or speed / 1.5 in the flood.
		// She keeps that speed only when angry and stopped.
		if (moveFrames > 0)
		{
			moveFrames--;
			if (!inFlood)
				Speed = speed;
			else
				Speed = speed / 1.5f;
		}
		else if (!angry || !stop)
			Speed = 10f;

		// After a meeting or pass, she ignores the player for 90 seconds of FixedUpdate time
		// before chasing again.
		if (metPlayer && !meeting && !count && !targetPlayer)
		{
			if (Cooldown > 0)
			{
				Cooldown -= Time.deltaTime;
			}
			else
			{
				Cooldown = 0f;
				metPlayer = false;
				targetPlayer = true;
			}
			
		}

		if (ForceRun > 0)
		{
			ForceRun -= Time.deltaTime;
		}

		var dir = player.position - transform.position;

		bool seesPly = IsInSameFloor() && !GameManager.player.isInvisible && GameManager.player.NoFacultyAlert <= 0f && Physics.Raycast(transform.position + (Vector3.up * 2f), dir, out RaycastHit checkCast, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore) && checkCast.transform.tag == "Player";

		if (seesPly && targetPlayer && !IsFlatten)
		{
            if (!db && !angry)
                stompSound.PlayOneShotWC(aud_there);

            db = true;
			TargetPlayer();
		}
		else if (!wandering)
			db = false;

		// Meeting happens once per cooldown. With a pass she simply stops targeting; otherwise the
		// class reminder sequence starts.
		if (seesPly && !IsFlatten && (transform.position - player.position).magnitude <= 15 && !metPlayer)
		{
			metPlayer = true;
			Cooldown = 90;
			if (ps.PlayerHasPass())
			{
				targetPlayer = false;
				gameController.UsePass();
            }
			else
				StartCoroutine(MeetClass());
		}
	}

	public void Scream()
	{
		targetPlayer = false;

		audioDevice.PlayOneShotWC(aud_Scream);

		StartCoroutine(AngryTimer());
	}

	void ResetWanderClass()
	{
		wanderingInClass = false;
		wanderPoints = 0;
	}

    protected override void OnFlatten()
    {
		db = false;
        stompSound.pitch = audioDevice.pitch;
    }

    protected override void OnUnflatten()
    {
        stompSound.pitch = audioDevice.pitch;
    }

    void WanderClass()
	{
		wanderingInClass = true;
		// Rounding a float range picks a whole index. With 5 targets, Range(0, 4) rounds to 0 to
		// 4.
		ClearTargetsAndSetTarget(wanderTargets[Mathf.RoundToInt((Random.Range(0f, wanderTargets.Length - 1)))].position);

		wanderPoints++;
		// After more than 8 classroom points she leaves, unless a countdown or anger is holding
		// her there.
		if (wanderPoints > 8 && !keepWandering)
			Wander();
	}

	IEnumerator MeetClass()
	{
		meeting = true;
		targetPlayer = false;
		stop = true;
		audioQueue.Queue(aud_reminder);

		// Rounds to a whole 4 to 9, used both for the spoken number and as the countdown in
		// minutes.
		int random = Mathf.RoundToInt(UnityEngine.Random.Range(4f, 9f)); 
		audioQueue.Queue(aud_Numbers[random]);

		yield return new WaitForSecondsRealtime(aud_reminder.length + 0.75f);

		audioDevice.PlayOneShotWC(aud_Minutes);
		audioQueue.Queue(aud_map);

		yield return new WaitForSecondsRealtime(1.5f);

		WanderClass();

		keepWandering = true;
		time = random * 60;
		count = true;
		stop = false;

		yield return new WaitForSeconds(1.2f);
		meeting = false;
		yield break;
	}

	public void Teleport(Vector3 pos)
    {
		agent.Warp(pos);
    }

	IEnumerator AngryTimer()
	{
		WanderClass();
		keepWandering = true;

		while (audioDevice.isPlaying || audioQueue.audioInQueue > 0) yield return null;

		angry = false;
		Speed = speed;
		sprite.sprite = normalSprite;
		audioQueue.Queue(aud_dismiss);
		
		targetPlayer = false;
		stop = false;
		keepWandering = false;
		screaming = false;

		Wander();
    }

	string GetTimer()
	{
		string timeMin;
		float minutes = timeMinutes;
		float seconds = timeSeconds;

		// A ceiling of 60 seconds rolls over into the next minute, so the display never shows :60.
		if (seconds > 59)
		{
			seconds = 0;
			minutes += 1;
		}

		string timeString1 = minutes.ToString();

		if (seconds < 10)
		{
			timeMin = "0" + seconds.ToString();
		}
		else
		{
			timeMin = seconds.ToString();
		}

		return timeString1 + ":" + timeMin;
	}

	void Wander()
	{
		ResetWanderClass();
		wanderer.GetNewTarget();
		SetTarget(wanderTarget.position);
		
		wandering = true;
	}

	void SetDestination(Vector3 location)
	{
		SetTarget(location);

		wandering = false;
	}

	public void TargetPlayer()
	{
		// Clients that are neither the main player nor the Baldi role only send the player
		// position to the others and do not path themselves.
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi && !MultiplayerManager.instance.isMainPlayer)
		{
			MultiplayerManager.instance.client.SendAsUDP(5, Photon.Realtime.ReceiverGroup.Others, new object[] { "Mrs Pomp", SchoolSaves.Utils.ToFloat(player.position) });
			wandering = false;
			return;
		}

		ClearTargetsAndSetTarget(player.position);
		wandering = false;
	}

	public void TargetAnotherPlayer(Vector3 Position)
	{
		ClearTargetsAndSetTarget(Position);
		wandering = false;
		// ForceRun gives 2 seconds of fast stomps and stops the stuck check from retargeting.
		ForceRun = 2f;
	}

	public float speed; //movement speed
	public Transform classRoom;
	public Animator stompAnim;
	public AudioClip stomp;
	public AudioClip aud_Minutes;
	public AudioClip aud_Scream;
	public AudioClip aud_MinutesLeft;
	public AudioClip inTime;
	public float timeToMove;
	public float playerTargetWaitTime;
	public float waitTime;
	public bool db, targetPlayer, metPlayer;
	float moveFrames;
	
	bool inFlood;
	public PlayerScript ps;
	public Transform player;
	public Transform wanderTarget;
	public AILocationSelectorScript wanderer;
	public bool wandering;
	public bool stopTimer;
	AudioSource audioDevice;
	NavMeshAgent agent;
	public AudioClip aud_dismiss;
	public AudioClip aud_TimesUp;
	public AudioClip aud_reminder;
	public AudioQueueScript audioQueue;

	public GameControllerScript gameController;

	Vector3 previous;

	void Move()
	{
		stompAnim.SetTrigger("stomp");
		stompSound.PlayOneShot(stomp);
		// If she has not moved since the previous stomp, she is treated as stuck and gets a new
		// wander or classroom target.
		if (transform.position == previous && ForceRun <= 0)
		{
			if (!wanderingInClass)
				Wander();
			else
				WanderClass();
		}
		moveFrames = 10;
		if (db || angry || ForceRun > 0)
		{
			// Chasing, angry or forced stomps come faster and add 40 to speed. Anger shortens the
			// wait by another 0.1 second.
			timeToMove = playerTargetWaitTime - (angry ? 0.1f : 0f);
			speed = regularSpeed + 40;
		}
		else
		{
			timeToMove = waitTime;
			speed = regularSpeed;
		}
		previous = transform.position;
	}

	void OnTriggerEnter(Collider other) //checks arrival at classroom
	{
		// Matched by object name. Entering the classroom starts the in-class wander once.
		if (other.transform.name == "Pomp Class" && !wanderingInClass)
		{
			WanderClass();
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.transform.name == "Flood")
		{
			inFlood = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.transform.name == "Flood")
		{
			inFlood = false;
		}
	}
}
