/*
 * Drives the pause menu with keyboard shortcuts that mirror its buttons: R resumes, Q and E open
 * the quit and restart confirmations, and O loads options additively. The quitAYSshown and
 * restartActive flags gate the keys, so Y and N answer whichever confirmation is open, and the
 * main shortcuts are ignored while a confirmation or the options scene is up. Restart is blocked
 * in multiplayer.
 */
using PitStop;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PauseScript : MonoBehaviour
{
	public GameControllerScript gc;
	public GameObject mainText;
	public GameObject quitText;
	public GameObject restart;
	public GameObject PauseBG;
	private bool quitAYSshown;
	public bool restartActive;
	EventSystem eventSystem;
	public GameObject[] buttonSelect = new GameObject[4];
	void Start()
	{
		if (gc == null)
		  gc = GameObject.Find("GameController").GetComponent<GameControllerScript>();
		// In multiplayer, the Quit button takes Restart's place and Restart is hidden.
		if (MultiplayerManager.isActive && GameObject.Find("RestartButton"))
		{
			GameObject.Find("QuitButton").GetComponent<RectTransform>().localPosition = GameObject.Find("RestartButton").GetComponent<RectTransform>().localPosition;
			GameObject.Find("RestartButton").SetActive(false);
		}
	}

	void OnEnable()
	{
		// Looked up each time the menu is enabled.
		eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
	}

	private void Update()
	{
		// R resumes rather than restarts; restart is on E.
		if (Input.GetKeyDown(KeyCode.R) & !quitAYSshown & !restartActive & !SeeOptionsExists())
		{
			resume();
		}
		if (Input.GetKeyDown(KeyCode.Q) & !quitAYSshown & !restartActive & !SeeOptionsExists())
		{
			quitPause();
		}
		if (Input.GetKeyDown(KeyCode.O) & !quitAYSshown & !restartActive & !SeeOptionsExists())
		{
			showOptions();
		}
		// Y and N do nothing unless one confirmation is open.
		if (Input.GetKeyDown(KeyCode.Y) & quitAYSshown & !restartActive)
		{
			quitGame();
		}
		else if (Input.GetKeyDown(KeyCode.N) & quitAYSshown & !restartActive)
		{
			notQuitGame();
		}
		if (Input.GetKeyDown(KeyCode.E) & !quitAYSshown & !restartActive & !SeeOptionsExists())
		{
			showRestartAYS();
		}
		if (Input.GetKeyDown(KeyCode.Y) & !quitAYSshown & restartActive)
		{
			restartGame();
		}
		else if (Input.GetKeyDown(KeyCode.N) & !quitAYSshown & restartActive)
		{
			hideRestartAYS();
		}
	}

	public void resume()
	{
		gc.UnpauseGame();
	}

	public void quitPause()
	{
		mainText.SetActive(false);
		quitText.SetActive(true);
		quitAYSshown = true;
	}

	public void quitGame()
	{
		// Quitting spends one NullScript attempt when any remain, then loads the Starter scene.
		if (NullScript.Attempts > 0)
		{
			NullScript.Attempts--;
		}
		SceneManager.LoadScene("Starter");
	}

	public void notQuitGame()
	{
		mainText.SetActive(true);
		quitText.SetActive(false);
		quitAYSshown = false;
	}

	public void showOptions()
	{
		SceneManager.LoadSceneAsync("OptionsMenu", LoadSceneMode.Additive);
	}

	public bool SeeOptionsExists()
	{
		// Any second loaded scene counts as the options menu being open.
		return SceneManager.sceneCount >= 2;
	}

	public void showRestartAYS()
	{
		// In multiplayer, a five-second notice replaces the confirmation.
		if (MultiplayerManager.isActive)
		{
			InputManager.DisplayEvent("This action is disabled on multiplayer.", 5f, null, "OK");
			return;
		}
		restartActive = true;
		restart.SetActive(true);
		mainText.SetActive(false);
	}

	public void hideRestartAYS()
	{
		mainText.SetActive(true);
		restartActive = false;
		restart.SetActive(false);
	}

	public void restartGame()
	{
		if (MultiplayerManager.isActive)
		{
			InputManager.DisplayEvent("You can not restart while in a multiplayer game.", 5f, null, "OK");
			return;
		}
		gc.restartga();
		PauseBG.SetActive(false);
		restart.SetActive(false);
	}
}
