/*
 * Launches a hook forward from the player, attaches it to the first surface it hits, then reels it
 * in until it is close, overstretched or out of range. StartGrappling launches it. OnAttached adds
 * a GrapplingHookItem to Cam.ps.GrappleLocation, and Disable removes that entry and destroys the
 * hook. Break does the same as Disable after playing a sound. LateUpdate stretches the rope model
 * toward the player every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrapplingHook : MonoBehaviour
{
	private void Start()
	{
		// GumScript looks for this exact name and destroys any gum that touches the hook.
		name = "Grappling Hook";
	}

	private void FixedUpdate()
	{
		if (FindingToAttach)
		{
			rb.velocity = WhereToVelocity * GrapplingSpeed;
			Grappling_1_Time += Time.fixedDeltaTime;

			// After 15 seconds of flight, or once the hook is more than 10 units above or below
			// the player, it attaches and breaks in the same step, so its entry is added and
			// removed at once.
			if (Grappling_1_Time >= 15)
			{
				OnAttached();
				Break();
			}
			else if (Mathf.Abs(transform.position.y - Cam.playerPos.position.y) > 10)
			{
				OnAttached();
				Break();
			}
		}

		if (AttachedNowGrapple)
		{
			// Speed starts at 20 on attach and grows by 15 per second. The pitch follows it: 1 at
			// Speed 20, 2 at Speed 120.
			Current.Speed += 15f * Time.fixedDeltaTime;

			// Example: a hook attached 50 units away with Speed 20, now 60 away, gives 60 - (50 -
			// 20) = 30. Above 100 the line snaps, while within 5 units it ends quietly through
			// Disable.
			BreakPressure = (transform.position - Cam.playerPos.position).magnitude - (InitialDistance - Current.Speed);
			grapplingLoop.pitch = (Current.Speed - 20) / 100 + 1;

			if ((transform.position - Cam.playerPos.position).magnitude <= 5) Disable();
			else if (BreakPressure > 100) Break();
			else if (Mathf.Abs(transform.position.y - Cam.playerPos.position.y) > 10) Break();
		}
	}

	private void LateUpdate()
	{
		Vector3 direction = new(Cam.playerPos.position.x, transform.position.y, Cam.playerPos.position.z);
		// The cube faces the player's horizontal position and is then turned 180 degrees. Stretch
		// gets length d along z and is shifted by -d/2, so for d = 8 it is 8 long and centred at z
		// -4.
		Cube.LookAt(direction);
		Vector3 TransformDir = Cube.transform.eulerAngles;
		TransformDir.y -= 180;
		Cube.transform.eulerAngles = TransformDir;
		float d = Vector3.Distance(transform.position, direction);

		Stretch.localScale = new(0.1f, 0.1f, d);
		Stretch.localPosition = new(0, 0, d / -2);
	}

	public void StartGrappling()
	{
		Grappling_1_Time = 0f;
		Cam.DenyRotationYMovement = true;
		audioDevice.PlayOneShot(aud_Start);
		FindingToAttach = true;
		AttachedNowGrapple = false;
		Transform playerTransform = FindObjectOfType<PlayerScript>().transform;
		WhereToVelocity = playerTransform.forward;
		Crack.SetActive(false);
		rb.isKinematic = false;

		Vector3 position = playerTransform.position + (playerTransform.forward * 2);
		// While Cam.ps.FlatDuration is positive, the hook launches at height 1.5 instead of the
		// player's height.
		position.y = Cam.ps.FlatDuration > 0 ? 1.5f : playerTransform.position.y;
		rb.position = position;
		Vector3 rotation = transform.eulerAngles;
		rotation.y = playerTransform.eulerAngles.y;
		rb.rotation = Quaternion.Euler(rotation);
	}

	public void Break()
	{
		// The sound plays from a separate object that lives for the clip's length, because Disable
		// destroys the hook at once.
		GameObject obj = new("Break!");
		Destroy(obj, aud_Break.length);
		AudioSource source = obj.AddComponent<AudioSource>();
		source.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ASFX : null;
		obj.AddComponent<AudioSourceSpeed>();
		source.clip = aud_Break;
		source.Play();
		Disable();
	}

	public void Disable()
	{
		grapplingLoop.Stop();
		grapplingLoop.pitch = 1f;
		AttachedNowGrapple = false;
		FindingToAttach = false;
		if (Current != null) Cam.ps.GrappleLocation.Remove(Current);
		Cam.DenyRotationYMovement = false;
		Destroy(gameObject);
	}

	private void OnAttached()
	{
		FindingToAttach = false;
		audioDevice.PlayOneShot(aud_Attach);
		grapplingLoop.Play();
		AttachedNowGrapple = true;
		WhereToVelocity = Vector3.zero;
		rb.velocity = WhereToVelocity;
		Crack.SetActive(true);
		rb.isKinematic = true;
		rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
		Cam.DenyRotationYMovement = false;
		InitialDistance = (transform.position - Cam.playerPos.position).magnitude;
		Current = new() { Hook = transform, Speed = 20f };
		Cam.ps.GrappleLocation.Add(Current);
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Only reacts while the hook is flying. It ignores Player and NPC tags and any name listed
		// in ExcludedObjects.
		if (collision.gameObject.tag != "Player" && collision.gameObject.tag != "NPC" && FindingToAttach)
		{
			bool FoundExcluded = false;
			foreach (string name in ExcludedObjects) if (collision.gameObject.name == name) FoundExcluded = true;

			if (!FoundExcluded)
				OnAttached();
		}
	}

	public float GrapplingSpeed = 1f;

	public bool AttachedNowGrapple;

	public bool FindingToAttach;

	public bool Debug_StartGrappling;

	public AudioSource audioDevice;

	public AudioSource grapplingLoop;

	public Rigidbody rb;

	public AudioClip aud_Start;

	public AudioClip aud_Attach;

	public AudioClip aud_Break;

	private Vector3 WhereToVelocity;

	public float Grappling_1_Time;

	public GameObject Crack;

	public CameraScript Cam;

	public string[] ExcludedObjects;

	public Transform Cube;

	public Transform Stretch;

	private float InitialDistance;

	private float BreakPressure;

	private GrapplingHookItem Current;
}

public class GrapplingHookItem
{
	public Vector3 GetFrom(Vector3 Position)
	{
		// Points from Position toward the hook, with length Speed.
		return (Hook.position - Position).normalized * Speed;
	}

	public Transform Hook;

	public float Speed;
}
