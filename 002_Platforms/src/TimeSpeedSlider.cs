/*
 * Binds a slider to the "TimeSpeed" setting. OnEnable loads the setting, shows it as a percentage
 * and listens for changes. In multiplayer the slider is locked and changes are ignored. Pressing R
 * resets it to 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimeSpeedSlider : MonoBehaviour
{
	private void OnEnable()
	{
		this.slider = base.GetComponent<Slider>();
		// Stored values under 0.1, including a missing key read as 0, are replaced with 1.
		if (Settings.GetFloat("TimeSpeed", 0f) < 0.1f)
		{
			Settings.SetFloat("TimeSpeed", 1f);
		}
		this.slider.value = Settings.GetFloat("TimeSpeed", 1f);
		// The value is always saved, but it only takes effect on `timeScale` immediately in the
		// "MainMenu" scene. A value of 0.75 displays "75.0%".
		this.slider.onValueChanged.AddListener(delegate(float value)
		{
			if (!MultiplayerManager.isActive)
			{
				if (SceneManager.GetActiveScene().name == "MainMenu")
				{
					Time.timeScale = value;
				}
				Settings.SetFloat("TimeSpeed", value);
				float percent = value * 100f;
				this.speedValue.text = percent.ToString("0.0") + "%";
			}
		});
		if (!MultiplayerManager.isActive)
		{
			if (SceneManager.GetActiveScene().name == "MainMenu")
			{
				Time.timeScale = this.slider.value;
			}
		}
		float f = this.slider.value * 100f;
		this.speedValue.text = f.ToString("0.0") + "%";
		if (MultiplayerManager.isActive)
		{
			this.slider.interactable = false;
		}
	}

	private void Update()
	{
		if (MultiplayerManager.isActive)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			// Changing the slider value fires the listener, so the reset to 1 is also saved.
			this.slider.value = 1f;
		}
	}

	public Slider slider;

	public TMP_Text speedValue;
}
