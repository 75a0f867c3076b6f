/*
 * On Awake, destroys its object when two or more scenes are loaded, and unloads sceneName when
 * three or more are.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DuplicateManager : MonoBehaviour
{
	public string sceneName = "OptionsMenu";

	private void Awake()
	{
		if (SceneManager.sceneCount >= 2)
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
		if (SceneManager.sceneCount >= 3)
		{
			SceneManager.UnloadSceneAsync(this.sceneName);
		}
	}
}
