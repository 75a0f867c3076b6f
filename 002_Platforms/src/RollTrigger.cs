/*
 * Runs a hidden sequence: typing B, A, L, D, I, R, O and then L twice, or calling Roll three
 * times, plays rollSound while notebooks, characters, random events and lockdown doors are
 * suspended. Update advances stage by one matching key per frame. Once the roll starts, the
 * created AudioSource gates a timeline in which rollTime drives rollBaller, a second HUD text and
 * the notebook count. When the clip has played out, the saved state is put back and the component
 * removes itself.
 */
using System;
using Platforms;
using UnityEngine;

public class RollTrigger : MonoBehaviour
{
	/// <summary>
	/// The object may be switched off or destroyed here, so the keyboard sequence never runs with
	/// the Optimize setting on, in multiplayer, or when NullManager exists.
	/// </summary>
	private void Start()
	{
		this.player = PlatTools.GetPlatformPlayer();
		if (Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault))
		{
			base.gameObject.SetActive(false);
		}
		if (MultiplayerManager.isActive)
		{
			base.gameObject.SetActive(false);
		}
		if (NullManager.Instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// The third call shows the object again, since Start may have hidden it, and jumps straight to
	/// stage 9 so the next Update begins the roll.
	/// </summary>
	public void Roll()
	{
		this.mobileStage++;
		if (this.mobileStage == 3)
		{
			base.gameObject.SetActive(true);
			this.stage = 9;
		}
	}

	private void Update()
	{
		if (this.stage == 0 && Input.GetKeyDown(KeyCode.B))
		{
			this.stage++;
		}
		else if (this.stage == 1 && Input.GetKeyDown(KeyCode.A))
		{
			this.stage++;
		}
		else if (this.stage == 2 && Input.GetKeyDown(KeyCode.L))
		{
			this.stage++;
		}
		else if (this.stage == 3 && Input.GetKeyDown(KeyCode.D))
		{
			this.stage++;
		}
		else if (this.stage == 4 && Input.GetKeyDown(KeyCode.I))
		{
			this.stage++;
		}
		else if (this.stage == 5 && Input.GetKeyDown(KeyCode.R))
		{
			this.stage++;
		}
		else if (this.stage == 6 && Input.GetKeyDown(KeyCode.O))
		{
			this.stage++;
		}
		else if (this.stage >= 7 && this.stage < 9 && Input.GetKeyDown(KeyCode.L))
		{
			this.stage++;
		}
		else if (this.stage >= 9 && !this.rolled && !FindObjectOfType<GameControllerScript>().finaleMode && Time.timeScale != 0f)
		{
			// Returning here also skips the timeline below for this frame.
			if (MultiplayerManager.isActive)
			{
				return;
			}
			this.rolled = true;
			AchievementManager.Instance.Earn(Achievements.BaldiRolled, true);
			this.CreateAudioSource();
			this.audioDevice.clip = this.rollSound;
			this.audioDevice.Play();
			GameControllerScript gcs = FindObjectOfType<GameControllerScript>();
			if (gcs.schoolMusic.isPlaying)
			{
				FindObjectOfType<RandomEvent>().FadeMusicDown(gcs.schoolMusic);
			}
			this.notebooks = FindObjectsOfType<NotebookScript>();
			NotebookScript[] allNotebooks = this.notebooks;
			for (int i = 0; i < allNotebooks.Length; i++)
			{
				allNotebooks[i].gameObject.SetActive(false);
			}
			this.finalTime = this.rollSound.length;
			// The notebook count is saved before being zeroed so the finish step can restore it.
			this.currentNotebooks = gcs.notebooks;
			gcs.SetAllCharacters(false);
			gcs.notebookCount.text = "BaldiRolled!";
			FindObjectOfType<HudScreenTextScript>().ShowHudText(80f, this.text);
			gcs.baldiTutor.SetActive(false);
			gcs.notebooks = 0;
			ElevatorScript.SetElevatorMusicMute(true);
			FindObjectOfType<RandomEvent>().StopEventNOW();
			FindObjectOfType<RandomEvent>().PauseRandomEvents();
			FindObjectOfType<LockDownDoorMain>().lockDownDoorInstantAll(false);
		}
		else if (this.player.GetAnyButtonDown)
		{
			this.stage = 0;
		}
		// audioDevice is only created when the roll starts, so this timeline runs only after that;
		// unscaled time keeps it moving when timeScale changes.
		if (this.audioDevice != null)
		{
			this.rollTime += Time.unscaledDeltaTime;
			if (this.rollTime >= 29.5f && !this.rollBaller.enabled)
			{
				this.rollBaller.enabled = true;
			}
			if (this.rollTime >= 70f)
			{
				this.rollBaller.Colorize();
			}
			if (this.rollTime >= 80f && !this.opened)
			{
				this.opened = true;
				FindObjectOfType<HudScreenTextScript>().ShowHudText(133f, this.text2);
				FindObjectOfType<GameControllerScript>().notebooks = 2;
				FindObjectOfType<LockDownDoorMain>().lockDownDoorInstantAll(true);
			}
			// finalTime is the clip length, so restoring happens once the sound has played out;
			// Destroy removes this component but leaves the added AudioSource.
			if (this.rollTime >= this.finalTime && !this.finished)
			{
				this.finished = true;
				GameControllerScript gameControllerScript = FindObjectOfType<GameControllerScript>();
				gameControllerScript.notebooks = this.currentNotebooks;
				gameControllerScript.UpdateNotebookCount();
				gameControllerScript.SetAllCharacters(true);
				if (!gameControllerScript.spoopMode)
				{
					gameControllerScript.baldiTutor.SetActive(true);
					FindObjectOfType<RandomEvent>().FadeMusicUp(gameControllerScript.schoolMusic);
				}
				ElevatorScript.SetElevatorMusicMute(false);
				FindObjectOfType<RandomEvent>().ResumeRandomEvents();
				NotebookScript[] allNotebooks = this.notebooks;
				for (int i = 0; i < allNotebooks.Length; i++)
				{
					allNotebooks[i].gameObject.SetActive(true);
				}
				this.rollBaller.RevertEverything();
				UnityEngine.Object.Destroy(this);
			}
		}
	}

	private void CreateAudioSource()
	{
		this.audioDevice = base.gameObject.AddComponent<AudioSource>();
		this.audioDevice.outputAudioMixerGroup = ((InputManager.instance != null) ? InputManager.instance.AMusic : null);
	}

	private PlatPlayer player;

	public AudioClip rollSound;

	private int stage;

	private int mobileStage;

	private float finalTime;

	private float rollTime;

	private bool rolled;

	private AudioSource audioDevice;

	public NotebookScript[] notebooks;

	public RollBaller rollBaller;

	[TextArea]
	public string text;

	[TextArea]
	public string text2;

	private bool finished;

	private bool opened;

	private int currentNotebooks;
}
