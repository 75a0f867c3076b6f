/*
 * Hides the screen object whenever the Button on this same GameObject is clicked; the listener is
 * added in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackButtonScript : MonoBehaviour
{
	private Button button;
	public GameObject screen;

	// Start is called before the first frame update
	void Start()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(CloseScreen);
	}

	void CloseScreen() => screen.SetActive(false);
}
