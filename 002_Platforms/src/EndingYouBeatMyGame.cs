/*
 * Runs a closing ending scene. Start moves the player to a fixed spot, hides the HUD, and clears
 * items, characters, music and fog. Update waits for the elevator sound, then starts the music and
 * plays eight voice lines on a fixed schedule. Between 25 and 35 seconds in, a two-second glitch
 * flashes colors and sprites, after which the scene goes black, an audio stutter plays and the
 * main-menu loader appears.
 */
using System.Collections;
using Unity.VisualScripting;
using UnityEngine;

public class EndingYouBeatMyGame : MonoBehaviour
{
	public bool StartMusic;
	private float Duration;
	private AudioSource Music;
    [SerializeField]
    private AudioSource Baldi;
    [SerializeField]
    private SpriteRenderer BaldiSprite;
    [SerializeField]
    private Sprite[] BaldiSprites = new Sprite[2];
    [SerializeField]
    private AudioClip[]  BaldiSays;
    private int BaldiSaysCount;
	private PlayerScript player;
	private GameControllerScript gc;
	[SerializeField]
	private AudioSource ElevatorSound;
	/// <summary>
	/// Seconds into the music when the glitch begins; for example, a roll of 30 gives a glitch from
	/// 30 to 32 seconds.
	/// </summary>
	private float GlitchTime;
	/// <summary>
	/// Countdown to the next ambient light change during the glitch.
	/// </summary>
	private float LightingChange;
	/// <summary>
	/// Index of the next line the glitch plays; it wraps around BaldiSays.
	/// </summary>
	private int GlitchCount;
	public GameObject loadMainMenu;

	private void Start()
	{
		Camera.main.fieldOfView = 60f;
		player = GameObject.Find("Player").GetComponent<PlayerScript>();
		player.transform.position = new Vector3(-754f, 4f, -55f);
		player.SetPosition(new Vector3(-754f, 4f, -55f));
		player.SetRotation(Quaternion.Euler(new Vector3(0f, 180f, 0f)));
		player.SetHudOff();
		gc = FindObjectOfType<GameControllerScript>();
		if (gc.schoolMusic.isPlaying)
		{
			gc.schoolMusic.Stop();
		}
		gc.SetAllCharacters(false);
		gc.EnableExitMode(false);
		for (int i = 0; i < 6; i++)
		{
      gc.LoseItem(i);
    }
		gc.GetComponent<AudioSource>().mute = true;
		gc.GetComponent<AudioSource>().Stop();
		gc.StopNoise();
		gc.GetComponent<FogScript>().stopFog = true;
		RenderSettings.fog = false;
		RenderSettings.fogDensity = 0;
		Music = GetComponent<AudioSource>();
		Music.PlayOneShot(gc.aud_Switch, 1);
		GlitchTime = UnityEngine.Random.Range(25f, 35f);
	}

    private void Update()
    {
        // Set every frame so the player can't sprint and walks at a fixed speed.
        player.stamina = 0f;
        player.walkSpeed = 10f;
        if (StartMusic)
        {
            // Duration is exactly 0 only before the first increment, so the music starts once.
            if (Duration == 0)
            {
                Music.Play();
            }
            Duration += Time.deltaTime;
            // The else-if chain plays at most one line per frame, in order, so it needs at least
            // eight clips. The last line is due at 15.615 seconds, before the earliest glitch at
            // 25.
            if (BaldiSaysCount == 0 && Duration >= 1.25f)
            {
                Baldi.PlayOneShotWC(BaldiSays[BaldiSaysCount]);
                BaldiSaysCount++;
            }
            else if (BaldiSaysCount == 1 && Duration >= 3.375f)
            {
                Baldi.PlayOneShotWC(BaldiSays[BaldiSaysCount]);
                BaldiSaysCount++;
            }
            else if (BaldiSaysCount == 2 && Duration >= 5.375f)
            {
                Baldi.PlayOneShotWC(BaldiSays[BaldiSaysCount]);
                BaldiSaysCount++;
            }
            else if (BaldiSaysCount == 3 && Duration >= 7.375f)
            {
                Baldi.PlayOneShotWC(BaldiSays[BaldiSaysCount]);
                BaldiSaysCount++;
            }
            else if (BaldiSaysCount == 4 && Duration >= 9.5f)
            {
                Baldi.PlayOneShotWC(BaldiSays[BaldiSaysCount]);
                BaldiSaysCount++;
            }
            else if (BaldiSaysCount == 5 && Duration >= 11.5f)
            {
                Baldi.PlayOneShotWC(BaldiSays[BaldiSaysCount]);
                BaldiSaysCount++;
            }
            else if (BaldiSaysCount == 6 && Duration >= 13.625f)
            {
                Baldi.PlayOneShotWC(BaldiSays[BaldiSaysCount]);
                BaldiSaysCount++;
            }
            else if (BaldiSaysCount == 7 && Duration >= 15.615f)
            {
                Baldi.PlayOneShotWC(BaldiSays[BaldiSaysCount]);
                BaldiSaysCount++;
            }
            if (Duration < 20)
            {
                BaldiSprite.sprite = Baldi.isPlaying ? BaldiSprites[1] : BaldiSprites[0];
            }

            if (Duration >= GlitchTime)
            {
                if (Duration < GlitchTime + 2)
                {
                    // Inside the glitch window this branch returns early, so nothing below it runs
                    // until the window ends.
                    BaldiSprite.color = UnityEngine.Random.ColorHSV(0f, 1f, 1f, 1f, 1f, 1f, 1f, 1f);
                    // The ambient light changes about every half second, while the sprite tint
                    // changes every frame.
                    if (LightingChange <= 0f)
                    {
                        LightingChange = 0.5f;
                        RenderSettings.ambientLight = UnityEngine.Random.ColorHSV(0f, 1f, 0.75f, 1f, 1f, 1f, 1f, 1f);
                    }
                    else
                    {
                        LightingChange = LightingChange - Time.deltaTime;
                    }
                    SwitchSprites();
                    return;
                }
                else if (BaldiSaysCount == 8)
                {
                    // Runs once after the glitch window, because BaldiSaysCount moves from 8 to 9.
                    BaldiSprite.color = Color.black;
                    RenderSettings.ambientLight = Color.black;
                    BaldiSaysCount = 9;
                    gc.CM.DestroyAllCaptions(false);
                    StartCoroutine(CrashSound());
                    GameObject.Find("MobileControls").SetActive(false);
                    loadMainMenu.SetActive(true);
                    // The achievement is earned only when the voice AudioSource object is named
                    // DRREFLEXXX.
                    if (Baldi.name == "DRREFLEXXX")
                    {
                        AchievementManager.Instance.Earn(Achievements.REFLEXGLITCH, true);
                    }
                }
            }
        }
        else if (ElevatorSound.isPlaying)
        {
            StartMusic = true;
        }
    }
    private void SwitchSprites()
    {
        // Called on every glitch frame, so the sprite flips each frame and a line plays every
        // second frame, at a random local z between -14 and 14.
        BaldiSprite.sprite = BaldiSprite.sprite == BaldiSprites[0] ? BaldiSprites[1] : BaldiSprites[0];
        if (BaldiSprite.sprite == BaldiSprites[1])
        {
            Baldi.transform.localPosition = new Vector3(0f, 1.75f, UnityEngine.Random.Range(-14f, 14f));
            Baldi.PlayOneShotWC(BaldiSays[GlitchCount]);
            GlitchCount++;
            if (GlitchCount >= BaldiSays.Length)
            {
                GlitchCount = 0;
            }
        }
    }
    IEnumerator CrashSound()
    {
        Baldi.Stop();
        Baldi.clip = BaldiSays[UnityEngine.Random.Range(0, BaldiSays.Length)];
        Baldi.Play();
        // Pins playback to one random point for five real-time seconds, so the clip keeps
        // restarting there and stutters.
        float audioTime = UnityEngine.Random.Range(0f, Baldi.clip.length);
        Baldi.time = audioTime;
        float time = 5f;
        while (time > 0f)
        {
            time -= Time.unscaledDeltaTime;
            Baldi.time = audioTime;
            Baldi.transform.localPosition = new Vector3(0f, 1.75f, UnityEngine.Random.Range(-14f, 14f));
            yield return null;
        }
        Baldi.Stop();

        yield break;
    }
}
