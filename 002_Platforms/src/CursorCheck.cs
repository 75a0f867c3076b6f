/*
 * Runs once at load to settle the mouse. It locks and then frees the cursor, copies the global
 * cursor position into CursorControllerScript's shared coordinates, applies the custom cursor
 * texture and then removes itself.
 */
using UnityEngine;
using Platforms;
using System.Collections;

public class CursorCheck : MonoBehaviour
{
	public PlatPlayer platform;

	public Texture2D cursor;

	private Texture2D currentCursor;

    private void Awake()
	{
		StartCoroutine(GetMouse());
	}

	private IEnumerator GetMouse()
	{
		platform = PlatTools.GetPlatformPlayer();
		Cursor.lockState = CursorLockMode.Locked;
		float delay = 0.2f;
		// Unscaled time keeps both waits running while timeScale is 0.
		while (delay > 0f)
		{
			delay -= Time.unscaledDeltaTime;
			yield return null;
		}
		Cursor.lockState = CursorLockMode.None;
		float delay2 = 0.1f;
		while (delay2 > 0f)
		{
			delay2 -= Time.unscaledDeltaTime;
			yield return null;
		}
		Vector2 position = platform.GetGlobalCursorPosition(false);
		int x = (int)position.x;
		int y = (int)position.y;
		CursorControllerScript.xPos = x;
		CursorControllerScript.yPos = y;
		Cursor.SetCursor(cursor, Vector2.zero, CursorMode.Auto);
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		// Removes only this component; the GameObject stays.
		Destroy(this);
	}
}
