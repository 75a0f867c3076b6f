/*
 * This shows the end-of-round prize screen for camping and pays out its rewards. Start picks one
 * random prize number per tier and shows the matching item sprites. CheckRewards then grants items
 * and coins based on the FireScript score held by the scene's CampingScript, and updates the
 * record. Each item is saved in Settings as a running count in "ItemsCollected" plus one numbered
 * key per item. Update keeps the exit prompt matched to the current input mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using TMPro;
using System;

public class CampingPrizeScript : MonoBehaviour
{
    /// <summary>
    /// These are candidate prize numbers for each tier. Each array must be non-empty, and values
    /// start at 1, so a value of 1 shows itemSprites[0].
    /// </summary>
    public int[] lowPrizeIndex;
    public int[] mediumPrizeIndex;
    public int[] highPrizeIndex;

    public Image[] itemPrizes;
    public Sprite starLit;
    public Image[] starImages;

    public TMP_Text exitText;
    public TMP_Text timeText;
    public TMP_Text bestText;
    public TMP_Text coinsText;

    int low;
    int medium;
    int high;

    void Start()
    {
        // The integer Random.Range excludes its upper bound, so a length of 3 gives an index of 0,
        // 1 or 2.
        low = lowPrizeIndex[UnityEngine.Random.Range(0, lowPrizeIndex.Length)];
        medium = mediumPrizeIndex[UnityEngine.Random.Range(0, mediumPrizeIndex.Length)];
        high = highPrizeIndex[UnityEngine.Random.Range(0, highPrizeIndex.Length)];

        // One is subtracted because prize numbers start at 1, so every prize value must be at
        // least 1.
        itemPrizes[0].sprite = FindObjectOfType<GameControllerScript>().itemSprites[low - 1];
        itemPrizes[1].sprite = FindObjectOfType<GameControllerScript>().itemSprites[medium - 1];
        itemPrizes[2].sprite = FindObjectOfType<GameControllerScript>().itemSprites[high - 1];
        CheckRewards();
    }

    void Update()
	{
        // Controller input wins over touch, and the keyboard prompt is the fallback.
        if (InputManager.isUsingController)
        {
            exitText.text = "Press B to exit";
            return;
        }
        if (InputManager.usingTouch)
        {
            exitText.text = "Tap to exit";
            return;
        }
        exitText.text = "Press Q to exit";
	}

    void CheckRewards()
    {
        //grant a low reward for participation
        Settings.SetInt("ItemsCollected", Settings.GetInt("ItemsCollected") + 1);
        // The count is read again after it is raised, so minus one is the new slot. With 2 items
        // saved, the count becomes 3 and this item goes under "ItemCollected2".
        Settings.SetInt("ItemCollected" + (Settings.GetInt("ItemsCollected")-1).ToString(), low);

        // The upper bound is exclusive, so the base payout is 3 to 9 coins.
        int coins = UnityEngine.Random.Range(3,10);

        //if score is high enough check again
        CampingScript camp = FindObjectOfType<CampingScript>();
        // Scoring over 10000 lights the first star, grants the medium prize and adds 10 to 20
        // coins.
        if(camp.camping.score > 10000)
        {
            //grant a medium reward for getting over 10000 points
            starImages[0].sprite = starLit;
            Settings.SetInt("ItemsCollected", Settings.GetInt("ItemsCollected") + 1);
            Settings.SetInt("ItemCollected" + (Settings.GetInt("ItemsCollected") - 1).ToString(), medium);

            coins += UnityEngine.Random.Range(10,21);
        }

        //if score is high enough check again
        int score = Mathf.RoundToInt(camp.camping.score);
        // The rounded score is compared with the stored best. The star lights even when the cheat
        // flag is set, but the record, the high prize and the 100 to 150 coins are saved only
        // without it.
        if(score > Settings.GetInt("HighCampScore"))
        {
            //grant a high reward for beating previous high score
            starImages[1].sprite = starLit;
            if(!CheatScript.cheated)
            {
                Settings.SetInt("HighCampScore", score);

                Settings.SetInt("ItemsCollected", Settings.GetInt("ItemsCollected") + 1);
                Settings.SetInt("ItemCollected" + (Settings.GetInt("ItemsCollected") - 1).ToString(), high);

                coins += UnityEngine.Random.Range(100,151);
            }
        }

        //check if it's possible to upload the score
        if(!CheatScript.cheated && Settings.HasKey("Account"))
        {
            // Submission needs a saved account and no cheat flag. With no AccountManager instance,
            // the score details are logged, and a red notice offers a button that dismisses itself
            // and opens the in-game console.
            if (!AccountManager.hasInstance())
            {
                Debug.LogError(string.Format("There was no account instance available to sync scores. If you care about your stats, please screenshot and send this to Sam Example:\nHIGH={0}\nTIME REMAIN={1}\nWHEN={2}\nUSER={3}", score, camp.camping.timer, DateTime.Now, Settings.GetString("Account")));
                InputManager.DisplayEvent("Uh oh! Your scores couldn't be submitted. If your scores value enough, open your logs.", Color.red, 10, (x) => {
                    x.Disappear();
                    FindObjectOfType<ConsoleTraceInGame>().show = true;
                }, "Open Logs");
            }
            else
            {
                AccountManager.SubmitCampingScore(score, camp.camping.timer);
            }
        }

        //update Ui
        float highScore = Settings.GetInt("HighCampScore");
        timeText.text = score.ToString();
        // The best is read after the possible update above, so a new record shows the same value
        // in both texts.
        bestText.text = Mathf.RoundToInt(highScore).ToString();

        //calculate and add coins
        coinsText.text = "+" + coins.ToString() + " coins.";
        // The payout is added to the previously saved coin total.
        CoinSaveSystem.Save(CoinSaveSystem.Load() + coins, true);

    }

}
