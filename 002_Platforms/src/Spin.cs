/*
 * Rotates the object around the Y axis at speed degrees per second. When the player enters its
 * trigger, it holds them at its fourth child for 10 seconds, then moves them to a fixed point.
 */
using System.Collections;
using UnityEngine;

public class Spin : MonoBehaviour
{
	public float speed = 10f;

	public bool TeleportPlayer = true;

	private float currentSpeed;

	private Transform playe;

	private void Update()
	{
		currentSpeed = speed;
		if (TeleportPlayer && playe)
		{
			playe.transform.position = base.transform.GetChild(3).transform.position;
		}
		base.transform.Rotate(Vector3.up, currentSpeed * Time.deltaTime);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (TeleportPlayer && other.name == "Player" && !other.isTrigger)
		{
			playe = other.transform;
			StartCoroutine(playerTimer());
		}
	}

	private IEnumerator playerTimer()
	{
		yield return new WaitForSeconds(10f);
		if (TeleportPlayer && playe)
		{
			playe.position = new Vector3(-65f, 4f, -61.14f);
			playe = null;
		}
	}
}
