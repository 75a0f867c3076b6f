/*
 * Drives a wandering NPC that, after a cooldown, walks to a randomly picked trigger point and,
 * when left idle there, returns to its spawn point. Blow sets a 15–30 second timer and loops the
 * blowing clip; when the timer runs out, Update disables the trigger's wind manager, stops the
 * sound and flees home. Update runs a state machine over cooldown, findingAreaToBlow, isBlowing
 * and timer. Halt, flattening and party attendance cut the wind phase short, and while
 * AttendingParty is set, FindAreaToBlow and FleeTo send it to the party instead.
 */
using System;
using UnityEngine;

public class CloudyCopter : NPC
{
	private void Start()
	{
        // The NPC is switched off in multiplayer sessions and when a BirthdayBash instance exists,
        // so none of the setup below runs.
        if (MultiplayerManager.isActive)
        {
            gameObject.SetActive(false);
            return;
        }

        if (BirthdayBash.Instance != null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // Remembered as the home position that FleeTo returns to after each outing.
        spawnArea = transform.position;
        if (!audioSource)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ACharacters : null;
			gameObject.AddComponent<AudioSourceSpeed>();
		}
		gc = FindObjectOfType<GameControllerScript>();
		cooldown = 30;
	}

	protected override void Update()
	{
		base.Update();
        if (MultiplayerManager.isActive)
        {
            if (!MultiplayerManager.instance.isMainPlayer)
            {
                return;
            }
        }
		if (cooldown > 0)
		{
			// Cooldown drains at twice real time, so the 30 set in Start lasts about 15 seconds,
			// FleeTo's 15 about 7.5 and Halt's 45 about 22.5.
			cooldown -= (Time.deltaTime * 2);
		}
		else if (!isBlowing)
		{
			if (!findingAreaToBlow)
			{
				findingAreaToBlow = true;
				FindAreaToBlow();
			}
            else
            {
                // If the agent stays almost still for a full second while heading to a trigger, it
                // heads back to spawn and clears findingAreaToBlow, so a new trigger is picked
                // after the next cooldown.
                if (MyAgent.velocity.magnitude < 0.1f)
                {
                    idleTime += Time.deltaTime;
                    if (idleTime >= 1f)
                    {
                        FleeTo(spawnArea);
                        findingAreaToBlow = false;
                        idleTime = 0;
                    }
                }
                else
                {
                    idleTime = 0f;
                }
            }
		}
		else if (timer > 0)
		{
			timer -= Time.deltaTime;
		}
		else
		{
			cc_Trigger.WindManager.SetEnabled(false);
			FleeTo(spawnArea);
			isBlowing = false;
			audioSource.Stop();
		}
	}

	protected override void OnPartyHaveToAttend()
	{
		if (isBlowing)
			Halt();

		AttendParty();
	}

	protected override void OnFlatten()
	{
		if (isBlowing)
			Halt();
	}

    protected override void OnUnflatten()
    {
        if (isBlowing && cc_Trigger != null)
			cc_Trigger.WindManager.SetEnabled(true);
    }

	public void Halt()
	{
		cc_Trigger.WindManager.SetEnabled(false);
		cooldown = 45;
		isBlowing = false;
		timer = 0;
		audioSource.Stop();
		audioSource.PlayOneShotWC(pah);
	}

	private void FindAreaToBlow()
	{
		if (AttendingParty)
		{
			cooldown = 2;
			findingAreaToBlow = false;
			if (!OnPartyHavingFun)
				AttendParty();
			return;
		}

		Vector3 pos = CloudyCopterTriggers[Mathf.RoundToInt(UnityEngine.Random.Range(0f, CloudyCopterTriggers.Length - 1))].position;
		area = pos;
		SetTarget(pos);
	}

	public void FleeTo(Vector3 position)
	{
		if (AttendingParty)
		{
			cooldown = 2;
			findingAreaToBlow = false;
			if (!OnPartyHavingFun)
				AttendParty();
			return;
		}

		cooldown = 15;
		SetTarget(position);
	}

	public void Blow()
	{
		timer = UnityEngine.Random.Range(15f, 30f);
		isBlowing = true;
		findingAreaToBlow = false;
        idleTime = 0;
		audioSource.clip = blowing;
		audioSource.loop = true;
		audioSource.Play();
	}

	private GameControllerScript gc;

	public AudioSource audioSource;

	public AudioClip blowing;

	public AudioClip pah;

	public float timer;

	public float cooldown;

	public bool isBlowing;

	public bool findingAreaToBlow;

	public CC_Trigger cc_Trigger;

	public Transform[] CloudyCopterTriggers;

	public Vector3 area;

	[HideInInspector]
	public Vector3 spawnArea;

    private float idleTime = 0;
}
