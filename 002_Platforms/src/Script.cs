/*
 * Plays audioDevice once when an object named Player enters the trigger and closes the application
 * after playback ends. SecondaryAudioNoise replaces the clip when a coin door sits under
 * Hall_NewRoom, or, on the object named Filename2, when a BB_SpoopBalloon exists; that Filename2
 * case also stores NULL_FirstTime as 1 before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Script : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (!this.audioDevice.isPlaying && this.played)
		{
			if (base.gameObject.name == "Filename2" && FindObjectOfType<BB_SpoopBalloon>())
			{
				Settings.SetInt("NULL_FirstTime", 1);
			}
			ApplicationConfigure.closeApplication();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.name == "Player" && !this.played)
		{
			if (this.SecondaryAudioNoise != null)
			{
				if (GameObject.Find("Hall_NewRoom") && GameObject.Find("Hall_NewRoom").GetComponentInChildren<SwingingDoorScript>() && GameObject.Find("Hall_NewRoom").GetComponentInChildren<SwingingDoorScript>().coinDoor)
				{
					this.audioDevice.clip = this.SecondaryAudioNoise;
				}
				if (base.gameObject.name == "Filename2" && FindObjectOfType<BB_SpoopBalloon>())
				{
					this.audioDevice.clip = this.SecondaryAudioNoise;
				}
			}
			this.audioDevice.Play();
			this.played = true;
		}
	}

	public AudioSource audioDevice;

	public AudioClip SecondaryAudioNoise;

	private bool played;
}
