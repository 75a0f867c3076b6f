/*
 * While interacting, raycasts each frame from the reticle and, when the first non-trigger hit on
 * Mask is this object, passes IsRight to Reflex.
 */
using UnityEngine;

public class DrReflexHand : MonoBehaviour
{
	public DrReflex Reflex;

	public bool IsRight;

	public LayerMask Mask;

	private void Update()
	{
		Ray ray = Camera.main.ScreenPointToRay(ReticleScript.Position());
		RaycastHit raycastHit;
		if (InteractScript.Intracting && Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, Mask, QueryTriggerInteraction.Ignore) && raycastHit.transform == base.transform)
		{
			Reflex.Answer(IsRight);
		}
	}
}
