/*
 * Runs a scripted ending as a stage machine, with `Stage` moving from 1 to 5. Start shuts down
 * normal play: daylight, characters, events, captions, minimap, HUD, music, fog, items and the
 * environment all go, and the player is teleported. When the player enters this trigger,
 * `TimeStage1` closes the elevator and swaps the maze for the park. Walking past an x threshold
 * starts `FadeToBlackToNext`, which shows the wedding. The public `Next` moves the player to the
 * last area. Closing the last notebook then pays the reward and loads "Starter". `NoCheating` runs
 * every frame alongside all of this.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class TheWeirdestEndingEver : MonoBehaviour
{
	private void Start()
	{
		Object.FindObjectOfType<Daylight>().Stop();
		Camera.main.fieldOfView = 60f;
		player = GameObject.Find("Player").GetComponent<PlayerScript>();
		// The transform and the player script's own position are both set to the same point.
		player.transform.position = new Vector3(-755f, 4f, -55f);
		player.SetPosition(new Vector3(-755f, 4f, -55f));
		player.SetRotation(Quaternion.Euler(new Vector3(0f, 180f, 0f)));
		gc = Object.FindObjectOfType<GameControllerScript>();
		CheatMenu = gc.cheatConsole;
		gc.SetAllCharacters(false);
		gc.EnableExitMode(false);
		gc.CM.DestroyAllCaptions(false);
		gc.cheatingConsole.schoolEventSystem.StopEventNOW();
		gc.cheatingConsole.schoolEventSystem.PauseRandomEvents();
		Minimap.enabled = false;
		Minimap.miniAnim.gameObject.SetActive(false);
		MinimapCamera.enabled = false;
		StartCoroutine(NoCheating());
		foreach (GameObject hudElement in this.HUDElements)
		{
			hudElement.SetActive(false);
		}
		gc.GetComponent<AudioSource>().mute = true;
		gc.GetComponent<AudioSource>().Stop();
		gc.StopNoise();
		gc.schoolMusic.mute = true;
		gc.GetComponent<FogScript>().stopFog = true;
		// Clears item slots 0 through 5.
		for (int i = 0; i < 6; i++)
		{
			gc.LoseItem(i);
		}
		RenderSettings.fog = false;
		RenderSettings.fogDensity = 0f;
		// An inspector-assigned source is kept. A new one is routed to the ambience mixer group
		// when an `InputManager` exists, and to the default output otherwise.
		if (audioDevice == null)
		{
			audioDevice = base.gameObject.AddComponent<AudioSource>();
			audioDevice.outputAudioMixerGroup = ((InputManager.instance != null) ? InputManager.instance.AAmbience : null);
		}
		audioDevice.PlayOneShot(gc.aud_Switch);
		GameObject.Find("Environment").SetActive(false);
	}

	private void Update()
	{
		// These values are reapplied every frame, so stamina and speeds stay fixed for the whole
		// ending.
		player.useStamina = true;
		player.walkSpeed = 10f;
		player.runSpeed = 16f;
		// For the first second of stage 1 the HUD is hidden again each frame. `time` only advances
		// here.
		if (Stage == 1 && time < 1f)
		{
			time += Time.deltaTime;
			foreach (GameObject hudElement in this.HUDElements)
			{
				hudElement.SetActive(false);
			}
		}
		if (Stage == 2)
		{
			if (Notebook.isUp)
			{
				// Once "{GOAL}" is replaced, later calls find no placeholder. The shown time is
				// therefore fixed on the first frame the notebook is up.
				Notebook.questions[3] = Notebook.questions[3].Replace("{GOAL}", GetNextGoalTime());
			}
			else if (player.transform.position.x <= -322.5582f)
			{
				Stage = 3;
				StartCoroutine(FadeToBlackToNext());
			}
		}
		// A `timeScale` of zero means paused, so the ending only completes once play resumes with
		// the last notebook closed.
		if (Stage == 4 && Time.timeScale != 0f && !LastNotebook.isUp)
		{
			Stage = 5;
			Debug.Log("ENDING FINISHED FINALLY!");
			// The reward applies only while the achievement is unearned. A balance of 4,000,000
			// becomes 14,000,000. A balance of 6,000,000 gets no coins, but the achievement is
			// still granted.
			if (!AchievementManager.Instance.HasEarned((int)Achievements.HardestAndGoodReward))
			{
				if (CoinSaveSystem.Load() <= 5000000)
				{
					CoinSaveSystem.Save(CoinSaveSystem.Load() + 10000000, true);
				}
				AchievementManager.Instance.Earn(Achievements.HardestAndGoodReward, true);
			}
			SceneManager.LoadScene("Starter");
		}
	}

	/// <summary>
	/// Rounds the clock down to the hour, then steps in 5-minute slots until one is at least 2
	/// minutes away. At 10:37:20 this gives 10:40. At 10:38:30, 10:40 is too close, so it gives
	/// 10:45. The text uses the current culture's short time format.
	/// </summary>
	private string GetNextGoalTime()
	{
		DateTime now = DateTime.Now;
		DateTime goalTime = DateTime.Now.AddMinutes(-now.Minute);
		goalTime = goalTime.AddSeconds(-now.Second);
		goalTime = goalTime.AddMilliseconds(-now.Millisecond);
		while (now > goalTime.AddMinutes(-2.0))
		{
			goalTime = goalTime.AddMinutes(5.0);
		}
		return goalTime.ToShortTimeString();
	}

	private void OnTriggerEnter(Collider other)
	{
		// `TimeStage1` sets `Stage` to 2 immediately, so entering the trigger again does nothing.
		if (other.name == "Player" && Stage == 1)
		{
			StartCoroutine(TimeStage1());
		}
	}

	private IEnumerator NoCheating()
	{
		// Loops once per frame for as long as the component runs. Each time it hides the cheat
		// menu and clears the console flag. If the console was open, it restores the reticle and
		// the locked mouse. In stage 3 before the goal time, it also plays a clip.
		for (;;)
		{
			CheatMenu.SetActive(false);
			if (gc.cheatConsoleActive)
			{
				if (Stage == 3 && DateTime.Now < GoalScript.Goal)
				{
					audioDevice.PlayOneShotWC(this.DarkSky_NoClip);
				}
				gc.reticle.SetActive(true);
				gc.LockMouse();
			}
			gc.cheatConsoleActive = false;
			yield return null;
		}
	}

	/// <summary>
	/// Switches the wedding area for the last area and sets stage 4, which arms the completion
	/// check in Update.
	/// </summary>
	public void Next()
	{
		Wedding.SetActive(false);
		LastArea.SetActive(true);
		Stage = 4;
		player.transform.position = new Vector3(-755f, 4f, 65f);
		player.SetPosition(new Vector3(-755f, 4f, 65f));
		player.SetRotation(Quaternion.Euler(new Vector3(0f, 0f, 0f)));
	}

	private IEnumerator TimeStage1()
	{
		Stage = 2;
		Elevator1.Elevator.PlayOneShotWC(this.CloseSound_Old);
		Elevator1.Anim.SetTrigger("close");
		// The elevator timer matches the 5-second wait below.
		Elevator1.Timer = 5f;
		yield return new WaitForSeconds(5f);
		Maze.SetActive(false);
		Park.SetActive(true);
		yield break;
	}

	private IEnumerator FadeToBlackToNext()
	{
		Stage = 3;
		Elevator1.gameObject.SetActive(false);
		Park.SetActive(false);
		Camera.main.clearFlags = CameraClearFlags.SolidColor;
		RenderSettings.ambientLight = Color.black;
		// The HUD root is taken as the parent of the first HUD element, so `HUDElements` must not
		// be empty.
		GameObject HUD = this.HUDElements[0].transform.parent.gameObject;
		HUD.SetActive(false);
		// For one second the camera clears to a solid colour with black ambient light.
		yield return new WaitForSeconds(1f);
		RenderSettings.ambientLight = Color.white;
		Camera.main.clearFlags = CameraClearFlags.Skybox;
		HUD.SetActive(true);
		Wedding.SetActive(true);
		player.transform.position = new Vector3(-765f, 4f, 145f);
		player.SetPosition(new Vector3(-765f, 4f, 145f));
		player.SetRotation(Quaternion.Euler(new Vector3(0f, 90f, 0f)));
		HudScreenTextScript screenText = HUD.GetComponent<HudScreenTextScript>();
		RawImage screenImage = screenText.hudScreen.GetComponent<RawImage>();
		// Sets the screen tint to black while keeping its current alpha.
		screenImage.color = new Color(0f, 0f, 0f, screenImage.color.a);
		screenText.hudText.enableAutoSizing = true;
		screenText.hudText.fontSizeMin = 4f;
		screenText.hudText.fontSizeMax = 14f;
		yield break;
	}

	public AudioSource audioDevice;

	private PlayerScript player;

	private GameControllerScript gc;

	public EndingElevator Elevator1;

	[SerializeField]
	private AudioClip CloseSound_Old;

	[SerializeField]
	private AudioClip CloseSound;

	[SerializeField]
	private GameObject Maze;

	[SerializeField]
	private GameObject Park;

	[SerializeField]
	private GameObject Wedding;

	[SerializeField]
	private GameObject LastArea;

	public GameObject[] HUDElements;

	public GameObject CheatMenu;

	public MinimapScript Minimap;

	public Camera MinimapCamera;

	public NotebookScript Notebook;

	[SerializeField]
	private NotebookScript LastNotebook;

	[SerializeField]
	private AudioClip DarkSky_NoClip;

	/// <summary>
	/// 1 = waiting at elevator, 2 = park, 3 = fade/wedding, 4 = last area, 5 = finished.
	/// </summary>
	private int Stage = 1;

	private float time;
}
