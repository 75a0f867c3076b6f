/*
 * Runs an ending sequence. Start strips the scene down to the player in front of a hidden cast,
 * InitEnding plays the clip and animation, and Update loads the Starter scene once that clip
 * stops. Between 7.8 and 10.08 seconds after InitEnding, the stored rotations tick each frame and
 * a coroutine drives a glitch wave into the music manager's Intensity. When optimization is on,
 * the glitch is skipped and the rotation components are deleted from the start.
 */
using System;
using System.Collections;
using PitStop;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NullEndingScript : MonoBehaviour
{
	public AudioSource audioDevice;
	public AudioClip nullClip;
	public GameObject characters;
	public Animator NullAnim;
	private bool initEnding;
	[SerializeField]
	private NullRotation[] LastNULLRotations;
	private float time;
	private NullRotationManager Manager;
	private PlayerScript ps;
	private void Start()
	{
		Camera.main.fieldOfView = 60f;
		Camera.main.farClipPlane = 200f;
		Camera.main.clearFlags = CameraClearFlags.SolidColor;
		NullRotationManager schoolRhythm = NullManager.Instance.Music.SchoolRhythm;
		if (Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault))
		{
			base.StartCoroutine(DeleteRemaining());
		}
		this.Manager = schoolRhythm;
		// The manager's intensity starts at zero, and only GlitchLast raises it.
		schoolRhythm.Intensity = 0f;
		NullManager.Instance.transform.parent.gameObject.SetActive(false);
		ps = GameObject.Find("Player").GetComponent<PlayerScript>();
		ps.SetPosition(transform.position);
		ps.SetRotation(Quaternion.Euler(Vector3.zero));
		ps.SetHudOff();
		ps.gc.SetAllCharacters(false);
		ps.gc.EnableExitMode(false);
		ps.gc.GetComponent<AudioSource>().mute = true;
		ps.gc.GetComponent<AudioSource>().Stop();
		ps.gc.GetComponent<GameControllerScript>().StopNoise();
		ps.gc.GetComponent<FogScript>().stopFog = true;
		RenderSettings.fog = false;
		if (audioDevice == null)
		{
			audioDevice = base.gameObject.AddComponent<AudioSource>();
			audioDevice.outputAudioMixerGroup = (InputManager.instance != null) ? InputManager.instance.ACharacters : null;
		}
		GameObject.Find("Environment").SetActive(false);
	}
	private void Update()
	{
		// Forced every frame, so nothing else can restore stamina or change the walk speed during
		// the ending.
		ps.stamina = 0f;
		ps.walkSpeed = 10f;
		// Tests whether the ending clip has stopped, so a clip that is not playing when InitEnding
		// runs ends the scene on the next frame.
		if (initEnding && !audioDevice.isPlaying)
		{
			if (AchievementManager.Instance != null)
			{
				AchievementManager.Instance.Earn(Achievements.undefined, true);
			}
			SceneManager.LoadScene("Starter");
		}
		if (initEnding)
		{
			// Counted only after InitEnding, in unscaled time, so pausing or time scaling does not
			// delay the window.
			time += Time.unscaledDeltaTime;
			if (time >= 7.8f && time < 10.08f)
			{
				for (int i = 0; i < LastNULLRotations.Length; i++)
				{
					this.LastNULLRotations[i].Tick();
				}
				// The flag makes the coroutine start only once, although this window lasts many
				// frames.
				if (!this.InitEnding_Glitch)
				{
					this.InitEnding_Glitch = true;
					base.StartCoroutine(this.GlitchLast());
				}
			}
		}
	}
	private bool InitEnding_Glitch;
	private IEnumerator GlitchLast()
	{
		if (Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault))
			yield break;

		Manager.Multiplier = 1f;
		Manager.NegativeVal = 1f;
		// B is a small state machine. State 0 raises the intensity up to a threshold, and state 1
		// lowers it back to zero. States 2 and 3 mirror that swing below zero, and state 1 enters
		// state 2 only when GlitchTimer is at least 0.1.
		float GlitchIntensity = 0;
		float GlitchMultiplier = 0.25f;
		float GlitchTimer = 0.025f;
		int B = 0;
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.outputAudioMixerGroup = (InputManager.instance != null) ? InputManager.instance.ASFX : null;
		source.PlayOneShot(NullManager.Instance.NULL.GameOver);
		while (time < 10.08f)
		{
			GlitchMultiplier += Time.unscaledDeltaTime * 0.375f;
			if (B == 0)
			{
				GlitchIntensity += Time.unscaledDeltaTime * GlitchMultiplier;
				// The threshold grows with the multiplier. At the starting 0.25 it is 0.025 × (1 +
				// 0.05) = 0.02625.
				if (GlitchIntensity >= GlitchTimer * (1f + Mathf.Clamp(GlitchMultiplier * 0.2f, 0, 10f)))
				{
					B = 1;
				}
			}
			else if (B == 1)
			{
				GlitchIntensity -= Time.unscaledDeltaTime * GlitchMultiplier;
				if (GlitchIntensity <= 0f)
				{
					if (GlitchTimer >= 0.1f)
					{
						B = 2;
					}
					else
					{
						B = 0;
					}
				}
			}
			else if (B == 2)
			{
				GlitchIntensity -= Time.unscaledDeltaTime * GlitchMultiplier;
				if (GlitchIntensity <= GlitchTimer * (1f + Mathf.Clamp(GlitchMultiplier * 0.2f, 0, 10f)) * -1f)
				{
					B = 3;
				}
			}
			else if (B == 3)
			{
				GlitchIntensity += Time.unscaledDeltaTime * GlitchMultiplier;
				if (GlitchIntensity >= 0f)
				{
					B = 0;
				}
			}
			// The multiplier rises by 0.375 per second, so the wave's output grows as well as
			// speeding up.
			Manager.Intensity = GlitchIntensity * GlitchMultiplier;
			yield return null;
		}
		Manager.Multiplier = 0;
		Manager.Intensity = 0;
		for (int i = 0; i < LastNULLRotations.Length; i++)
		{
			this.LastNULLRotations[i].Tick();
		}
		source.Stop();
		Destroy(source);
		// Once the window ends, the rotation components are destroyed one per frame.
		base.StartCoroutine(DeleteRemaining());
		yield break;
	}
	private IEnumerator DeleteRemaining()
	{
		foreach (NullRotation c in LastNULLRotations)
		{
			Destroy(c);
			yield return null;
		}
	}
	public void InitEnding()
	{
		characters.SetActive(true);
		audioDevice.clip = nullClip;
		audioDevice.Play();
		NullAnim.SetTrigger("play");
		initEnding = true;
	}
}
