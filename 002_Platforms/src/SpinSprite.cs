/*
 * Spins its object about the local Z axis at speed degrees per second.
 */
using UnityEngine;

public class SpinSprite : MonoBehaviour
{
	private void Update()
	{
		base.transform.Rotate(0f, 0f, this.speed * Time.deltaTime);
	}

	public float speed = 10f;
}
