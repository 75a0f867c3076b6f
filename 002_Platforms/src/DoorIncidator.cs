/*
 * Shows a sprite marker at a given spot, raised to height Y, for 30 seconds and then hides it;
 * Hide ends it at once.
 */
using UnityEngine;

public class DoorIncidator : MonoBehaviour
{
	public float Y = 2f;

	private SpriteRenderer render;

	private float timer;

	private void Start()
	{
		this.render = base.GetComponent<SpriteRenderer>();
		this.render.enabled = false;
		this.render.allowOcclusionWhenDynamic = false;
	}

	private void Update()
	{
		// Unscaled time keeps the countdown running while the game's time scale is slowed or
		// stopped.
		this.render.enabled = (this.timer > 0f);
		this.timer -= ((this.timer > 0f) ? Time.unscaledDeltaTime : 0f);
	}

	public void Hide()
	{
		this.timer = 0f;
	}

	public void Show(Vector3 position)
	{
		position.y = this.Y;
		base.transform.position = position;
		this.timer = 30;
	}
}
