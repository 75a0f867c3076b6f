/*
 * Runs a fixed blower that shows its sprite and loops a blowing sound after a random 20–100 second
 * countdown, which pauses while a Player or NPC stands in its trigger. While it blows, each frame
 * drains the attached fire's timer. Touching it while it blows stops it, plays the pah clip and
 * restarts the countdown.
 */
using System;
using System.Collections;
using UnityEngine;

public class CloudyCopterCampingScript : MonoBehaviour
{
	private void Start()
	{
		StartCoroutine(TimeToBlow());
	}

	private void Update()
	{
		if (blowing)
		{
			if (!fire.fireDied)
			{
				// This adds a drain of three times frame time to the fire's timer each frame while
				// fireDied is false.
				fire.timer -= Time.deltaTime * 3f;
				return;
			}
			// Once the fire has died, the sprite hides and the sound stops looping, but blowing
			// stays true.
			sprite.SetActive(false);
			audioDevice.loop = false;
		}
	}

	private IEnumerator TimeToBlow()
	{
		timeToBlowTime = UnityEngine.Random.Range(20f, 100f);
		while (timeToBlowTime > 0)
		{
			if (!playerOnTrigger)
				timeToBlowTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(Blow());
		yield break;
	}

	private IEnumerator Blow()
	{
		sprite.SetActive(true);
		blowing = true;
		audioDevice.clip = blow;
		audioDevice.loop = true;
		audioDevice.Play();
		yield break;
	}

	private void OnTriggerStay(Collider other)
	{
		if ((other.transform.tag == "Player" || other.transform.tag == "NPC") & blowing)
		{
			blowing = false;
			sprite.SetActive(false);
			audioDevice.Stop();
			audioDevice.PlayOneShotWC(pah);
			StartCoroutine(TimeToBlow());
			return;
		}
		if ((other.transform.tag == "Player" || other.transform.tag == "NPC") & !blowing)
		{
			// Set only when not blowing, so right after a stop, a body still inside sets it on the
			// next stay event and pauses the new countdown until it leaves.
			playerOnTrigger = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if ((other.transform.tag == "Player" || other.transform.tag == "NPC") & !blowing)
		{
			playerOnTrigger = false;
		}
	}

	public float timeToBlowTime;

	public AudioSource audioDevice;

	public AudioClip blow;

	public AudioClip pah;

	public GameObject sprite;

	public FireScript fire;

	public bool blowing;

	private bool playerOnTrigger;
}
