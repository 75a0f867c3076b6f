/*
 * Hands out final-match rewards. Start draws one prize id from each tier array and shows its
 * sprite from items[id − 1], so ids are 1-based. CheckRewards always grants the low prize, adds
 * the medium prize when win is true, and adds the high prize when stored player wins reach 3. Each
 * prize is appended by incrementing "ItemsCollected" and writing "ItemCollected{count − 1}": a
 * count of 5 becomes 6 and the prize lands at "ItemCollected5".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class WinOrLoseScreen : MonoBehaviour
{
    public TMP_Text progressText;
    public GameObject Button;
    public int[] lowPrizeIndex;
    public int[] mediumPrizeIndex;
    public int[] highPrizeIndex;
    public bool win;
    public Image[] itemPrizes;
    public Sprite starLit;
    public Image[] starImages;
    public Sprite[] items;
    public TMP_Text coinsText;
    private int low;
    private int medium;
    private int high;

    private void Start() {
        low = lowPrizeIndex[Random.Range(0, lowPrizeIndex.Length)];
        medium = mediumPrizeIndex[Random.Range(0, mediumPrizeIndex.Length)];
        high = highPrizeIndex[Random.Range(0, highPrizeIndex.Length)];

        itemPrizes[0].sprite = items[low - 1];
        itemPrizes[1].sprite = items[medium - 1];
        itemPrizes[2].sprite = items[high - 1];

        CheckRewards();
    }
    private void CheckRewards() {
        PlayerPrefs.SetInt("ItemsCollected", PlayerPrefs.GetInt("ItemsCollected")+1);
        PlayerPrefs.SetInt("ItemCollected" + (PlayerPrefs.GetInt("ItemsCollected", 0)-1).ToString(), low);
        // Integer Random.Range excludes its maximum, so the base is 3–9 coins, a win adds 10–20,
        // and the high tier adds 100–150.
        int coins = Random.Range(3, 10);
        if (win) {
            starImages[0].sprite = starLit;
            PlayerPrefs.SetInt("ItemsCollected", PlayerPrefs.GetInt("ItemsCollected")+1);
            PlayerPrefs.SetInt("ItemCollected" + (PlayerPrefs.GetInt("ItemsCollected", 0)-1).ToString(), medium);
            coins += Random.Range(10, 21);
        }
        if (PlayerPrefs.GetInt("HAS_PWins") >= 3) {
            starImages[1].sprite = starLit;
            PlayerPrefs.SetInt("ItemsCollected", PlayerPrefs.GetInt("ItemsCollected")+1);
            PlayerPrefs.SetInt("ItemCollected" + (PlayerPrefs.GetInt("ItemsCollected", 0)-1).ToString(), high);
            coins += Random.Range(100, 151);
        }
        coinsText.text = "+" + coins.ToString() + " coins.";
        CoinSaveSystem.Save(CoinSaveSystem.Load() + coins, true);
    }

    public void MainMenu() {
        Button.SetActive(false);
        progressText.gameObject.SetActive(true);
        progressText.text = "Loading";
        SceneManager.LoadSceneAsync("Starter");
    }
}
