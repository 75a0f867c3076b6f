/*
 * Each time the object is enabled, the music unmutes with probability Chance (0 to 1); disabling
 * the object mutes it.
 */
using System;
using UnityEngine;

public class LoadingBeats : MonoBehaviour
{
	private void OnEnable()
	{
		if (UnityEngine.Random.Range(0f, 1f) <= this.Chance)
		{
			this.Music.mute = false;
		}
	}

	private void OnDisable()
	{
		this.Music.mute = true;
	}

	public float Chance;

	public AudioSource Music;
}
