/*
 * Keeps the attached AudioSource's pitch equal to the TimeSpeed setting, reading it on enable and
 * following setting-change events until disabled.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource)), DisallowMultipleComponent]
public class AudioSourceSpeed : MonoBehaviour
{
	private AudioSource audioSource;

	private float speed;

	private void OnEnable()
	{
		audioSource = GetComponent<AudioSource>();

		// Doppler is zeroed on fully 3D sources so that motion does not shift the pitch set here.
		if (audioSource.spatialBlend >= 1 & audioSource.dopplerLevel > 0)
			audioSource.dopplerLevel = 0;

		speed = Settings.GetFloat("TimeSpeed");
		audioSource.pitch = speed;

		Settings.OnSettingChanged += OnSettingChange;
	}
	private void OnDisable() => Settings.OnSettingChanged -= OnSettingChange;

	void OnSettingChange(string Setting, object Value)
	{
		if (Setting == "TimeSpeed")
		{
			float val = (float)Value;
			if (speed != val)
			{
				audioSource.pitch = val;
			}
			speed = val;
		}
	}
}
