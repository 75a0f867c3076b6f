/*
 * Shows the elevator prompt while the player is in the trigger and hasn't entered yet: a key
 * prompt for non-touch input and a mobile button for touch. The static flags are shared across
 * scripts and reset in Start.
 */
using Platforms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnterToElevatorButton : MonoBehaviour
{
	public static bool IsUSINGELEVATE;
	public static bool InTrigger;
	public static bool HasEnteredElevator;
	[SerializeField]
	private GameObject EnterToElevator;
	[SerializeField]
	private GameObject EnterToElevatorMobile;
	[SerializeField]
	private TMP_Text ElevateText;
  private PlatPlayer input;

  private void Start()
	{
		IsUSINGELEVATE = false;
		InTrigger = false;
		HasEnteredElevator = false;
    input = PlatTools.GetPlatformPlayer();
    EnterToElevatorMobile.SetActive(false);
	}

	private void Update()
	{
		IsUSINGELEVATE = input.GetButton("Use");
		if (!InputManager.usingTouch && InTrigger && !HasEnteredElevator)
		{
			// The key name is read only when the prompt is about to appear; if the lookup throws,
			// the earlier text stays.
			if (!EnterToElevator.activeSelf)
			{
        try
        {
          ElevateText.text = input.GetKeyName("Use", false);
				}
        catch { }
      }
			ElevateText.color = (IsUSINGELEVATE ? Color.green : Color.white);
		}
		EnterToElevator.SetActive(!InputManager.usingTouch && InTrigger && !HasEnteredElevator);
		EnterToElevatorMobile.SetActive(InputManager.usingTouch && InTrigger && !HasEnteredElevator);
		// While the mobile prompt is hidden, a held mobile Use button is released so it doesn't
		// carry over.
		if (!EnterToElevatorMobile.activeSelf && (IsUSINGELEVATE && MobileInput.GetMobileInputButton("Use")))
		{
			MobileInput.SetTriggerButton("Use", false);
		}
	}
}
