/*
 * Shows the endless-mode instructions with the stored notebook high score for the scene named by
 * Scene, or 0 if none is stored.
 */
using TMPro;
using UnityEngine;

public class EndlessTextScript : MonoBehaviour
{
	public TMP_Text text;
	public string Scene = "School";
	
	private void Start()
	{
		text.text = "Endless Mode:\nCollect as many notebooks as you can!\nHigh Score:\n" + Settings.GetInt("HighBooks_" + Scene, 0) + " Notebooks";
	}

	private void Update()
	{
	}
}
