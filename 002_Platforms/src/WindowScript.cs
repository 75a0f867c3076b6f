/*
 * A breakable window. `Break` plays a crash from a temporary positioned 3D audio object, disables
 * the colliders, swaps in broken materials and turns off the `NavMeshObstacle` so agents can path
 * through. It runs when an object named "NULL" enters the trigger, or when called directly. With a
 * `NullManager` present, the obstacle is off from the start.
 */
using UnityEngine;
using UnityEngine.AI;

public class WindowScript : MonoBehaviour
{
	private void Start()
	{
		if (NullManager.Instance != null)
		{
			this.Obstacle.enabled = false;
		}
	}

	public void Break()
	{
		string namePrefix = "Crash! ";
		// A suffix from 0 to 9999 varies the object name. Repeats are possible.
		int nameSuffix = Random.Range(0, 10000);
		AudioSource audioSource = new GameObject(namePrefix + nameSuffix.ToString()).AddComponent<AudioSource>();
		audioSource.gameObject.AddComponent<AudioSourceSpeed>();
		audioSource.outputAudioMixerGroup = ((InputManager.instance != null) ? InputManager.instance.ASFX : null);
		audioSource.transform.position = base.transform.position;
		// Fully 3D, with no doppler and linear falloff from 5 to 100 units.
		audioSource.spatialBlend = 1f;
		audioSource.dopplerLevel = 0f;
		audioSource.minDistance = 5f;
		audioSource.maxDistance = 100f;
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		audioSource.PlayOneShotWC(this.WindowBreak);
		// The audio object is destroyed after the clip's length.
		Object.Destroy(audioSource.gameObject, this.WindowBreak.length);
		// Dark windows need at least two colliders: the first gets `Broken` and the second
		// `DarkBroken`. Any others are left alone.
		if (this.HasDark)
		{
			this.MeshColliders[0].enabled = false;
			this.MeshColliders[0].GetComponent<MeshRenderer>().material = this.Broken;
			this.MeshColliders[1].enabled = false;
			this.MeshColliders[1].GetComponent<MeshRenderer>().material = this.DarkBroken;
		}
		else
		{
			// Every collider is disabled. The material is swapped only where a renderer exists.
			foreach (MeshCollider meshCollider in this.MeshColliders)
			{
				meshCollider.enabled = false;
				if (meshCollider.GetComponent<MeshRenderer>())
				{
					meshCollider.GetComponent<MeshRenderer>().material = this.Broken;
				}
			}
		}
		this.Obstacle.enabled = false;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.name == "NULL")
		{
			this.Break();
		}
	}

	public Material Broken;

	public NavMeshObstacle Obstacle;

	public MeshCollider[] MeshColliders;

	public AudioClip WindowBreak;

	[Header("Has Dark")]
	public bool HasDark;

	public Material DarkBroken;
}
