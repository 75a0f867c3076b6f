/*
 * Polls the Interact button every frame into a static flag that other scripts read through
 * Intracting; the flag stays false while MultiplayerManager.instance.isBaldi is set.
 */
using UnityEngine;
using Platforms;

public class InteractScript : MonoBehaviour
{
	private PlatPlayer player;

	protected static bool isInteracting;

	private void Awake() =>
		player = PlatTools.GetPlatformPlayer();

	void Update()
	{
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi)
		{
			isInteracting = false;
			return;
		}
		// Both sources are press-style reads, so the flag is true only on the frame of the press.
		isInteracting = InputManager.usingTouch ?
			MobileInput.GetMobileInputButtonDown("Interact") :
			player.GetButtonDown("Interact");
	}
	
	/// <summary>
	/// Are we interacting with something?
	/// </summary>
	public static bool Intracting => isInteracting;
}
