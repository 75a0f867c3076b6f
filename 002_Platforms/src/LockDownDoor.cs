using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections;

public class LockDownDoor : MonoBehaviour
{
	private void Start()
	{
		this.obstacle = base.gameObject.GetComponentInChildren<NavMeshObstacle>();
		MeshCollider[] componentsInChildren = base.transform.GetChild(0).GetComponentsInChildren<MeshCollider>();
		CapsuleCollider[] componentsInChildren2 = base.transform.GetChild(0).GetChild(5).GetComponentsInChildren<CapsuleCollider>();
		this.wallColliders = new MeshCollider[componentsInChildren.Length];
		this.wallColliders = componentsInChildren;
		this.handleColliders = new CapsuleCollider[componentsInChildren2.Length];
		this.handleColliders = componentsInChildren2;
	}

	private void Update()
	{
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

	public void AllowCollide(bool collide)
	{
		foreach (MeshCollider meshCollider in this.wallColliders)
		{
			meshCollider.convex = true;
			meshCollider.isTrigger = collide;
		}
		foreach (CapsuleCollider capsuleCollider in this.handleColliders)
		{
			capsuleCollider.isTrigger = collide;
		}
	}

	public void Open()
	{
		if (this.opened)
		{
			return;
		}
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
				Vector3 vector = base.transform.position;
				vector.y += Time.deltaTime * speed;
				base.transform.position = vector;
				yield return null;
			}
			this.audioDevice.Stop();
			this.audioDevice.clip = null;
			this.audioDevice.loop = false;
			Vector3 vector2 = base.transform.position;
			vector2.y = 14.5f;
			this.opened = true;
			base.transform.position = vector2;
		}
		else
		{
			while (base.transform.position.y > 5f)
			{
				Vector3 vector3 = base.transform.position;
				vector3.y -= Time.deltaTime * speed;
				base.transform.position = vector3;
				yield return null;
			}
			this.audioDevice.Stop();
			this.audioDevice.clip = null;
			this.audioDevice.loop = false;
			this.audioDevice.PlayOneShot(this.door_shut);
			this.closed = true;
			Vector3 vector4 = base.transform.position;
			vector4.y = 5f;
			base.transform.position = vector4;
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
