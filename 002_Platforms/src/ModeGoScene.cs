/*
 * After GoCampingScene or GoFarmingScene is called, counts down 1.5 seconds and then loads that
 * scene once through the SceneLoader. If the local hour is 3 during the countdown, it loads the
 * "THREEAM" scene instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

#pragma warning disable

public class ModeGoScene : MonoBehaviour
{
	private void Start()
	{
		// Start resets delay to 1.5, replacing any value set in the inspector.
		delay = 1.5f;
		if (System.DateTime.Now.Hour == 3 && GameObject.Find("Baldi Intro"))
		{
			GameObject.Find("Baldi Intro").SetActive(false);
			GameObject.Find("Settings Music").SetActive(false);
		}
	}

	private void Update()
	{
		if (startDelay)
		{
			delay -= Time.deltaTime;
			if (System.DateTime.Now.Hour == 3)
			{
				SceneManager.LoadScene("THREEAM");
			}
		}
		// This check sits outside the startDelay block, but delay only drops while the countdown
		// runs, so nothing loads before a Go method is called. delayDone makes the load happen
		// once.
		if (delay <= 0f & !delayDone)
		{
			delayDone = true;
			loader.LoadSceneAsync(scene);
		}
	}

	public void GoCampingScene()
	{
		scene = "BusCamping";
		startDelay = true;
	}

	public void GoFarmingScene()
	{
		scene = "FarmCamping";
		startDelay = true;
	}

	private IEnumerator LoadAsyncData()
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(scene);
		while (!operation.isDone)
		{
			// Unity reports load progress up to 0.9 before activation, so dividing by 0.9 maps it
			// to 0..1. A progress of 0.45 shows "50%".
			float progress = Mathf.Clamp01(operation.progress / 0.9f);
			slider.value = progress;
			float percent = progress * 100f;
			textProgress.text = percent.ToString("0") + "%";
			yield return null;
		}
		textProgress.text = "Done!";
		yield break;
	}

	public float delay;
	

	private bool startDelay;

	private bool delayDone;

	private string scene;

	public Scene sceneLoader;

	public Slider slider;

	public TMP_Text textProgress;
	public SceneLoader loader;
}
