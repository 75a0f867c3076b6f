/*
 * Drives a character's animator. `SayHi` waves once and plays the parent's audio. Update sets the
 * "Talking" bool: it follows `BaldiTV` while that plays, and otherwise follows the timed lip-sync
 * window chosen by `Prize` or `Prize_Notebook2`.
 */
using UnityEngine;

public class TutorBaldi : MonoBehaviour
{
	private void Start()
	{
		this.animator = base.GetComponent<Animator>();
		// In hide-and-seek mode the wave plays at start and `SaidHi` blocks any later `SayHi`,
		// including its sound.
		if (Settings.GetString("CurrentMode", "") == "hideAndSeekGame")
		{
			this.animator.SetTrigger("Wave");
			this.SaidHi = true;
		}
	}

	public void SayHi()
	{
		if (this.SaidHi || !base.isActiveAndEnabled)
		{
			return;
		}
		this.animator.SetTrigger("Wave");
		this.SaidHi = true;
		base.GetComponentInParent<AudioSource>().Play();
		if (Object.FindObjectOfType<GameControllerScript>().HookManager != null)
		{
			// Overwrites the first entry, so `ExcludedObjects` needs at least one element.
			Object.FindObjectOfType<GameControllerScript>().HookManager.ExcludedObjects[0] = "DOOR_IS_NOW_LOCKED";
		}
	}

	private void Update()
	{
		if (this.IsPlayingOnTV)
		{
			this.animator.SetBool("Talking", true);
			// When the TV stops, talking ends and no time is added that frame.
			if (!this.TV.IsPlaying)
			{
				this.IsPlayingOnTV = false;
				this.animator.SetBool("Talking", false);
				return;
			}
		}
		else
		{
			if (this.TV.IsPlaying)
			{
				this.animator.SetBool("Talking", true);
				this.IsPlayingOnTV = true;
				return;
			}
			if (this.say_2)
			{
				// Unscaled time multiplied by the "TimeSpeed" setting: at 0.5, two real seconds
				// add 1.0. Talking windows are 0.01 to 1.44 and 3.84 to 4.1.
				this.time += Time.unscaledDeltaTime * Settings.GetFloat("TimeSpeed", 0f);
				if ((this.time >= 0.01f && this.time < 1.44f) || (this.time >= 3.84f && this.time < 4.1f))
				{
					this.animator.SetBool("Talking", true);
					return;
				}
				this.animator.SetBool("Talking", false);
				return;
			}
			else if (this.say)
			{
				this.time += Time.unscaledDeltaTime * Settings.GetFloat("TimeSpeed", 0f);
				// Talking windows are 2.11 to 7.71 and 8.97 to 23.91.
				if ((this.time >= 2.11f && this.time < 7.71f) || (this.time >= 8.97f && this.time < 23.91f))
				{
					this.animator.SetBool("Talking", true);
					return;
				}
				this.animator.SetBool("Talking", false);
			}
		}
	}

	public void Prize()
	{
		// Does nothing while a `BirthdayBash` instance exists. `time` is not reset, so the
		// schedule reads whatever time has already accumulated.
		if (BirthdayBash.Instance != null)
		{
			return;
		}
		this.say = true;
		this.say_2 = false;
	}

	public void Prize_Notebook2()
	{
		if (BirthdayBash.Instance != null)
		{
			return;
		}
		this.say = false;
		this.say_2 = true;
	}

	private Animator animator;

	private float time;

	private bool say;

	private bool say_2;

	public bool SaidHi;

	[SerializeField]
	private BaldiTV TV;

	private bool IsPlayingOnTV;
}
