/*
 * Holds a text reference for an event timer; Update does nothing.
 */
using TMPro;
using UnityEngine;

public class EventTimer : MonoBehaviour
{
	public TMP_Text eventTimer;

	private void Update()
	{
	}
}
