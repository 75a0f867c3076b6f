/*
 * Runs the animal-sorting minigame. Each round spawns 3 to 8 animals of one wanted type plus 10 to
 * 24 decoys of other types. The player must bring every wanted one to the barn before a countdown
 * of 40 seconds per wanted animal ends. Animal reports drops through IsAcceptedAnimal, which
 * scores, advances rounds and ends the game after the last round. A wrong type or a timeout goes
 * through Lose, which costs a life and respawns.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AnimalFarm : MonoBehaviour
{
	public AudioClip[] aud_animals = new AudioClip[4];

	public AnimalType ApprovedAnimal;

	public GameObject AnimalTemplate;

	public Transform AnimalsParent;

	private GameObject[] animals;

	/// <summary>
	/// Wanted animals indexed by Animal.id; a slot becomes null when that animal is accepted, so
	/// null marks a caught one.
	/// </summary>
	private GameObject[] ApprovedAnimals;

	private int AnimalCaught;

	private int AnimalLength;

	public int lives = 3;

	public int score;

	public Sprite[] animalSprites;

	public GameObject RewardsScreen;

	public Animator anim;

	public Image animalImg;

	public AudioSource audioDevice;

	public AudioQueueScript audioQueue;

	public AudioClip aud_intro;

	public AudioClip aud_introShorten;

	public AudioClip aud_bring;

	public AudioClip aud_correct;

	public AudioClip aud_scream;

	public AudioClip[] aud_praises;

	public AudioClip aud_oh;

	public AudioClip aud_tryagain;

	public AudioClip aud_win;

	public TMP_Text animalText;

	public float timer;

	public float ShowTimer;

	public int round;

	public int maxRounds = 3;

	public TMP_Text scoreText;

	public TMP_Text livesText;

	public TMP_Text timerText;

	private bool timerCounting;

	private Vector3 position;

	private void Start()
	{
		// The full intro plays when the tips were never shown, or when an active AnimalTips object
		// exists.
		bool playFullIntro = !Settings.HasKey("AnimalTips_HasShown") || Object.FindObjectOfType<AnimalTips>();
		audioQueue.Queue(playFullIntro ? aud_intro : aud_introShorten);
		SpawnNewAnimals();
		// Start position the player is sent back to when time runs out.
		position = Object.FindObjectOfType<PlayerScript>().transform.position;
	}

	/// <summary>
	/// True only on the frame the first touch begins, which lets a tap close the rewards screen.
	/// </summary>
	public bool OnTap()
	{
		if (!Input.touchSupported)
		{
			return false;
		}
		if (Input.touchCount > 0)
		{
			return Input.GetTouch(0).phase == TouchPhase.Began;
		}
		return false;
	}

	private void Update()
	{
		if (timer > 0f)
		{
			// timerCounting makes the timeout branch below run once, on the first frame after the
			// timer reaches zero.
			timerCounting = true;
			timer -= Time.deltaTime;
			if (ShowTimer > 0f)
			{
				ShowTimer -= Time.deltaTime;
			}
			else
			{
				// Every 30 seconds without a carried animal, the indicator is attached to the
				// first wanted animal still in the array, and that animal plays its sound.
				ShowTimer = 30f;
				Object.FindObjectOfType<DoorIncidator>().GetComponent<SpriteRenderer>().sprite = animalImg.sprite;
				GameObject remainingAnimal = null;
				GameObject[] approvedAnimals = ApprovedAnimals;
				foreach (GameObject candidate in approvedAnimals)
				{
					if (candidate != null)
					{
						remainingAnimal = candidate;
						break;
					}
				}
				if (remainingAnimal != null)
				{
					Vector3 position = remainingAnimal.transform.position;
					Object.FindObjectOfType<DoorIncidator>().transform.parent = remainingAnimal.transform;
					Object.FindObjectOfType<DoorIncidator>().Show(position);
					remainingAnimal.GetComponent<AudioSource>().PlayOneShotWC(aud_animals[(int)ApprovedAnimal]);
				}
			}
		}
		else if (timerCounting)
		{
			timerCounting = false;
			InputManager.DisplayEvent("You were out of time. Better be fast next time!", Color.red, 5f, null, "OK");
			Object.FindObjectOfType<PlayerScript>().transform.position = position;
			Lose();
		}
		anim.SetBool("BaldiCampTalking", audioDevice.isPlaying);
		timerText.text = GetTimerText();
		if (RewardsScreen.activeSelf)
		{
			// Freezes gameplay while results show; Q, Cancel or a tap loads the Starter scene.
			Time.timeScale = 0f;
			if (Input.GetKeyDown(KeyCode.Q) || Input.GetButtonDown("Cancel") || OnTap())
			{
				SceneManager.LoadScene("Starter");
			}
		}
	}

	/// <summary>
	/// Formats the timer as MM:SS. For example, 200 seconds gives 3 minutes and 20 seconds, so
	/// "03:20"; a negative timer gives "00:00".
	/// </summary>
	private string GetTimerText()
	{
		float minutes = Mathf.Floor(timer / 60f);
		float seconds = Mathf.FloorToInt(timer % 60f);
		string minutesText;
		string secondsText;
		float shownMinutes = minutes;
		float shownSeconds = seconds;
		if (shownSeconds < 0f)
		{
			return "00:00";
		}
		if (shownSeconds > 59f)
		{
			shownSeconds = 0f;
			shownMinutes += 1f;
		}
		if (shownMinutes < 10f)
		{
			minutesText = "0" + shownMinutes;
		}
		else
		{
			minutesText = shownMinutes.ToString();
		}
		if (shownSeconds < 10f)
		{
			secondsText = "0" + shownSeconds;
		}
		else
		{
			secondsText = shownSeconds.ToString();
		}
		return minutesText + ":" + secondsText;
	}

	public void SpawnNewAnimals()
	{
		// AnimalLength is 0 only before the first spawn, when there is nothing to destroy.
		if (AnimalLength > 0)
		{
			DestroyAnimals();
		}
		Object.FindObjectOfType<PlayerScript>().stamina = Object.FindObjectOfType<PlayerScript>().maxStamina;
		// Rounding a float in 0 to 3 yields types 0 to 3, with 0 and 3 half as likely as 1 and 2.
		// The count below works the same way and yields 3 to 8.
		ApprovedAnimal = (AnimalType)Mathf.RoundToInt(Random.Range(0f, 3f));
		ShowTimer = 45f;
		AnimalCaught = 0;
		AnimalLength = Mathf.RoundToInt(Random.Range(3f, 8f));
		// For example, 5 wanted animals give 200 seconds.
		timer = (float)AnimalLength * 40f;
		// The template is active only while spawning, so its copies start active.
		AnimalTemplate.SetActive(value: true);
		animalImg.sprite = animalSprites[(int)ApprovedAnimal];
		animalText.text = ApprovedAnimal.ToString() + " [" + AnimalLength + "]";
		ApprovedAnimals = new GameObject[AnimalLength];
		audioQueue.Queue(aud_bring);
		audioQueue.Queue(aud_animals[(int)ApprovedAnimal]);
		Vector3 position = AnimalTemplate.transform.position;
		for (int i = 0; i < AnimalLength; i++)
		{
			GameObject animalObject = Object.Instantiate(AnimalTemplate, position, AnimalTemplate.transform.rotation);
			Animal animal = animalObject.GetComponent<Animal>();
			// The id is the slot in ApprovedAnimals that IsAcceptedAnimal clears.
			animal.id = i;
			animal.type = ApprovedAnimal;
			animalObject.name = ApprovedAnimal.ToString();
			animal.spriteRenderer.sprite = animalSprites[(int)ApprovedAnimal];
			animal.spriteRenderer.flipX = ((int)animal.type != 0) ? true : false;
			animal.transform.SetParent(AnimalsParent);
			ApprovedAnimals[i] = animalObject;
		}
		animals = new GameObject[Random.Range(10, 25)];
		for (int j = 0; j < animals.Length; j++)
		{
			GameObject decoyObject = Object.Instantiate(AnimalTemplate, position, AnimalTemplate.transform.rotation);
			Animal decoy = decoyObject.GetComponent<Animal>();
			AnimalType animalType;
			// Rerolls until the decoy's type differs from the wanted one.
			for (animalType = (AnimalType)Mathf.RoundToInt(Random.Range(0f, 3f)); animalType == ApprovedAnimal; animalType = (AnimalType)Mathf.RoundToInt(Random.Range(0f, 3f)))
			{
			}
			decoy.type = animalType;
			decoyObject.name = animalType.ToString();
			decoy.spriteRenderer.sprite = animalSprites[(int)decoy.type];
			decoy.spriteRenderer.flipX = ((int)decoy.type != 0) ? true : false;
			decoy.transform.SetParent(AnimalsParent);
			animals[j] = decoyObject;
		}
		AnimalTemplate.SetActive(value: false);
	}

	public void DestroyAnimals()
	{
		// The indicator is unparented first, so destroying the animal it follows does not destroy
		// it too.
		Object.FindObjectOfType<DoorIncidator>().Hide();
		Object.FindObjectOfType<DoorIncidator>().transform.parent = null;
		for (int i = 0; i < animals.Length; i++)
		{
			Object.Destroy(animals[i]);
		}
		for (int j = 0; j < ApprovedAnimals.Length; j++)
		{
			if (ApprovedAnimals[j] != null)
			{
				Object.Destroy(ApprovedAnimals[j]);
			}
		}
	}

	public bool IsAcceptedAnimal(Animal animal)
	{
		if (ApprovedAnimal == animal.type)
		{
			AnimalCaught++;
			ApprovedAnimals[animal.id] = null;
			animalText.text = ApprovedAnimal.ToString() + " [" + (AnimalLength - AnimalCaught) + "]";
			// The award grows with the catch count; for the second catch it is rounded from
			// between 8 and a bound of 100 to 250.
			score += Mathf.RoundToInt(Random.Range((float)AnimalCaught * 4f, (float)AnimalCaught * Random.Range(50f, 125f)));
			scoreText.text = "Score:\n" + score;
			audioDevice.PlayOneShot(aud_correct);
			// The last catch of a round either ends the game on the final round, skipping the
			// praise clip, or spawns the next round.
			if (AnimalCaught >= AnimalLength)
			{
				round++;
				if (round >= maxRounds)
				{
					audioQueue.Queue(aud_win);
					RewardsScreen.SetActive(value: true);
					return true;
				}
				SpawnNewAnimals();
			}
			audioDevice.PlayOneShotWC(aud_praises[Mathf.RoundToInt(Random.Range(0f, aud_praises.Length - 1))]);
			if (DiscordInstancer.CurrentInstance)
			{
				DiscordInstancer.CurrentInstance.UpdateActivity(score);
			}
			return true;
		}
		InputManager.DisplayEvent("You tried to put another type of animal. Too bad that we only allow a certain type of animal.", Color.red, 5f, null, "OK");
		Lose();
		return false;
	}

	public void Lose()
	{
		lives--;
		livesText.text = ((lives == 1) ? (lives + " Life") : (lives + " Lives"));
		audioDevice.PlayOneShot(aud_scream);
		audioDevice.PlayOneShotWC(aud_oh);
		if (lives > 0)
		{
			audioQueue.Queue(aud_tryagain);
			SpawnNewAnimals();
		}
		else
		{
			RewardsScreen.SetActive(value: true);
		}
	}
}
