/*
 * While touch input is in use, sets the animator bool "b" on any touch and clears it after 5
 * seconds with no touches.
 */
using UnityEngine;

public class MobileFadeIn : MonoBehaviour
{
	[SerializeField]
	private Animator anim;
	private float Duration;

	private void Update()
	{
		if (InputManager.usingTouch)
		{
			if (Input.touchCount > 0)
			{
				anim.SetBool("b", true);
				// Each touch restarts the 5-second countdown, so "b" stays true while touches keep
				// coming.
				Duration = 5f;
			}
			if (Duration > 0f)
			{
				Duration -= Time.deltaTime;
				if (Duration <= 0f)
				{
					Duration = 0f;
					anim.SetBool("b", false);
				}
			}
		}
	}
}
