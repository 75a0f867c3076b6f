/*
 * Spawns a short-lived object that follows a given transform on the horizontal plane at its own
 * height, and destroys itself after 10 seconds.
 */
using System;
using UnityEngine;

public class NPCGumScript : MonoBehaviour
{
	private Transform t;
	public void SetTransform(Transform _set)
	{
		this.t = _set;
	}
	private void Start()
	{
		UnityEngine.Object.Destroy(base.gameObject, 10f);
	}
	private void Update()
	{
		if (this.t != null)
		{
			// Copies X and Z from the followed transform but keeps this object's own Y.
			Vector3 position = this.t.position;
			position.y = base.transform.position.y;
			base.transform.position = position;
		}
	}
}
