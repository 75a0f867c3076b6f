/*
 * Binds a UI slider to the TurnSensitivity setting, which defaults to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MouseSliderScript : MonoBehaviour
{
    public Slider slider;

    private void Start()
    {
        slider = GetComponent<Slider>();
        // The stored value is set before the listener is added, so loading it does not write it
        // straight back.
        slider.value = Settings.GetFloat("TurnSensitivity", 1f);
        slider.onValueChanged.AddListener((float value) =>
        {
            Settings.SetFloat("TurnSensitivity", value);
        });
    }
}
