/*
 * Toggles a minimap panel: the OpenMap button plays an open or close animation, and coroutines
 * finish the change once the animation has run. The flag showing blocks new toggles while a change
 * is in progress, and minimapShown records whether the map is open. The minimap camera renders
 * only while the map is open. The first time the map opens under certain settings, a performance
 * notice is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Platforms;

public class MinimapScript : MonoBehaviour
{
	public Animator miniAnim;

	private bool minimapShown;

	private bool showing;

	private PlatPlayer player;

	private GameControllerScript gc;

    private Camera MinimapCamera;

    bool EventAlert;

	private void Awake()
	{
		player = PlatTools.GetPlatformPlayer();
        MinimapCamera = GameObject.Find("MiniMapCamera").GetComponent<Camera>();
        MinimapCamera.enabled = false;
        gc = FindObjectOfType<GameControllerScript>();
	}

	private void Update()
	{
        // While a HASManager exists on the game controller, the minimap never toggles.
        if (gc.HASManager != null)
            return;

        // A timeScale of 0 blocks toggling while the game is paused, and showing blocks it during
        // an animation.
        if (player.GetButtonDown("OpenMap") && !showing && Time.timeScale != 0) {
            // The !minimapShown test blocks only opening while movement is paused, so an open map
            // can still be closed.
            if (MultiplayerManager.isActive && MultiplayerManager.instance.PauseMovement && !minimapShown)
                return;
            if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi)
                return;

			if (!minimapShown)
			{
				showing = true;
				StartCoroutine(openDelay());
				miniAnim.gameObject.SetActive(true);
				miniAnim.SetTrigger("open");
			}
			else
			{
				showing = true;
				minimapShown = false;
				miniAnim.SetTrigger("close");
				StartCoroutine(close1Delay());
				StartCoroutine(closeDelay());
			}
		}
	}

	/// <summary>
	/// Waits for the open animation, then unlocks input and starts rendering the minimap camera.
	/// </summary>
	private IEnumerator openDelay()
	{
		yield return new WaitForSeconds(0.75f);
		showing = false;
		minimapShown = true;
        MinimapCamera.enabled = true;
        // EventAlert limits this notice to once per component instance; the "Show Them Anyway"
        // callback turns occlusion culling back off and shows a red warning.
        if (!EventAlert && NullManager.Instance != null && !Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault))
        {
            MinimapCamera.useOcclusionCulling = true;
            EventAlert = true;
            InputManager.DisplayEvent("You may see missing floors on your minimap to ensure better performance.", 5f, (EventMessage ev) =>
            {
                MinimapCamera.useOcclusionCulling = false;
                ev.Disappear();
                InputManager.DisplayEvent("WARNING: You'll receive heavy lag spikes while using your minimap.", Color.red, 5f, null, "OK");
            }, "Show Them Anyway");
        }

        if (Settings.GetBool("1.4Shaders", false))
        {
            MinimapCamera.transform.position = new Vector3(-999, 7.6f, 999);
        } 
	}

    /// <summary>
    /// Both close coroutines wait the same 0.82 s: this one re-enables toggling and stops the
    /// camera, the other hides the animated panel.
    /// </summary>
    private IEnumerator close1Delay()
    {
        yield return new WaitForSeconds(0.82f);
        showing = false;
        MinimapCamera.enabled = false;
    }

	private IEnumerator closeDelay()
	{
		yield return new WaitForSeconds(0.82f);
		miniAnim.gameObject.SetActive(false);
        MinimapCamera.enabled = false;
	}
}
