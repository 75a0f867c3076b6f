/*
 * Binds one settings control on Start. A dropdown loads an int, DefaultVal if unset, and saves
 * every change. A toggle loads "true" or "false", "true" if unset, and saves every change.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HudToggle : MonoBehaviour
{
	private void Start()
	{
		if (IsTypeHud)
		{
			Dropdown.value = Settings.GetInt(Setting, this.DefaultVal);

			Dropdown.onValueChanged.AddListener((int val) =>
			{
				Settings.SetInt(Setting, val);
			});
		}
		else
		{
			hudEnabled = Settings.GetString(Setting, "true");
			// Any other stored string leaves the toggle as it was set in the scene.
			if (hudEnabled == "true")
			{
				toggle.isOn = true;
			}
			else if (hudEnabled == "false")
			{
				toggle.isOn = false;
			}

			toggle.onValueChanged.AddListener((bool val) =>
			{
				if (IsTypeHud) return;
				Settings.SetString(Setting, val ? "true" : "false");
			});
		}
	}

	public bool IsTypeHud;

	public string Setting = "Hud";

	public int DefaultVal = 1;

	public UnityEngine.UI.Toggle toggle;

	public TMP_Dropdown Dropdown;

	private string hudEnabled;
}
