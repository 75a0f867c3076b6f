/*
 * Hides its object when it starts: the multiplayer flags decide first, and only if neither applies
 * does a random roll decide.
 */
using UnityEngine;

public class ItemDisapperence : MonoBehaviour
{
	public float chance = -1;
	public bool disappearIfNotMultiplayer;
	public bool disappearIfMultiplayer;
	public int maxChance;
	public int minChance;
	// Start is called before the first frame update
	void Start()
	{
		if (!MultiplayerManager.isActive && disappearIfNotMultiplayer)
			gameObject.SetActive(false);
		else if (MultiplayerManager.isActive && disappearIfMultiplayer)
			gameObject.SetActive(false);
		else
		{
			// Chance is only needed for these next things
			chance = Mathf.RoundToInt(Random.Range(1f, maxChance));
			// For example, with maxChance 10 and minChance 3, the roll lands on a whole number
			// from 1 to 10, and the object survives only on 3 or below.
			if (chance > minChance)
				gameObject.SetActive(false);
		}
	}

}
