/*
 * Vibrates a PlayStation controller after the static Play call. Strength starts at 0.8 and falls
 * by 0.6 per unscaled second, so it lasts about 1.3 s. The state is static, so every active
 * instance advances the same countdown.
 */
using UnityEngine;

public class Hang : MonoBehaviour
{
	private void Update()
	{
		if (play)
		{
			if (VibrateDuration > 0f)
			{
				if (Platforms.CurrentDevice.currentPlatform == Platforms.PFPlatform.PlayStation)
					Platforms.CurrentDevice.VibrateController(VibrateDuration, VibrateDuration);
				VibrateDuration -= Time.unscaledDeltaTime * 0.6f;
			}
			else
			{
				if (play)
				{
					play = false;
					if (Platforms.CurrentDevice.currentPlatform == Platforms.PFPlatform.PlayStation)
						Platforms.CurrentDevice.StopVibrateController();
				}
			}
		}
	}

	public static void Play()
	{
		VibrateDuration = 0.8f;
		play = true;
	}

	public AudioClip CopyrightedHangSound;
	private static float VibrateDuration;
	private static bool play;
}
