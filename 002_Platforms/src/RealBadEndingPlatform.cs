/*
 * Stages a scripted ending: Start places the player 4 units above this platform facing 180° and
 * removes HUD, characters, music, items, fog and environment. Walking into the trigger summons
 * Baldi, and Update then runs a timeline on Duration until Baldi reaches the player and the ban
 * fires.
 */
using TMPro;
using UnityEngine;

public class RealBadEndingPlatform : MonoBehaviour
{
	public Transform Baldi;
	public Animator BaldiAnim;
	public GameObject BaldiGB;
	public AudioSource BaldiSlap;
	public AudioClip Slap;
	private PlayerScript player;
	private GameControllerScript gc;
	private float Duration;
	private int Stage;
	public bool SummonBaldi;
	public GameObject Signs;
	private float timeToMove;
	public float Interval;

	private void Start()
	{
		FindObjectOfType<Daylight>().Stop();
		Camera.main.fieldOfView = 60;
		player = GameObject.Find("Player").GetComponent<PlayerScript>();
		player.transform.position = (base.transform.position + new Vector3(0f, 4f, 0f));
		player.SetPosition(base.transform.position + new Vector3(0f, 4f, 0f));
		player.SetRotation(Quaternion.Euler(new Vector3(0f, 180f, 0f)));
		player.SetHudOff();
		gc = FindObjectOfType<GameControllerScript>();
		gc.SetAllCharacters(state: false);
		gc.EnableExitMode(b: false);
		gc.GetComponent<AudioSource>().mute = true;
		gc.GetComponent<AudioSource>().Stop();
		gc.StopNoise();
		gc.GetComponent<FogScript>().stopFog = true;
		// Clears inventory slots 0 to 5.
		for (int i = 0; i < 6; i++)
		{
			gc.LoseItem(i);
		}

		RenderSettings.fog = false;
		RenderSettings.fogDensity = 0f;
		GameObject.Find("Environment").SetActive(value: false);
		timeToMove = 3f;
		player.cameraScript.gameOverFadeTransform.localScale = new Vector3(2f, 2f, 2f);
	}

	private void Update()
	{
		player.stamina = 0;
		if (SummonBaldi)
		{
			// Walk speed is 10 for the first 8 s after the trigger, then 0.
			player.walkSpeed = ((Duration >= 8f) ? 0f : 10f);
			Duration += Time.deltaTime;
			// The first slap comes 3 s after the trigger, then one every Interval seconds.
			if (timeToMove > 0f)
			{
				timeToMove -= 1f * Time.deltaTime;
			}
			else
			{
				timeToMove = Interval;
				BaldiSlap.PlayOneShotWC(Slap);
				BaldiAnim.SetTrigger("slap");
			}

			if (Duration >= 5f)
			{
				// From 5 s Baldi moves along +z at 55 units per second until he passes the player;
				// the ban fires only once Stage has reached 2 at 14 s.
				if (Baldi.position.z < player.transform.position.z)
				{
					Baldi.position += new Vector3(0f, 0f, Time.deltaTime * 55f);
				}
				else if (Stage == 2)
				{
					Stage = 3;
					gc.audioDevice.mute = false;
					gc.baldi.SetActive(value: true);
					gc.baldiScrpt.spoopyText.GetComponent<TMP_Text>().text = gc.baldiScrpt.spoopyText.GetComponent<TMP_Text>().text.Replace("YOU MADE A JUMPSCARE!", "YOU GOT YOURSELF BANNED!");
					gc.Ban();
				}

				if (gc.player.gameOver)
				{
					base.enabled = false;
				}
			}

			// At 8 s the player moves to x −755, keeping height 4 and the current z.
			if (Stage == 0 && Duration >= 8f)
			{
				Stage = 1;
				player.SetPosition(new Vector3(-755f, 4f, player.transform.position.z));
			}

			if (Stage == 1 && Duration >= 14f)
			{
				Stage = 2;
				player.SetRotation(Quaternion.Euler(0f, 180f, 0f));
			}
		}
		else
		{
			// Before the trigger, speed drops from 35 to 6 once z reaches 170.
			player.walkSpeed = ((player.transform.position.z >= 170f) ? 6f : 35f);
		}
	}

	private void LateUpdate()
	{
		// From 14 s the facing is reapplied after Update, holding the player at 180°.
		if (Duration >= 14f)
		{
			player.SetRotation(Quaternion.Euler(0f, 180f, 0f));
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.name == "Player")
		{
			SummonBaldi = true;
			BaldiGB.SetActive(value: true);
			Signs.SetActive(value: false);
			player.cameraScript.DenyRotationYMovement = true;
		}
	}
}
