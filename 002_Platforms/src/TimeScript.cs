/*
 * Shows the local time on a TMP text on every unpaused frame and compares it with
 * `GoalScript.Goal`. After the goal passes, it starts the cinematic if the swinging door has
 * opened. Otherwise it recalculates the goal.
 */
using System;
using TMPro;
using UnityEngine;

public class TimeScript : MonoBehaviour
{
	private void Start()
	{
		this.Text = base.GetComponent<TMP_Text>();
	}

	private void Update()
	{
		// Latches true on the first frame the door's outside material is the open one, and never
		// resets.
		if (!this.HasOpened && this.SwingingDoor.outside.sharedMaterial == this.SwingingDoor.open)
		{
			this.HasOpened = true;
		}
		if (Time.timeScale != 0f)
		{
			this.Text.text = DateTime.Now.ToLongTimeString();
			if (DateTime.Now >= GoalScript.Goal)
			{
				if (this.HasOpened)
				{
					this.CinematicSystem.gameObject.SetActive(true);
					return;
				}
				// Reached only while the door has not opened.
				this.Goal.CalculateGoal();
				Debug.Log("Updating time since the player missed the time slot.");
			}
		}
	}

	private TMP_Text Text;

	private bool CueFinished;

	public Cinematic CinematicSystem;

	[SerializeField]
	private GoalScript Goal;

	[SerializeField]
	private SwingingDoorScript SwingingDoor;

	private bool HasOpened;
}
