using UnityEngine;

public class PickupAnimationScript : MonoBehaviour
{
	private Transform transform;
	[SerializeField] private float amplitude = 0.5f;
	[SerializeField] private float centerY = 1f;
	private bool OnOptimized;

	[SerializeField] private bool NoOptimize;

	private void Start()
	{ // Camera.current is Null when rendering the pickup. 
	  // So of course Optimization Settings requires this.
		OnOptimized = !NoOptimize && Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault);
		transform = base.transform;
	}

	private void Update()
	{
		// Update does not do culling. So if it is optimized,
		// Use OnWillRenderObject instead.
		if (!OnOptimized)
		{
			transform.localPosition = new(0f, 
			Mathf.Sin(Time.time * 2f) * amplitude + centerY, 0f
			);
		}
	}

	private float time;
	private float waitTime;
	const float ktang = Mathf.Deg2Rad;
	const float UpdateFrequency = 400f; // The larger the faster the level optimization is.
	
	private void OnWillRenderObject()
	{ // Culling method. Great for FPS.
		if (OnOptimized)
		{
			var cam = Camera.current;
			time += Time.deltaTime;
			if (time < waitTime)
			{ // This is required. Optimization also is not supposed to be as expensive too.
				return;
			}
			time = 0; // Rehearse time requirement
			try
			{
				var distance = Vector3.Distance(transform.position, cam.transform.position);
				if (distance > 125f)
				{
					return;
				}
				waitTime = distance / UpdateFrequency;
			}
			catch { } // squash any errors on this update. Don't want the game to freeze.
			transform.localPosition = Vector3.up 
			* (System.MathF.Sin(Time.time * 2f) * amplitude + centerY);
		}
	}
}
