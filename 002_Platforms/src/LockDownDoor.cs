/*
 * Controls a door that rises to open and drops to close. OpenWaiter queues each move, and the busy
 * flag lets only one openDoor movement run at a time. Separately, Update lets the guy object break
 * the door while it is active and within 50 units: the colliders become triggers and the
 * NavMeshObstacle is disabled. The door is restored once guy is deactivated.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections;

public class LockDownDoor : MonoBehaviour
{
	private void Start()
	{
		// The hierarchy is fixed: wall colliders sit under the first child, and handles under that
		// child's sixth child.
		this.obstacle = base.gameObject.GetComponentInChildren<NavMeshObstacle>();
		MeshCollider[] walls = base.transform.GetChild(0).GetComponentsInChildren<MeshCollider>();
		CapsuleCollider[] handles = base.transform.GetChild(0).GetChild(5).GetComponentsInChildren<CapsuleCollider>();
		this.wallColliders = walls;
		this.handleColliders = handles;
	}

	private void Update()
	{
		// Damage builds at 4 per second only while guy is active, within 50 units and the door is
		// unbroken; with the default strength of 10 that takes 2.5 seconds. Damage already built
		// up is kept when guy moves away.
		if (this.guy.activeSelf & (base.transform.position - this.guy.transform.position).magnitude <= 50f & !this.broken)
		{
			this.damage += Time.deltaTime * 4f;
			if (this.damage < this.strength)
			{
				return;
			}
			if (!this.broken)
			{
				this.broken = true;
				this.audioDevice.PlayOneShot(this.door_shut);
			}
			this.obstacle.enabled = false;
			this.AllowCollide(true);
			return;
		}
		else if (!this.guy.activeSelf && !this.obstacle.enabled & this.broken)
		{
			this.damage = 0f;
			this.broken = false;
			this.obstacle.enabled = true;
			this.AllowCollide(false);
		}
	}

	/// <summary>
	/// Passing true turns every collider into a trigger so it no longer blocks. Mesh colliders are
	/// made convex first because Unity accepts only convex mesh colliders as triggers.
	/// </summary>
	public void AllowCollide(bool collide)
	{
		foreach (MeshCollider wallCollider in this.wallColliders)
		{
			wallCollider.convex = true;
			wallCollider.isTrigger = collide;
		}
		foreach (CapsuleCollider handleCollider in this.handleColliders)
		{
			handleCollider.isTrigger = collide;
		}
	}

	public void Open()
	{
		if (this.opened)
		{
			return;
		}
		// Speed is drawn from 0.9 to 4 units per second, so rising from 5 to 14.5 takes between
		// about 2.4 and 10.6 seconds.
		base.StartCoroutine(this.OpenWaiter(true, UnityEngine.Random.Range(0.9f, 4f)));
	}

	public IEnumerator openDoor(bool open, float speed)
	{
		this.audioDevice.clip = this.door_loop;
		this.audioDevice.loop = true;
		this.audioDevice.Play();
		if (open)
		{
			while (base.transform.position.y < 14.5f)
			{
				Vector3 raised = base.transform.position;
				raised.y += Time.deltaTime * speed;
				base.transform.position = raised;
				yield return null;
			}
			// The last step usually overshoots, so the position is snapped to the exact height.
			// busy is cleared at the end so the next queued OpenWaiter can proceed.
			this.audioDevice.Stop();
			this.audioDevice.clip = null;
			this.audioDevice.loop = false;
			Vector3 openPosition = base.transform.position;
			openPosition.y = 14.5f;
			this.opened = true;
			base.transform.position = openPosition;
		}
		else
		{
			while (base.transform.position.y > 5f)
			{
				Vector3 lowered = base.transform.position;
				lowered.y -= Time.deltaTime * speed;
				base.transform.position = lowered;
				yield return null;
			}
			this.audioDevice.Stop();
			this.audioDevice.clip = null;
			this.audioDevice.loop = false;
			this.audioDevice.PlayOneShot(this.door_shut);
			this.closed = true;
			Vector3 closedPosition = base.transform.position;
			closedPosition.y = 5f;
			base.transform.position = closedPosition;
		}
		this.busy = false;
		yield break;
	}

	public void Close()
	{
		if (this.closed)
		{
			return;
		}
		base.StartCoroutine(this.OpenWaiter(false, UnityEngine.Random.Range(0.9f, 4f)));
	}

	public void InstantShut()
	{
		if (this.closed)
		{
			return;
		}
		// At 5030 units per second the door covers its full travel in a single frame at any normal
		// frame rate.
		base.StartCoroutine(this.OpenWaiter(false, 5030f));
	}

	public void InstantOpen()
	{
		if (this.opened)
		{
			return;
		}
		base.StartCoroutine(this.OpenWaiter(true, 5030f));
	}

	/// <summary>
	/// Waits for the current movement to finish. Clearing the opposite flag when this move starts
	/// lets a later reverse call pass its guard.
	/// </summary>
	private IEnumerator OpenWaiter(bool open, float speed)
	{
		while (this.busy)
		{
			yield return null;
		}
		if (open)
		{
			this.closed = false;
		}
		else
		{
			this.opened = false;
		}
		this.busy = true;
		base.StartCoroutine(this.openDoor(open, speed));
		yield break;
	}

	public bool busy;

	public AudioSource audioDevice;

	public AudioClip door_loop;

	public AudioClip door_shut;

	public bool opened;

	public float strength = 10f;

	private float damage;

	public bool closed;

	[HideInInspector]
	public bool broken;

	public GameObject guy;

	private NavMeshObstacle obstacle;

	private MeshCollider[] wallColliders;

	private CapsuleCollider[] handleColliders;
}
