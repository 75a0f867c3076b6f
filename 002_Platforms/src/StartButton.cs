/*
 * Starts the game from the menu button, branching on the local clock's hour. At hour 3 it hides
 * the intro objects on load and jumps straight to the "THREEAM" scene; otherwise it activates the
 * Transition object. Any exception is shown for 15 seconds and then rethrown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class StartButton : MonoBehaviour
{
	private void Start()
	{
		if (DateTime.Now.Hour == 3)
		{
			if (GameObject.Find("Baldi Intro"))
			{
				GameObject.Find("Baldi Intro").SetActive(false);
				GameObject.Find("Settings Music").SetActive(false);
			}
		}
	}

	public void StartGame()
	{
		try
		{
			if (DateTime.Now.Hour == 3)
			{
				SceneManager.LoadScene("THREEAM");
			}
			else
			{
				this.Transition.SetActive(true);
			}
		}
		catch (TypeInitializationException ex)
		{
			InputManager.DisplayException(new Exception("We're sorry, but we're unable to access the System.DateTime API. Please check your logs.", ex), 15f);
			throw;
		}
		catch (Exception ex2)
		{
			InputManager.DisplayException(ex2, 15f);
			throw;
		}
	}

	private Button button;

	public GameObject eventBox;

	public GameObject Transition;
}
