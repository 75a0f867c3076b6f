using UnityEngine;

public class OptimizationColliderBB : MonoBehaviour
{
	// This Optimization is for BB. Creating extra cameras are expensive and will cause FPS to plummet.
	// Recommended for weaker hardware.
	private bool IsInside;

	private void Awake()
	{
		if (Settings.GetString("ModeType", "Normal") != "BB")
		{ // Not BB. This Script will not be necessary.
			Destroy(gameObject);
		}
	}
	
	private void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player" && !IsInside)
		{
			IsInside = true;
			Camera.main.useOcclusionCulling = false; // Turn off Occlusion Culling, as we don't need it (and is not smart enough)
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			IsInside = false;
			Camera.main.useOcclusionCulling = Settings.GetBool("OcclusionCulling", GameOptimizer.OptimizationDefault); // Restore Occlusion Culling. Again.
		}
	}
}
