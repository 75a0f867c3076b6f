/*
 * Runs the bad-ending scene. Start strips the game down to a walking player at a fixed spot, and
 * Update keeps stamina and speed pinned. Crossing z 30 fades to night once, with music, fog and
 * lit bulbs. Touching this trigger plays the end sound, then shows loadMainMenu after a real-time
 * wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class BadEndingScript : MonoBehaviour
{
    public AudioSource audioDevice;

    public AudioClip music;
    public AudioClip endSound;
    PlayerScript player;
	public GameObject loadMainMenu;
	public Material nightSky;
	public Gradient ColorTransition;
	public Transform Player;
	public GameObject Bulbs;
	public GameObject UnlitBulbs;

	bool IsNighttime = false;

	void Start()
    {
		FindObjectOfType<Daylight>().Stop();
		Camera.main.fieldOfView = 60;
		player = GameObject.Find("Player").GetComponent<PlayerScript>();
        player.transform.position = new Vector3(-784f, 4f, -55f);
        player.SetPosition(new Vector3(-784f, 4f, -55f));
        player.SetRotation(Quaternion.Euler(new Vector3(0, 180, 0)));
        player.SetHudOff();
        GameControllerScript gc = FindObjectOfType<GameControllerScript>();

        gc.SetAllCharacters(false);
        gc.EnableExitMode(false);
		gc.SetNoclip(false);
		gc.GetComponent<AudioSource>().mute = true;
		gc.GetComponent<AudioSource>().Stop();
		gc.StopNoise();
		gc.GetComponent<FogScript>().stopFog = true;
		for (int i = 0; i < 6; i++)
			gc.LoseItem(i);

		RenderSettings.fog = false;
		RenderSettings.fogColor = ColorTransition.Evaluate(0f);
		RenderSettings.fogDensity = 0;

		if (audioDevice == null)
        {
            audioDevice = gameObject.AddComponent<AudioSource>();
            // A fallback source goes to the ambience group when an InputManager exists, otherwise
            // to the default output.
            audioDevice.outputAudioMixerGroup = InputManager.instance ? InputManager.instance.AAmbience : null;
        }
		audioDevice.PlayOneShot(gc.aud_Switch, 1f);


		GameObject.Find("Environment").SetActive(false);
	}


	private void Update()
	{
		// These are set every frame, so any other script that changes stamina or walkSpeed is
		// overridden at once.
		player.stamina = 0f;
		player.walkSpeed = 10f;

		// IsNighttime makes the fade start only once, on the first frame the Player transform
		// reaches z 30.
		if (!IsNighttime && Player.position.z >= 30)
		{
			IsNighttime = true;
			NightTimeEnter();
        }
	}

	private void NightTimeEnter()
	{
		StartCoroutine(NighttimeFade());
	}

	IEnumerator NighttimeFade()
	{
		RenderSettings.skybox = nightSky;
		RenderSettings.fog = true;

		audioDevice.clip = music;
		audioDevice.loop = true;
		audioDevice.Play();
		audioDevice.volume = 0;

		float Val = 0f;
		// Val rises by scaled frame time, so the fade takes about one second; at Val 0.5 the
		// volume is 0.5 and the fog density is 0.035.
		while (Val < 1f)
		{
			Val += Time.deltaTime;
			if (Val > 1)
				Val = 1;
			audioDevice.volume = Val;
            RenderSettings.fogColor = ColorTransition.Evaluate(Val);
			RenderSettings.fogDensity = 0.07f * Val;
			yield return null;
		}
		UnlitBulbs.SetActive(false);
		Bulbs.SetActive(true);
	}


	private void OnTriggerEnter(Collider other)
	{
		if (other.name == "Player")
		{
			AudioSource playEnd = gameObject.AddComponent<AudioSource>();
            playEnd.outputAudioMixerGroup = InputManager.instance ? InputManager.instance.ASFX : null;
            playEnd.pitch = 0.5f * Settings.GetFloat("TimeSpeed");
			playEnd.PlayOneShot(endSound);
			StartCoroutine(EndDelay(endSound.length));
			if (player.gc.failedNotebooks >= player.gc.notebooks)
				AchievementManager.Instance.Earn(Achievements.CheatedEnding);
		}
	}

	IEnumerator EndDelay(float endDelay)
	{
		// Waits the clip length plus four seconds times TimeSpeed, so a 3 s clip at TimeSpeed 1
		// waits 7 s of real time.
		yield return new WaitForSecondsRealtime(endDelay + 4f * Settings.GetFloat("TimeSpeed"));
		audioDevice.Stop();
		GameObject.Find("MobileControls").SetActive(false);
		loadMainMenu.SetActive(true);
	}
}
