/*
 * Ties one slider to one volume: the saved value is loaded at start, and each change goes to the
 * listener or to the mixer parameter named VolumeValue, is shown as a percentage and is saved.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using TMPro;

public class AudioManagerSlider : MonoBehaviour
{
	public AudioMixer gameMixer;
	public TMP_Text PercentageText;

	private Slider slider;

	public string VolumeValue;

	private string PercentageTemplate;

	//Start NEEDS TO BE START NOT AWAKE ARG!!!!!!!!!!!!!!!!!!!!!!!!!
	private void Start()
	{
		PercentageTemplate = PercentageText.text.Replace("100.0%", "{VOL}");

		slider = GetComponent<Slider>();
		slider.onValueChanged.AddListener(OnVolumeChanged);
		slider.value = Settings.GetFloat("Volume_" + VolumeValue, 1f);
	}

	public void OnVolumeChanged(float val)
	{
		if (VolumeValue == "MasterVolume")
		{
			AudioListener.volume = val;
		}
		else
		{
			if (val <= 0)
			{
				gameMixer.SetFloat(VolumeValue, -80);
			}
			else
			{
				// Turns the 0–1 slider value into decibels, so 0.5 gives about -6 dB and 1 gives 0
				// dB; zero maps to -80 because Log10(0) is negative infinity.
				gameMixer.SetFloat(VolumeValue, Mathf.Log10(val) * 20);
			}
		}
		PercentageText.text = PercentageTemplate.Replace("{VOL}", (val * 100f).ToString("0.0")+"%");

		Settings.SetFloat("Volume_" + VolumeValue, val);
	}

}
