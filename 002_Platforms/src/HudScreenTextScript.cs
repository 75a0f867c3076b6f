/*
 * Shows a HUD message and either hides it after a delay or keeps it until HideHudText is called.
 * Text containing "Bell Event" is aligned to the top, and all other text is centred.
 */
using UnityEngine;
using TMPro;

public class HudScreenTextScript : MonoBehaviour
{
	public void ShowHudText(float time, string text)
	{
		hudText.alignment = text.Contains("Bell Event") ? TextAlignmentOptions.Top : TextAlignmentOptions.Center;
		hudText.text = text;
		hudScreen.SetActive(true);
		// Cancels the pending hide so the new message gets its full delay, which also stops
		// any other coroutine on this component.
		StopAllCoroutines();
		StartCoroutine(delayStop(time));
	}

	public void ShowHudText(string text)
	{
		StopAllCoroutines();
		hudText.text = text;
		hudScreen.SetActive(true);
	}

	public void HideHudText()
	{
		hudScreen.SetActive(false);
		hudText.text = string.Empty;
	}

	private System.Collections.IEnumerator delayStop(float time)
	{
		yield return new WaitForSeconds(time);
		HideHudText();
		yield break;
	}

	public TMP_Text hudText;

	public GameObject hudScreen;
}
