/*
 * Fires the hearing-indicator animator triggers unless the BaldiIndicator setting hides them: 3
 * hides all, 1 hides hear and confused, and 2 hides lost and found.
 */
using UnityEngine;

public class BaldiInidcatorScript : MonoBehaviour
{
    public Animator baldiInidcator;

    int Index;

    void Start()
	{
		baldiInidcator = GetComponent<Animator>();
		Index = Settings.GetInt("BaldiIndicator");
	}

	/// <summary>
	/// Changes are followed only while the component is enabled; Start reads the stored value.
	/// </summary>
	private void OnEnable() => Settings.OnSettingChanged += OnSettingChanged;

	private void OnDisable() => Settings.OnSettingChanged -= OnSettingChanged;

	private void OnSettingChanged(string setting, object val)
	{
		if (setting == "BaldiIndicator")
			Index = (int)val;
	}

	public void TriggerHear()
	{
		if (Index == 3 || Index == 1)
			return;

		baldiInidcator.SetTrigger("Baldi_Ind");
	}

	public void TriggerConfused()
	{
		if (Index == 3 || Index == 1)
			return;

		baldiInidcator.SetTrigger("Baldi_ConInd");
	}

	public void TriggerLost()
	{
		if (Index == 3 || Index == 2)
			return;

		baldiInidcator.SetTrigger("ConInd");
    }

	public void TriggerFound()
	{
		if (Index == 3 || Index == 2)
			return;

		baldiInidcator.SetTrigger("FoundInd");
    }
}
