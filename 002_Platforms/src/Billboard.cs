/*
 * Turns an object to face the main camera about the vertical axis only. By default this runs every
 * LateUpdate. In optimized mode it turns only when the object becomes visible or is about to
 * render, and waits longer between turns the farther the object is from the camera. Balloons,
 * nameplates and, in multiplayer, a billboard under "Baldi" always use the per-frame path.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	private Transform m_Camera;

    // If it's optimized, just face where the player had been
    private bool OnOptimized;

    private const float UpdateFrequency = 1000f;

    private float time;

    private bool doNotOptimize;

    private float waitTime;

    /// <summary>
    /// Hides Component.transform and is assigned only in optimized mode, so only the optimized
    /// paths use it.
    /// </summary>
    private Transform transform;

    private void Start()
    {
        m_Camera = Camera.main.transform;
        OnOptimized = Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault);
        if (OnOptimized)
        {
            transform = base.transform;
        }
        // The OnOptimized check comes first so the unassigned field is never read in unoptimized
        // mode.
        if (MultiplayerManager.isActive && OnOptimized && transform.parent != null && transform.parent.name == "Baldi")
        {
            OnOptimized = false;
        }
        if (base.name.EndsWith(" Balloon"))
        {
            OnOptimized = false;
        }
        if (base.name == "Nameplate")
        {
            OnOptimized = false;
        }
    }

    private void LateUpdate()
	{
		if (!OnOptimized)
		{
			base.transform.LookAt(base.transform.position + m_Camera.rotation * Vector3.forward, m_Camera.rotation * Vector3.up);
            // Zeroing local x and z keeps the sprite upright so it only yaws toward the camera.
            base.transform.localEulerAngles = new Vector3(0f, base.transform.localEulerAngles.y, 0f);
		}
	}

	private void OnBecameVisible()
	{
		if (OnOptimized)
		{
			m_Camera = Camera.main.transform;
			transform.rotation = Quaternion.Euler(0f, m_Camera.rotation.eulerAngles.y, 0f);
		}
	}

	private void OnWillRenderObject()
	{
		if (OnOptimized)
		{
			m_Camera = Camera.main.transform;
            time += Time.unscaledDeltaTime;
            if (time < waitTime && !doNotOptimize)
            {
                return;
            }
            time = 0f;
            try
			{
                if (!doNotOptimize)
                {
                    // The wait scales with distance; at 50 units the next turn waits at least 0.05
                    // seconds of unscaled time.
                    waitTime = Vector3.Distance(transform.position, m_Camera.position) / UpdateFrequency;
                }
                transform.rotation = Quaternion.Euler(0f, m_Camera.rotation.eulerAngles.y, 0f);
            }
			catch
			{
			}
		}
	}
}
