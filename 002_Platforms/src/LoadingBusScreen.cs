/*
 * Starts an async scene load and shows its progress as a percentage and as an image fill that
 * empties while loading advances.
 */
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class LoadingBusScreen : MonoBehaviour
{
	public void LoadScene(string scene)
	{
		base.StartCoroutine(sceneLoader(SceneManager.LoadSceneAsync(scene)));
	}

	private IEnumerator sceneLoader(AsyncOperation operation)
	{
		while (!operation.isDone)
		{
			// Unity reports 0.9 once the data is loaded, and the remainder is activation, so
			// dividing by 0.9 shows 100% during activation.
			float progress = Mathf.Clamp01(operation.progress / 0.9f);
			image.fillAmount = 1f - progress;
			progressText.text = Mathf.CeilToInt(progress * 100f).ToString() + "%";
			yield return null;
		}
		yield break;
	}

	public TMP_Text progressText;

	public UnityEngine.UI.Image image;
}
