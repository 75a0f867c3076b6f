/*
 * In endless mode, shows the score panel with the current notebook count and the high score stored
 * for the selected mode, which defaults to School.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreScript : MonoBehaviour
{
	public GameObject scoreText;
	public TMP_Text text;

	private void Start()
	{
		if (Settings.GetString("CurrentMode", "") == "endless")
		{
			this.scoreText.SetActive(true);
			this.text.text = "Score: " + Settings.GetInt("CurrentBooks", 0).ToString() + " Notebooks \nHigh Score: " + Settings.GetInt("HighBooks_" + Settings.GetString("ModeSelected","School"), 0).ToString() + " Notebooks";
		}
	}

	private void Update()
	{
	}
}
