using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptimizationCollider : MonoBehaviour
{
	private bool IsInside;
    public DoorScript Door; // We can use our Door Reference to see if the Door is open to determine if we should render the area.
    public GameObject Cameras; // All cameras that will be enabled and disabled appropriately.
    public Transform Player;
	[SerializeField] private bool AllowThisBeingDestroyed = true;
	
	private bool a;
	
	// Position when all cameras are disabled.
	private Vector3[] RenderingCameras;

	private void Awake()
	{
		Cameras.SetActive(false); // Turn off cameras automatically
		if (Settings.GetString("ModeType", "Normal") == "BB" && AllowThisBeingDestroyed)
		{ // BB Optimization does the rendering job itself. Don't need this anymore.
			Destroy(this);
		}
		
		Camera[] c = Cameras.GetComponentsInChildren<Camera>(true); // Get list of cameras
		RenderingCameras = new Vector3[c.Length];
		for (int i = 0; i < c.Length; i++)
		{ // Save positions of every camera when... well we should move it away from here.
			RenderingCameras[i] = c[i].transform.position;
		}
	}
	private void Update()
	{
        if (Player.position.y >= transform.position.y && Vector3.Distance(Player.position, transform.position) <= 75f)
        {	// The player is close to the area, shouldn't have any difficulty disabling the cameras for this scope lol.
            Cameras.SetActive(IsInside || Door.bDoorOpen);
			a = false;
			return;
        }
		else if (!AllowThisBeingDestroyed && MultiplayerManager.isActive && 
		(Door.baldi.gameController.SpectatingDisplay.activeSelf || MultiplayerManager.instance.isBaldi) &&
			Camera.main.transform.position.y >= transform.position.y
			)
		{ // BB+ or Multiplayer and player is in spectator mode.
			Cameras.SetActive(true);
			a = false;
			return;
		}
		
	    if (!a)
	    {
		    a = true;
		    Cameras.SetActive(false);
	    }
	}
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{ // Player is in this area. Meaning we should render.
			IsInside = true;
			if (Settings.GetBool("1.4Shaders", false))
			{ // Fixes flickering of Post Processing when shaders are on.
				foreach (Camera camera in Cameras.GetComponentsInChildren<Camera>())
				{
					camera.transform.position = new(-999f, 7.6f, 999f); // Move cameras away. So flickering dissapears magically.
				}
				StartCoroutine(Delay());
			}
		}
	}

	private IEnumerator Delay()
	{
		yield return null; // wait a frame to move cameras back.
		Camera[] c = Cameras.GetComponentsInChildren<Camera>();
		for (int i = 0; i < c.Length; i++)
		{
			c[i].transform.position = RenderingCameras[i];
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player")
			IsInside = true;
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
			IsInside = false;
	}
}
