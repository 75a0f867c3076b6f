/*
 * Plays the door-closing sound once, on the first frame a Player-tagged collider is inside the
 * trigger, and calls SayHi on a TutorBaldi if one exists.
 */
using System;
using UnityEngine;

public class DoorLockScript : MonoBehaviour
{
	public AudioSource doorClose;

	public bool played;

	private void OnTriggerStay(Collider other)
	{
		if (!this.played && other.tag == "Player")
		{
			this.doorClose.Play();
			this.played = true;
			if (UnityEngine.Object.FindObjectOfType<TutorBaldi>())
			{
				UnityEngine.Object.FindObjectOfType<TutorBaldi>().SayHi();
			}
			// A player behind z -8 is pulled forward so that z is no lower than -15.
			if (other.transform.position.z < -8f)
			{
				other.transform.position = new Vector3(other.transform.position.x, other.transform.position.y, Mathf.Clamp(other.transform.position.z, -15f, 15f));
			}
		}
	}
}
