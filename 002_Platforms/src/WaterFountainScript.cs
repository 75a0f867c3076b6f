/*
 * Refills the player's stamina when they interact with the fountain while aiming at it from under
 * 15 units, and shows a click cursor while it is aimed at.
 */
using UnityEngine;

public class WaterFountainScript : MonoBehaviour
{
	private PlayerScript player;

	public GameObject clickCursorPrefab;

	public AudioClip Slurp;

	private GameObject clickCursor;

	private Transform playerposition;

	private void Start()
	{
		playerposition = Object.FindObjectOfType<PlayerScript>().transform;
		player = Object.FindObjectOfType<PlayerScript>();
	}

	private void Update()
	{
		Ray ray = Camera.main.ScreenPointToRay(ReticleScript.Position());
		bool lookingAt = false;
		if (Vector3.Distance(playerposition.position, base.transform.position) < 15f && Physics.Raycast(ray, out var hitInfo) && hitInfo.transform == base.transform)
		{
			lookingAt = true;
		}
		// The refill happens only while stamina is under 100. The slurp plays from a temporary
		// object that is destroyed once the clip's length has passed.
		if (InteractScript.Intracting && Time.timeScale != 0f && lookingAt && player.stamina < 100f)
		{
			player.stamina = player.maxStamina;
			if (Slurp != null)
			{
				AudioSource audioSource = new GameObject("SLURP").AddComponent<AudioSource>();
				audioSource.gameObject.AddComponent<AudioSourceSpeed>();
				audioSource.outputAudioMixerGroup = ((InputManager.instance != null) ? InputManager.instance.ASFX : null);
				audioSource.PlayOneShotWC(Slurp);
				Object.Destroy(audioSource.gameObject, Slurp.length);
			}
		}
		if (lookingAt)
		{
			if (clickCursor == null && clickCursorPrefab != null)
			{
				clickCursor = Object.Instantiate(clickCursorPrefab);
				// The cursor also removes itself after 10.25 seconds.
				Object.Destroy(clickCursor, 10.25f);
			}
		}
		else if (clickCursor != null)
		{
			Object.Destroy(clickCursor);
		}
	}
}
