/*
 * Fills the end-of-game rewards panel. Start picks one prize from each of three tiers and shows
 * their item sprites, then CheckRewards grants them by result. Every game earns the low prize and
 * 3 to 9 coins. Winning all rounds adds a star, the medium prize and 10 to 20 coins. A new best
 * score adds a star and, if no cheat was used, saves it, adds the high prize and 100 to 150 coins.
 * Scores are submitted when an account is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AnimalPrizes : MonoBehaviour
{
	public int[] lowPrizeIndex;

	public int[] mediumPrizeIndex;

	public int[] highPrizeIndex;

	public Image[] itemPrizes;

	public Sprite starLit;

	public Image[] starImages;

	public TMP_Text title;

	public TMP_Text exitText;

	public TMP_Text timeText;

	public TMP_Text bestText;

	public TMP_Text coinsText;

	private int low;

	private int medium;

	private int high;

	private void Start()
	{
		low = lowPrizeIndex[Random.Range(0, lowPrizeIndex.Length)];
		medium = mediumPrizeIndex[Random.Range(0, mediumPrizeIndex.Length)];
		high = highPrizeIndex[Random.Range(0, highPrizeIndex.Length)];
		// Prize indices start at 1, so the item sprite array is read one lower.
		itemPrizes[0].sprite = Object.FindObjectOfType<GameControllerScript>().itemSprites[low - 1];
		itemPrizes[1].sprite = Object.FindObjectOfType<GameControllerScript>().itemSprites[medium - 1];
		itemPrizes[2].sprite = Object.FindObjectOfType<GameControllerScript>().itemSprites[high - 1];
		CheckRewards();
	}

	private void Update()
	{
		if (InputManager.isUsingController)
		{
			exitText.text = "Press B to exit";
		}
		else if (InputManager.usingTouch)
		{
			exitText.text = "Tap to exit";
		}
		else
		{
			exitText.text = "Press Q to exit";
		}
	}

	private void CheckRewards()
	{
		// Items are kept as a counted list: the count is raised, then the new entry's key uses the
		// count minus one. For example, a count of 4 becomes 5 and the item is saved as
		// ItemCollected4.
		PlayerPrefs.SetInt("ItemsCollected", PlayerPrefs.GetInt("ItemsCollected") + 1);
		PlayerPrefs.SetInt("ItemCollected" + (PlayerPrefs.GetInt("ItemsCollected", 0) - 1), low);
		int coinReward = Random.Range(3, 10);
		AnimalFarm animalFarm = Object.FindObjectOfType<AnimalFarm>();
		if (animalFarm.round >= animalFarm.maxRounds)
		{
			title.text = "You have won the game!";
			starImages[0].sprite = starLit;
			PlayerPrefs.SetInt("ItemsCollected", PlayerPrefs.GetInt("ItemsCollected") + 1);
			PlayerPrefs.SetInt("ItemCollected" + (PlayerPrefs.GetInt("ItemsCollected", 0) - 1), medium);
			coinReward += Random.Range(10, 21);
		}
		// A stored best of 0 also counts as a record, which covers the first game, since an unset
		// key reads 0.
		if (PlayerPrefs.GetFloat("FarmBestScore") < (float)animalFarm.score || PlayerPrefs.GetFloat("FarmBestScore") == 0f)
		{
			starImages[1].sprite = starLit;
			if (!CheatScript.cheated)
			{
				PlayerPrefs.SetFloat("FarmBestScore", animalFarm.score);
				PlayerPrefs.SetInt("ItemsCollected", PlayerPrefs.GetInt("ItemsCollected") + 1);
				PlayerPrefs.SetInt("ItemCollected" + (PlayerPrefs.GetInt("ItemsCollected", 0) - 1), high);
				coinReward += Random.Range(100, 151);
			}
		}
		if (!CheatScript.cheated && Settings.HasKey("Account"))
		{
			if (!AccountManager.hasInstance())
			{
				Debug.LogError($"There was no account instance available to sync scores. If you care about your stats, please screenshot and send this to ExampleDev:\nHIGH={animalFarm.score}\nTIME={Time.timeSinceLevelLoad}\nWHEN={System.DateTime.Now}\nUSER={Settings.GetString("Account", "")}");
				InputManager.DisplayEvent("Uh oh! Your scores couldn't be submitted. If your scores value enough, open your logs.", Color.red, 10f, delegate(EventMessage eve)
				{
					eve.Disappear();
					Object.FindObjectOfType<ConsoleTraceInGame>().show = true;
				}, "Open Logs");
			}
			else
			{
				AccountManager.SubmitFarmScore(animalFarm.score, Time.timeSinceLevelLoad);
			}
		}
		// Read after the possible save above, so it already includes this game's score when it set
		// a record.
		float bestScore = PlayerPrefs.GetFloat("FarmBestScore");
		timeText.text = animalFarm.score.ToString("0");
		bestText.text = bestScore.ToString("0");
		coinsText.text = "+" + coinReward + " coins.";
		CoinSaveSystem.Save(CoinSaveSystem.Load() + coinReward, true);
	}
}
