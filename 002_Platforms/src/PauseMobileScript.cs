/*
 * Touch pause button that toggles the game controller's pause, showing the play sprite while
 * paused and the pause sprite otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMobileScript : MonoBehaviour
{
	public Color imageColor = Color.black;
	private Image image;
	public GameControllerScript gc;
	public Sprite play;
	public Sprite pause;

	private void Start()
	{
		// Always looked up, replacing any Inspector value.
		gc = FindObjectOfType<GameControllerScript>();
		image = GetComponent<Image>();
		image.color = imageColor;
	}

	private void Update()
	{
		if (gc.gamePaused)
		{
			image.sprite = play;
		}
		else
		{
			image.sprite = pause;
		}
	}

	public void Pause()
	{
		if (!gc.gamePaused)
		{
			gc.PauseGame();
		}
		else
		{
			gc.UnpauseGame();
		}
	}
}
