/*
 * A wind zone. SetEnabled shows or hides the zone's own renderer and its first child's renderer.
 * While the zone is shown, the player inside the trigger gets a `windVelocity` of `forward` × 6.5.
 * Leaving the trigger or disabling the zone zeroes it. `WindVelocity` mirrors the active state
 * each frame, and `SetYOffset` scrolls both textures.
 */
using UnityEngine;

public class WindElement : MonoBehaviour
{
	public Vector3 WindVelocity { get; private set; }

	private void Start()
	{
		this.ps = Object.FindObjectOfType<PlayerScript>();
		this.renderer1 = base.GetComponent<MeshRenderer>();
		// Only logs; execution continues.
		if (!base.GetComponent<MeshRenderer>())
		{
			Debug.LogError("For some reason, we can't get the mesh renderer D:");
		}
		// Requires at least one child with a `MeshRenderer`.
		this.renderer2 = base.transform.GetChild(0).GetComponent<MeshRenderer>();
		this.SetEnabled(false);
	}

	private void Update()
	{
		if (this.isActive)
		{
			this.WindVelocity = base.transform.forward * 6.5f;
			return;
		}
		this.WindVelocity = Vector3.zero;
	}

	public void SetEnabled(bool value)
	{
		this.renderer1.enabled = value;
		this.renderer2.enabled = value;
		this.isActive = value;
		// Disabling also clears the player's wind, so a player standing inside stops being pushed.
		if (!value && this.ps.windVelocity != Vector3.zero)
		{
			this.ps.windVelocity = Vector3.zero;
		}
	}

	public void SetYOffset(float offset)
	{
		// Hidden zones skip the offset.
		if (!this.renderer1.enabled && !this.renderer2.enabled)
		{
			return;
		}
		this.renderer1.material.mainTextureOffset = new Vector2(0f, offset);
		this.renderer2.material.mainTextureOffset = new Vector2(0f, offset);
	}

	private void OnTriggerStay(Collider other)
	{
		// `renderer1.enabled` and `isActive` are set together in SetEnabled.
		if (other.tag == "Player" && this.renderer1.enabled)
		{
			this.ps.windVelocity = base.transform.forward * 6.5f;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		// Clears the wind on exit whether or not the zone is shown.
		if (other.tag == "Player")
		{
			this.ps.windVelocity = Vector3.zero;
		}
	}

	private MeshRenderer renderer1;

	private MeshRenderer renderer2;

	private PlayerScript ps;

	public bool isActive;
}
