/*
 * Fills the maze win screen by picking one random item from each prize tier and showing their
 * sprites. It then grants rewards based on the finishing time read from FarmScript. Every finish
 * grants the low item and some coins, and beating highTime adds the medium item. A new best time
 * lights a star; without cheats it also saves the time and adds the high item. Scores are then
 * submitted when an account is saved, and the coins are added to the saved total.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FarmWinPrizeScript : MonoBehaviour
{
	public int[] lowPrizeIndex;
	public int[] mediumPrizeIndex;
	public int[] highPrizeIndex;

	public float highTime = 100f;
	private int low;
	private int medium;
	private int high;

	public Image[] itemPrizes;

	public Sprite starLit;
	public Image[] starImages;

	public TMP_Text exitText, timeText, bestText, coinsText;

	void Start()
    {
		low = lowPrizeIndex[UnityEngine.Random.Range(0, lowPrizeIndex.Length)];
		medium = mediumPrizeIndex[UnityEngine.Random.Range(0, mediumPrizeIndex.Length)];
		high = highPrizeIndex[UnityEngine.Random.Range(0, highPrizeIndex.Length)];

		// Prize indexes are one-based, so index 1 maps to itemSprites[0].
		itemPrizes[0].sprite = FindObjectOfType<GameControllerScript>().itemSprites[low - 1];
		itemPrizes[1].sprite = FindObjectOfType<GameControllerScript>().itemSprites[medium - 1];
		itemPrizes[2].sprite = FindObjectOfType<GameControllerScript>().itemSprites[high - 1];

		CheckRewards();
	}

    void Update()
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

	void CheckRewards()
    {
		// Each grant raises ItemsCollected first and then stores the item under the new last slot;
		// if the count becomes 4, the item goes to ItemCollected3.
		Settings.SetInt("ItemsCollected", Settings.GetInt("ItemsCollected", 0) + 1);
		Settings.SetInt("ItemCollected" + (Settings.GetInt("ItemsCollected", 0) - 1).ToString(), low);
		// The integer Random.Range excludes its maximum, so this gives 3 to 9 coins, and the later
		// bonuses give 10 to 20 and 100 to 150.
		var coins = UnityEngine.Random.Range(3, 10);

		FarmScript fs = FindObjectOfType<FarmScript>();
		if (fs.timeInFarm < highTime)
		{
			starImages[0].sprite = starLit;
			Settings.SetInt("ItemsCollected", Settings.GetInt("ItemsCollected", 0) + 1);
			Settings.SetInt("ItemCollected" + (Settings.GetInt("ItemsCollected", 0) - 1).ToString(), medium);
			coins += UnityEngine.Random.Range(10, 21);
		}

		// A stored best of zero means there is no record yet, so any time counts as a new best;
		// the star still lights when cheated, but nothing is saved or paid.
		if (Settings.GetFloat("FarmBestTime", 0f) > fs.timeInFarm || Settings.GetFloat("FarmBestTime", 0f) == 0f)
		{
			starImages[1].sprite = starLit;
			if (!CheatScript.cheated) {
				Settings.SetFloat("FarmBestTime", fs.timeInFarm);
				Settings.SetInt("ItemsCollected", Settings.GetInt("ItemsCollected", 0) + 1);
				Settings.SetInt("ItemCollected" + (Settings.GetInt("ItemsCollected", 0) - 1).ToString(), high);
				coins += UnityEngine.Random.Range(100, 151);
			}
		}

		// With no account instance, the details are logged and the player gets a button that opens
		// the in-game log console.
		if (!CheatScript.cheated && Settings.HasKey("Account"))
		{
			if (!AccountManager.hasInstance()) {
				Debug.LogError(string.Format("There was no account instance available to sync scores. If you care about your stats, please screenshot and send this to the developers:\nBEST={0}\nMAZE ID={1}\nWHEN={2}\nUSER={3}", fs.timeInFarm, FindObjectOfType<FarmGenerator>().MazeID, System.DateTime.Now, Settings.GetString("Account", "")));
				InputManager.DisplayEvent("Uh oh! Your scores couldn't be submitted. If your scores value enough, open your logs.", Color.red, 10f, new System.Action<EventMessage>(eve =>
				{
					eve.Disappear();
					FindObjectOfType<ConsoleTraceInGame>().show = true;
				}), "Open Logs");
			} else
            {
				AccountManager.SubmitFarmScore(fs.timeInFarm, FindObjectOfType<FarmGenerator>().MazeID);
            }
		}

		// This is read after the possible save, so the best label shows the new record when one
		// was set.
		float best = Settings.GetFloat("FarmBestTime", 0f);

		timeText.text = fs.timeInFarm.ToString("0");
		bestText.text = best.ToString("0");
		coinsText.text = "+" + coins.ToString() + " coins.";

		CoinSaveSystem.Save(CoinSaveSystem.Load() + coins, true);
	}
}
