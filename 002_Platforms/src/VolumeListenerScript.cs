/*
 * Keeps the "AudioVolume" setting in step with a slider: Start loads it and Update writes the
 * slider back every frame. `SetVolume` updates both, but needs an instance's Start to have run so
 * `staticSlider` is set. The last instance to start owns it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeListenerScript : MonoBehaviour
{
	private void Start()
	{
		this.slider.value = Settings.GetFloat("AudioVolume", 1f);
		VolumeListenerScript.staticSlider = this.slider;
	}

	private void Update()
	{
		Settings.SetFloat("AudioVolume", this.slider.value);
	}

	public static void SetVolume(float v)
	{
		Settings.SetFloat("AudioVolume", v);
		VolumeListenerScript.staticSlider.value = v;
	}

	public Slider slider;

	public static Slider staticSlider;
}
