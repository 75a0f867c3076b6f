/*
 * Counts interact presses whose ray from the reticle hits a JumpscareDoor-tagged object: the fifth
 * shows hiddenLink and pauses, the tenth runs SpoopyJumpscare, and every other one shows
 * crazyText.
 */
using UnityEngine;

public class JumpscareScript : MonoBehaviour
{
	public Transform baldiTransform;
	public GameObject crazyText;
	public GameObject playerObject;
	public GameObject baldi;
	public Transform player;
	public float openingDistance;
	public GameControllerScript gc;
	public int clicks;
	public GameObject hiddenLink;
	private bool IsOptimized = false;
	void Start()
	{
		// In optimized or multiplayer games the component disables itself, so Update never runs.
		IsOptimized = Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault);
		if (IsOptimized || MultiplayerManager.isActive)
			enabled = false;
	}
	
	void Update()
	{
		if (InteractScript.Intracting && !IsOptimized)
		{
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out hit))
			{
				if (hit.transform.tag == "JumpscareDoor")
				{
					// clicks never resets, so presses after the tenth only show crazyText.
					clicks += 1;
					if (clicks == 5)
					{
						hiddenLink.SetActive(true);
						gc.PauseGame();
					} else if (clicks == 10)
					{
						gc.baldiScrpt.SpoopyJumpscare();
					} else
					{
						crazyText.SetActive(true);
					}
				}
			}
		}
	}
}
