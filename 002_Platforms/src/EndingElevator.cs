/*
 * Counts Timer down once and, when it reaches zero, triggers the "open" animation and plays the
 * elevator sound.
 */
using UnityEngine;

public class EndingElevator : MonoBehaviour
{
    public Animator Anim;
    public AudioSource Elevator;
	public float Timer = 5;
	private void Update()
	{
		if(Timer > 0)
		{
			Timer -= Time.deltaTime;
			if(Timer <= 0)
			{
				Anim.SetTrigger("open");
				Elevator.Play();
			}
		}
	}
}
