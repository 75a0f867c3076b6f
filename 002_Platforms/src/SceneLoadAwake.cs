/*
 * Starts loading sceneName through the SceneLoader on the same object in Awake, right away or
 * after delayTime seconds of scaled time; the SkipUpdatesAndGaps setting forces the immediate
 * load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoadAwake : MonoBehaviour
{
	private void Awake()
	{
		if (Settings.GetBool("SkipUpdatesAndGaps", false))
		{
			this.delay = false;
		}
		if (this.delay)
		{
			base.StartCoroutine(this.loadDelay(this.delayTime));
			return;
		}
		base.GetComponent<SceneLoader>().LoadSceneAsync(this.sceneName);
	}

	private IEnumerator loadDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		base.GetComponent<SceneLoader>().LoadSceneAsync(this.sceneName);
		yield break;
	}

	public string sceneName;

	public bool delay;

	public float delayTime;
}
