/*
 * Counts down maxTimer seconds after a collider leaves this trigger and starts the machine's
 * screensaver once when the countdown hits zero. A collider entering stops the countdown, refills
 * the timer, and ends a running screensaver if the notebook is present.
 */
using UnityEngine;

public class MathMachineTrigger : MonoBehaviour
{
	public MathMachine mathMachine;

	public float timer;

	public bool countdown;

	private bool reachedZero;

	public float maxTimer = 60f;

	private void Start()
	{
		timer = 0f;
	}

	private void Update()
	{
		if (countdown)
		{
			// reachedZero ensures StartScreenSaver is requested only once per countdown.
			if (timer > 0f)
			{
				reachedZero = false;
				timer -= Time.deltaTime;
			}
			else if (!reachedZero)
			{
				reachedZero = true;
				if (!mathMachine.screensaver)
				{
					mathMachine.StartScreenSaver();
				}
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		countdown = false;
		// The timer is refilled on entry, so each exit starts a full countdown.
		timer = maxTimer;
		if (mathMachine.screensaver && mathMachine.notebook.isActiveAndEnabled)
		{
			mathMachine.StopScreenSaver();
		}
	}

	private void OnTriggerExit(Collider other)
	{
		countdown = true;
	}
}
