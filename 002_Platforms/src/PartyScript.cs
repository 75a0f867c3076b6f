/*
 * Runs the party event: balloons show while RandomEventManager.party is true, NPCs entering the
 * trigger during a party are marked and sent to a random fun location, and leaving clears the
 * mark.
 */
using UnityEngine;

public class PartyScript : MonoBehaviour
{
	public PartyFunLocation[] Locations;
	public RandomEvent RandomEventManager;
	public GameObject PartyBalloons;
	bool PartyActive;

	void Update()
	{
		// Balloons change only when the party flag flips, compared against last frame's value.
		if (!PartyActive && RandomEventManager.party)
			PartyBalloons.SetActive(true);
		else if (PartyActive && !RandomEventManager.party)
			PartyBalloons.SetActive(false);

		PartyActive = RandomEventManager.party;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (RandomEventManager.party && other.tag == "NPC")
		{
			other.GetComponent<NPC>().OnPartyHavingFun = true; // Why set target here?? Because the NPC couldn't exit the trigger.
			other.GetComponent<NPC>().SetTarget(RandomLocation().transform.position);
		}
	}

	public PartyFunLocation RandomLocation()
	{
		return Locations[Random.Range(0, Locations.Length)];
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "NPC")
			other.GetComponent<NPC>().OnPartyHavingFun = false;
	}
}
