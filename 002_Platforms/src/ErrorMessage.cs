/*
 * Shows an error pop-up with a shortened message, a close button and a details button that opens
 * the full stack trace. While countdownTimer is set, Update counts down in real time and removes
 * the pop-up at zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ErrorMessage : MonoBehaviour
{
	public float disappearMessageTimer;
	public string errorMessage;
	public string fullErrorMessageTrace;
	public bool countdownTimer;
	public TMP_Text stackText;
	private UnityEngine.Events.UnityAction closeDetailsAction;

	public void StartLogMessage()
	{
		if (errorMessage.Length >= 150)
		{
			errorMessage = errorMessage.Substring(0, 150) + "...";
		}
		transform.GetChild(0).GetComponentInChildren<TMP_Text>().text = errorMessage;
		transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
		{
			Destroy(
				gameObject
				, 0f);
		});
		transform.GetChild(0).GetChild(1).GetComponentInChildren<Button>().onClick.AddListener(() =>
		{
			// Opening the details pauses the auto-close, and the saved value restores it when the
			// details close, so a pop-up without a timer stays without one.
			stackText.text = fullErrorMessageTrace;
			stackText.transform.parent.gameObject.SetActive(true);
			if (closeDetailsAction != null)
			{
				return;
			}
			bool resumeCountDownTimer = countdownTimer;
			countdownTimer = false;
			Button closeDetailsButton = stackText.transform.parent.GetComponentInChildren<Button>();
			closeDetailsAction = () =>
			{
				countdownTimer = resumeCountDownTimer; // Resume timer disappearance here.
				stackText.transform.parent.gameObject.SetActive(false);
				closeDetailsButton.onClick.RemoveListener(closeDetailsAction);
				closeDetailsAction = null;
      };
			closeDetailsButton.onClick.AddListener(closeDetailsAction);
		});
	}

	private void Update()
	{
		if (countdownTimer)
		{
			disappearMessageTimer -= Time.unscaledDeltaTime;
			if (disappearMessageTimer <= 0f)
			{
				Destroy(
					gameObject
					, 0f);
			}
		}
	}
}
