/*
 * Sets an AudioSource's pitch from the "TimeSpeed" setting when enabled. While enabled it follows
 * changes to that setting through Settings.OnSettingChanged.
 */
using UnityEngine;

[DisallowMultipleComponent, RequireComponent(typeof(AudioSource))]
public class CustomAudioSource_AudioSourceSpeed : MonoBehaviour
{
	public AudioSource audioSource;

	private float speed;

	private void OnEnable()
	{
		// Doppler is zeroed on fully 3D sources so that motion does not shift the pitch set here.
		if (audioSource.spatialBlend >= 1f && audioSource.dopplerLevel > 0f)
		{
			audioSource.dopplerLevel = 0f;
		}
		speed = Settings.GetFloat("TimeSpeed", 1f);
		audioSource.pitch = speed;
		Settings.OnSettingChanged += OnSettingChange;
	}

	private void OnDisable()
	{
		// Unsubscribing stops the static event from calling a disabled component.
		Settings.OnSettingChanged -= OnSettingChange;
	}

	private void OnSettingChange(string Setting, object Value)
	{
		if (Setting == "TimeSpeed")
		{
			// The value must be a boxed float; a boxed value of any other type throws
			// InvalidCastException.
			float newSpeed = (float)Value;
			if (speed != newSpeed)
			{
				audioSource.pitch = newSpeed;
			}
			speed = newSpeed;
		}
	}
}
