/*
 * Sends crafters to goTarget when the player enters this trigger, and to fleeTarget (with true)
 * when the player leaves.
 */
using UnityEngine;

public class CraftersTriggerScript : MonoBehaviour
{
	public Transform goTarget;

	public Transform fleeTarget;

	public CraftersScript crafters;

	private void OnTriggerEnter(Collider other)
	{
		// Both handlers apply the same checks, so nothing is sent while crafters is attending the
		// party or inactive.
		if (!crafters.AttendingParty && other.tag == "Player" && crafters.isActiveAndEnabled)
		{
			crafters.GiveLocation(goTarget.position);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (!crafters.AttendingParty && other.tag == "Player" && crafters.isActiveAndEnabled)
		{
			crafters.GiveLocation(fleeTarget.position, true);
		}
	}
}
