using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Has two roles, chosen by `B`, and both only run in the local 3 AM hour unless `test` is set.
/// Otherwise they load "MainMenu". With `B` false, it plays `audioDevice` and closes the app when
/// the audio stops. With `B` true, it closes the app after 2.5 seconds and clears
/// `PlacefaceJumpscare`. While that flag is set, a non-`B` instance activates `G` and hides its
/// parent in Awake.
/// </summary>
public class threeAMJumpscare : MonoBehaviour
{
	private void Awake()
	{
		if (threeAMJumpscare.PlacefaceJumpscare && !this.B)
		{
			this.G.SetActive(true);
			base.transform.parent.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		if (threeAMJumpscare.PlacefaceJumpscare && !this.B)
		{
			return;
		}
		if (this.B)
		{
			// `Hour` runs 0 to 23, so this allows 3:00 to 3:59.
			if (DateTime.Now.Hour != 3 && !this.test)
			{
				SceneManager.LoadScene("MainMenu");
				return;
			}
			// Listener volume set to 2, twice the default of 1.
			AudioListener.volume = 2f;
			return;
		}
		else
		{
			if (DateTime.Now.Hour != 3 && !this.test)
			{
				SceneManager.LoadScene("MainMenu");
				return;
			}
			AudioListener.volume = 2f;
			this.audioDevice.Play();
			return;
		}
	}

	private void Update()
	{
		if (this.B)
		{
			this.Duration += Time.deltaTime;
			if (this.Duration >= 2.5f)
			{
				ApplicationConfigure.closeApplication();
				threeAMJumpscare.PlacefaceJumpscare = false;
				return;
			}
		}
		else
		{
			int hour = DateTime.Now.Hour;
			// Closes once the audio is no longer playing. If the hour has moved past 3 and `test`
			// is off, it stays open.
			if (!this.audioDevice.isPlaying && (hour == 3 || this.test))
			{
				ApplicationConfigure.closeApplication();
			}
		}
	}

	public AudioSource audioDevice;

	public bool test;

	public static bool PlacefaceJumpscare;

	public bool B;

	public GameObject G;

	private float Duration;
}
