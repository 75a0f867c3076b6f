/*
 * Like MobileScript, copies touchpad axes into MobileTouchScript each frame, but leaves the pad's
 * sensitivity unchanged and does no HUD work.
 */
using UnityEngine;
using TouchControlsKit;

public class MobileScriptAxisesOnly : MonoBehaviour
{
	private TCKTouchpad pad;

	private float sensitivity;

	private void Start()
	{
		if (!GetComponent<TCKTouchpad>())
		{
			pad = gameObject.AddComponent<TCKTouchpad>();
			return;
		}
		pad = GetComponent<TCKTouchpad>();
	}

	private void Update()
	{
		MobileTouchScript.XAxis = pad.axisX.value;
		MobileTouchScript.YAxis = pad.axisY.value;
	}
}
