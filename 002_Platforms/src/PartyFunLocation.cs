/*
 * Sends a partying NPC that touches this spot on to a different random spot of the party.
 */
using UnityEngine;

public class PartyFunLocation : MonoBehaviour // Actually Piñata
{
	public PartyScript Manager;

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "NPC" && other.GetComponent<NPC>().OnPartyHavingFun)
		{
			var location = Manager.RandomLocation();
			// Needs two or more locations for this loop to exit.
			while (location == this)
				location = Manager.RandomLocation(); // Can't go where you just went.
			other.GetComponent<NPC>().SetTarget(location.transform.position);
		}
	}
}
