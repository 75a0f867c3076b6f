/*
 * Shows the loaded coin total, abbreviated, on start. Buy opens a confirmation box, and its
 * coroutine waits for Accept or HideBox before it may move to the shop.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class CoinScript : MonoBehaviour
{
	private void Start()
	{
        int coins = CoinSaveSystem.Load();
        this.coinsText.text = "Coins: " + AbbreviateNumber(coins);
	}

	private void LateUpdate()
	{
		
	}

	public bool Buy(string name, int cost)
	{
		// It always shows the shop prompt and returns false, whatever name and cost are passed.
		this.CreateTextBox("Go to shop?", "Purchase the mystery door on the shop?", "Yes/visit shop", "No");
		return false;
	}

	public void CreateTextBox(string title, string text, string okBox, string cancelBox)
	{
		this.box.SetActive(true);
		this.titleText.text = title;
		this.text.text = text;
		this.okButton.text = okBox;
		this.okButton.transform.parent.gameObject.SetActive(true);
		this.cancelButton.text = cancelBox;
		base.StartCoroutine(this.coinProcess("visit", 0));
	}

	private IEnumerator coinProcess(string name, int cost)
	{
		this.processing = true;
		// Polls every frame until HideBox clears processing; Accept sets accept before hiding, so
		// only that path reaches GoToShop.
		while (this.processing)
		{
			yield return null;
		}
		if (this.accept)
		{
			this.accept = false;
			FindObjectOfType<MainMenuScript>().GoToShop();
		}
		yield break;
	}

	public void Accept()
	{
		this.accept = true;
		this.HideBox();
	}

	public void HideBox()
	{
		this.processing = false;
		this.box.SetActive(false);
	}

	public string AbbreviateNumber(float num)
	{
		// Values are cut to one decimal, not rounded: 1,999 gives floor(19.99)/10 = 1.9K and
		// 2,560,000 gives floor(25.6)/10 = 2.5M.
		if (num >= 1000000f)
		{
			return (Mathf.Floor(num / 100000f) / 10f).ToString("0.0") + "M";
		}
		if (num >= 1000f)
		{
			return (Mathf.Floor(num / 100f) / 10f).ToString("0.0") + "K";
		}
		return num.ToString("0");
	}

	public GameObject box;

	public TMP_Text titleText;

	public TMP_Text text;

	public TMP_Text okButton;

	public TMP_Text cancelButton;

	public TMP_Text coinsText;

	public int coins;

	private bool processing;

	private bool accept;
}
