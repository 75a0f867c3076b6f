/*
 * Feeds a touchpad's axes into the static MobileTouchScript values every frame, and rearranges the
 * mobile item slots when this object is enabled. Enabling and disabling both call MoveSlider on
 * the game controller.
 */
using UnityEngine;
using TouchControlsKit;

//TCK
public class MobileScript : MonoBehaviour
{
	private TCKTouchpad pad;

	private float sensitivity;

	private void Start()
	{
		// Reuses an existing TCKTouchpad on this object or adds one, so there is never a second
		// pad.
		if (!GetComponent<TCKTouchpad>())
		{
			pad = gameObject.AddComponent<TCKTouchpad>();
		}
		else
		{
			pad = GetComponent<TCKTouchpad>();
		}
		pad.sensitivity = 5f;
	}

	private void Update()
	{
		// These values are overwritten each frame, so they always reflect the pad's latest
		// reading.
		MobileTouchScript.XAxis = pad.axisX.value;
		MobileTouchScript.YAxis = pad.axisY.value;
	}

	private void OnEnable()
	{
		GameControllerScript gameControllerScript = UnityEngine.Object.FindObjectOfType<GameControllerScript>();
        // Without a game controller in the scene, neither the slider move nor the slot layout
        // happens.
        if (gameControllerScript == null) return;
        gameControllerScript.MoveSlider();
		if (Settings.GetInt("TypeHud", 1) == 1)
		{
            // Only slot 0 is checked, and the lookups below assume slots 1 to 5 exist whenever
            // slot 0 does.
            if (GameObject.Find("MobileItemSlot0") == null)
            {
                return;
            }
			// In layout 1 the six slots sit in a row at y = -9, about 55 px apart, from x = -278
			// to x = -5.
			GameObject.Find("MobileItemSlot0").GetComponent<RectTransform>().anchoredPosition = new Vector2(-278f, -9f);
			GameObject.Find("MobileItemSlot1").GetComponent<RectTransform>().anchoredPosition = new Vector2(-225f, -9f);
			GameObject.Find("MobileItemSlot2").GetComponent<RectTransform>().anchoredPosition = new Vector2(-170f, -9f);
			GameObject.Find("MobileItemSlot3").GetComponent<RectTransform>().anchoredPosition = new Vector2(-115f, -9f);
			GameObject.Find("MobileItemSlot4").GetComponent<RectTransform>().anchoredPosition = new Vector2(-60f, -9f);
			GameObject.Find("MobileItemSlot5").GetComponent<RectTransform>().anchoredPosition = new Vector2(-5f, -9f);
		}
	}

	private void OnDisable()
	{
		GameControllerScript gameControllerScript = UnityEngine.Object.FindObjectOfType<GameControllerScript>();
        if (gameControllerScript != null) gameControllerScript.MoveSlider();
	}
}
