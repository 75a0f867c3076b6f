/*
 * Starts the soundTest coroutine and counts timer down each frame while it is positive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioTest : MonoBehaviour
{
	public AudioClip countdown;
	public AudioClip[] testNum = new AudioClip[10];

	float timer;

	// Start is called before the first frame update
	void Start()
	{
		StartCoroutine(soundTest());
	}

	void Update()
	{
		if (timer > 0f)
		{
			// When the game is paused deltaTime is zero, so unscaled time keeps the timer running.
			if (Time.deltaTime == 0f)
			{
				timer -= Time.unscaledDeltaTime;
			}
			else
			{
				timer -= Time.deltaTime;
			}
		}
	}

	IEnumerator soundTest()
	{
		yield break;
	}
}
