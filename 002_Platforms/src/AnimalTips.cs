/*
 * Shows the tips only on first play, then records that they were shown.
 */
using UnityEngine;

public class AnimalTips : MonoBehaviour
{
	private void Start()
	{
		if (Settings.HasKey("AnimalTips_HasShown"))
		{
			base.gameObject.SetActive(value: false);
		}
		else
		{
			Settings.SetInt("AnimalTips_HasShown", 1);
		}
	}
}
