/*
 * Handles the main-menu quit button. The first press starts loading the Credits scene in the
 * background and plays a farewell clip, and the scene activates only once the clip has finished. A
 * second press during that wait closes the application at once. The button hides itself on Switch
 * and Android.
 */
using Platforms;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class ExitButtonScript : MonoBehaviour
{
	public CursorControllerScript cursorController;
	private Button button;
	private bool exited;
	private bool exitedTwice;
  public ApplicationConfigure app;
  public AudioClip audio2;
	public MainMenuButton settingsButton;

	private void Start()
	{
		cursorController.UnlockMouseNonStatic();
		button = GetComponent<Button>();
		button.onClick.AddListener(ExitGame);
		if (CurrentDevice.currentPlatform == PFPlatform.Switch || CurrentDevice.currentPlatform == PFPlatform.Android)
    {
			gameObject.SetActive(false);
		}
	}

	private void ExitGame()
	{
		// After the first press, only the second press closes the app; any press after that does
		// nothing.
		if (exited)
    {
			if (!exitedTwice)
      {
				exitedTwice = true;
				ApplicationConfigure.closeApplication();
			}
			return;
		}
		exited = true;
		StartCoroutine(exitDelay());
		settingsButton.enabled = false;
	}

	private IEnumerator exitDelay()
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync("Credits");
		operation.allowSceneActivation = false;
		var a = new GameObject("Thanks for playing!").AddComponent<AudioSource>();
		a.clip = audio2;
		a.outputAudioMixerGroup = InputManager.instance == null ? null : InputManager.instance.ACharacters;
		a.Play();
		yield return new WaitForSecondsRealtime(audio2.length);
		operation.allowSceneActivation = true;
	}
}
