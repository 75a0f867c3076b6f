/*
 * Turns a level into a party mode and runs its ending. Awake reskins characters, turns listed
 * pickups and the coin into presents, swaps machine materials, then parks the player with gravity
 * off and pauses random events. SetupCake runs once at the exit and shows the surprise objects.
 * Glitch then floats the player and the surprises upward with night lighting and a looping track.
 * GlitchBook works only after Glitch, and it sets the exit counter and plays a final clip once the
 * learn music stops.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BirthdayBash : MonoBehaviour
{
    [SerializeField]
    public AudioClip[] clips;

    [SerializeField]
    public RuntimeAnimatorController[] animators;

    [SerializeField]
    public Sprite[] sprites;

	public GameObject[] machines;

	public GameObject Coin;

	public GameObject Cameras;

	public Material GACI;

	public Material GACI_BSODA;

	public GameObject Balloons;

	public GameObject SecondFloor;

	public GameObject BirthdayBashStuff;

	public Animator baldiAnim;

	public static BirthdayBash Instance { get; private set; }

	public GameControllerScript gc;

	public bool SecondGlitchActive;

	public AudioClip aud_Blow;

	public bool glitchActive;

	public AudioClip aud_GlitchLoop;

	public AudioClip aud_LearnLoop;

	public AudioClip aud_LearnEnd;

	private bool SurpriseReady;

	public GameObject[] surprises;

	public GameObject[] SurpriseBashStuff;

	private void Awake()
	{
		Debug.Log("[Birthday Bash] Birthday bash mode detected...");
		// The arrays are read by fixed index: clips 0 to 1, animators 0 to 2 and sprites 0 to 2,
		// so each needs at least that many entries.
		ChangeCharacters();
		ChangeItems();
		ChangeMachines();
		FindObjectOfType<ElevatorScript>().unavailable = true;
		FindObjectOfType<PlayerScript>().SetPosition(new Vector3(5f, 4f, 0f));
		FindObjectOfType<PlayerScript>().Gravity = false;
		SecondFloor.SetActive(false);
		Cameras.SetActive(false);
		FindObjectOfType<RandomEvent>().PauseRandomEvents();
		// Instance is set only after the level changes above are done.
		Instance = this;
		Instantiate(Balloons);
	}

	private void ChangeCharacters()
	{
		gc = FindObjectOfType<GameControllerScript>();
		Debug.Log("[Birthday Bash] Changing characters...");
		GameObject tutorBaldi = GameObject.Find("TutorBaldi");
		if (tutorBaldi != null)
		{
			tutorBaldi.GetComponent<AudioSource>().clip = clips[0];
			tutorBaldi.GetComponent<AudioSource>().PlayOneShot(clips[0]);
			tutorBaldi.GetComponentInChildren<Animator>().runtimeAnimatorController = animators[0];
			tutorBaldi.GetComponentInChildren<TutorBaldi>().SaidHi = true;
		}
		baldiAnim.runtimeAnimatorController = animators[2];
		GameObject.Find("Playtime").GetComponents<AudioSource>()[1].clip = clips[1];
		GameObject.Find("Playtime").GetComponentInChildren<Animator>().runtimeAnimatorController = animators[1];
		GameObject.Find("Playtime").GetComponents<AudioSource>()[1].Play();
		GameObject.Find("Principal of the Thing").transform.GetChild(0).gameObject.SetActive(false);
		GameObject.Find("Principal of the Thing").transform.GetChild(1).gameObject.SetActive(true);
		GameObject.Find("Gotta Sweep").GetComponentInChildren<SpriteRenderer>().sprite = sprites[0];
		GameObject.Find("Its a Bully").GetComponentInChildren<SpriteRenderer>().sprite = sprites[2];
	}

	private void ChangeItems()
	{
		string[] pickupNames = new string[27]
		{
			"Pickup_YellowDoorLock", "Pickup_Teleporter", "Pickup_Pencil", "Pickup_Apple", "Pickup_AlarmClock", "Pickup_CoinDoor", "Pickup_Health", "Pickup_EnergyFlavoredZestyBar", "Pickup_EnergyFlavoredZestyBar", "Pickup_EnergyFlavoredZestyBar",
			"Pickup_EnergyFlavoredZestyBar", "Pickup_Key", "Pickup_SafetyScissors", "Pickup_SafetyScissors", "Pickup_SafetyScissors", "Pickup_Tape", "Pickup_WD-3D", "Pickup_WD-3D", "Pickup_Quarter", "Pickup_Boots",
			"Pickup_BSODA", "Pickup_BSODA", "Pickup_BSODA", "Pickup_Apple", "Pickup_Apple", "Pickup_AppleGod", "Pickup_Whistle"
		};
		string[] toConvert = pickupNames;
		// Find returns one object per name, but ChangeItem renames it, so repeated names convert
		// that many copies; for example, four EnergyFlavoredZestyBar entries convert up to four
		// such pickups, and missing ones come back null and are skipped.
		foreach (string objectName in toConvert)
		{
			GameObject item = GameObject.Find(objectName);
			ChangeItem(item);
		}
		ChangeItem(Coin);
	}

	public void ChangeItem(GameObject item)
	{
		if (item == null)
		{
			return;
		}
		item.name = "Pickup_Present";
		item.GetComponentInChildren<SpriteRenderer>().sprite = sprites[1];
	}

	public void ChangeMachines()
	{
		GameObject[] allMachines = machines;
		foreach (GameObject machine in allMachines)
		{
			// Machines whose name contains "BSODAMachine" get the BSODA material and all others
			// get GACI, on the mesh of their first child.
			if (machine.name.Contains("BSODAMachine"))
			{
				machine.transform.GetChild(0).GetComponent<MeshRenderer>().material = GACI_BSODA;
			}
			else
			{
				machine.transform.GetChild(0).GetComponent<MeshRenderer>().material = GACI;
			}
		}
	}

	public void SetupCake()
	{
		// SurpriseReady is set inside ExecuteInitCake, so repeated exit triggers do nothing after
		// the first.
		if (SurpriseReady)
		{
			return;
		}
		Debug.Log("[Birthday Bash] Exit reached!");
		gc.SetAllCharacters(false);
		gc.EnableExitMode(false);
		// StartCoroutine runs ExecuteInitCake until its yield break, so it has already finished
		// and set SurpriseReady by this point.
		StartCoroutine(ExecuteInitCake());
		if (Camera.main != null)
		{
			Camera.main.useOcclusionCulling = false;
		}
		gc.gameObject.AddComponent<DisableSaveSystem>();
		if (InputManager.usingTouch && GameObject.Find("SaveButton"))
		{
			GameObject.Find("SaveButton").SetActive(false);
		}
	}

	public void Glitch()
	{
		if (!glitchActive)
		{
			gc.audioDevice.PlayOneShot(aud_Blow);
			glitchActive = true;
			RenderSettings.ambientLight = Color.gray;
			gc.audioDevice.clip = aud_GlitchLoop;
			gc.audioDevice.loop = true;
			gc.audioDevice.Play();
			gc.SetTextWhite();
			StartCoroutine(FloatCharacters());
			Balloon[] allBalloons = FindObjectsOfType<Balloon>();
			foreach (Balloon balloon in allBalloons)
			{
				// Only balloons with no MathBalloon parent are removed.
				if (!balloon.GetComponentInParent<MathBalloon>())
				{
					Destroy(balloon.gameObject, 0f);
				}
			}
			FindObjectOfType<Daylight>().Stop();
			RenderSettings.skybox = FindObjectOfType<Daylight>().night;
			for (int j = 0; j < SurpriseBashStuff.Length; j++)
			{
				SurpriseBashStuff[j].SetActive(true);
			}
		}
	}

	private IEnumerator FloatCharacters()
	{
		GameObject[] toScatter = surprises;
		foreach (GameObject surprise in toScatter)
		{
			// The surprises are scattered at random over x -100 to 25 and z 250 to 340 before they
			// rise.
			surprise.transform.position = new Vector3(Random.Range(-100f, 25f), 0f, Random.Range(250f, 340f));
		}
		float height = 0f;
		float speed = 20f;
		Vector3 pos = default(Vector3);
		// Height rises 20 per second until it reaches 40, which takes about 2 seconds; the
		// player's y is height / 2 + 4, so it goes from 4 to about 24.
		while (height < 40f)
		{
			height += speed * Time.deltaTime;
			Vector3 playerPosition = gc.playerTransform.position;
			playerPosition.y = height / 2f + 4f;
			gc.player.SetPosition(playerPosition);
			GameObject[] toRaise = surprises;
			foreach (GameObject surprise in toRaise)
			{
				pos = surprise.transform.position;
				pos.y = height;
				surprise.transform.position = pos;
			}
			yield return null;
		}
		// Sets y to exactly 24 after the loop, because the last frame can overshoot 40.
		Vector3 finalPosition = gc.playerTransform.position;
		finalPosition.y = 24f;
		gc.player.SetPosition(finalPosition);
	}

	private IEnumerator ExecuteInitCake()
	{
		FindObjectOfType<RandomEvent>().PauseRandomEvents();
		FindObjectOfType<RandomEvent>().StopEventNOW();
		gc.audioDevice.Stop();
		gc.StopNoise();
		SurpriseReady = true;
		gc.SetAllCharacters(false);
		CaptionsManager captionsManager = FindObjectOfType<CaptionsManager>();
		if (captionsManager != null)
		{
			captionsManager.DestroyAllCaptions(false);
		}
		GameObject[] toShow = surprises;
		foreach (GameObject surprise in toShow)
		{
			surprise.SetActive(true);
		}
		BirthdayBashStuff.SetActive(true);
		GameObject.Find("Buzz").GetComponent<AudioSource>().Stop();
		GameObject.Find("Buzz (1)").GetComponent<AudioSource>().Stop();
		GameObject.Find("ElevatorMusic").GetComponent<AudioSource>().Stop();
		GameObject.Find("ElevatorMusic (1)").GetComponent<AudioSource>().Stop();
		yield break;
	}

	public void GlitchBook()
	{
		if (glitchActive)
		{
			// Turning loop off lets the current learn music finish, which PlayGlitchEnd waits for
			// before it plays the end clip.
			gc.learnMusic.loop = false;
			SecondGlitchActive = true;
			gc.exitCount.text = "5/4" + ((gc.HudVersion == "2") ? "" : " Exits");
			gc.exitCount.color = Color.red;
			StartCoroutine(PlayGlitchEnd());
		}
	}

	private IEnumerator PlayGlitchEnd()
	{
		while (gc.learnMusic.isPlaying)
		{
			yield return null;
		}
		gc.learnMusic.clip = aud_LearnEnd;
		gc.learnMusic.Play();
	}
}
