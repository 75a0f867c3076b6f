/*
 * Moves one farm animal. It wanders with a NavMeshAgent to points from the shared location
 * selector. The player can pick it up or drop it with the interact input while aiming at it from
 * within 10 units, and a click cursor shows while it is aimed at. A drop in the barn is checked by
 * AnimalFarm, and once accepted the animal is captured, wanders the room and can no longer be
 * picked up.
 */
using UnityEngine;
using UnityEngine.AI;

public class Animal : MonoBehaviour
{
	private NavMeshAgent Agent;

	private AILocationSelectorScript wanderer;

	public AnimalType type;

	private AnimalFarm controller;

	private float wanderDelay;

	public bool captured;

	[HideInInspector]
	public int id;

	public bool beingHeld;

	public Transform player;

	private GameObject click;

	public GameObject clickCursor;

	public SpriteRenderer spriteRenderer;

	private PlayerScript playerScript;

	/// <summary>
	/// Ground height saved at pickup, so a drop keeps the animal's own height instead of the
	/// player's.
	/// </summary>
	private float y;

	private void Start()
	{
		wanderer = Object.FindObjectOfType<AILocationSelectorScript>();
		controller = Object.FindObjectOfType<AnimalFarm>();
		Agent = GetComponent<NavMeshAgent>();
		player = Object.FindObjectOfType<PlayerScript>().transform;
		Wander();
		playerScript = Object.FindObjectOfType<PlayerScript>();
	}

	private void Update()
	{
		if (!beingHeld)
		{
			if (Agent.velocity.magnitude < 0.1f)
			{
				if (wanderDelay > 0f)
				{
					wanderDelay -= Time.deltaTime;
				}
				else
				{
					Wander();
				}
			}
		}
		else
		{
			// Resetting ShowTimer every frame keeps AnimalFarm's 30-second hint from firing while
			// an animal is carried.
			base.transform.position = player.position + player.forward * 4f;
			controller.ShowTimer = 30f;
		}
		if (InteractScript.Intracting && Time.timeScale != 0f && Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out var hitInfo) && hitInfo.transform == base.transform && Vector3.Distance(player.position, base.transform.position) < 10f)
		{
			if (click != null)
			{
				Object.Destroy(click);
			}
			if (!captured)
			{
				Vector3 dropPosition = Vector3.zero;
				if (!beingHeld)
				{
					y = base.transform.position.y;
				}
				else
				{
					dropPosition = player.transform.position;
					dropPosition.y = y;
				}
				beingHeld = !beingHeld;
				// Only a drop while the player is in the barn goes to the farm. A wrong type makes
				// IsAcceptedAnimal call Lose, which respawns the whole set.
				if (!beingHeld && playerScript.isInBarn && controller.IsAcceptedAnimal(this))
				{
					Agent.Warp(dropPosition);
					captured = true;
				}
				else
				{
					base.transform.position = player.position + player.forward * 2f;
					controller.ShowTimer = 30f;
					Object.FindObjectOfType<DoorIncidator>().Hide();
					Object.FindObjectOfType<DoorIncidator>().transform.parent = null;
				}
			}
		}
		if (captured)
		{
			return;
		}
		if (Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out hitInfo))
		{
			if (hitInfo.transform == base.transform && Vector3.Distance(player.position, base.transform.position) < 10f)
			{
				if (click == null)
				{
					click = Object.Instantiate(clickCursor);
					Object.Destroy(click, 13f);
				}
			}
			else if (click != null)
			{
				Object.Destroy(click);
			}
		}
	}

	private void Wander()
	{
		// The delay is 7 to 25 seconds. The destination is read from the selector's transform
		// after the request, so the request has to come first.
		wanderDelay = Random.Range(7f, 25f);
		if (!captured)
		{
			wanderer.GetNewTargetHallway();
		}
		else
		{
			wanderer.GetNewTargetRoom();
		}
		Agent.SetDestination(wanderer.transform.position);
	}
}
