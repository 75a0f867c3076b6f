/*
 * Runs one floor's call zone for an elevator whose shared state is ElevatorScript. NPCs wanting a
 * ride that enter the trigger take the rider slot (NPC, on) or queue in waitingLine, filled up to
 * num. Update loads the rider when the car is parked at this floor, then promotes the next in
 * line; players entering summon the car. In multiplayer, calls go out as ClientSend events instead
 * of ElevatorGo.
 */
using UnityEngine;

public class ElevatorNPCScript : MonoBehaviour
{
	public bool up;

	private bool on;

	private Transform NPC;

	public ElevatorScript script;

	/// <summary>
	/// Slots below num hold queued NPCs in arrival order; the rest are null.
	/// </summary>
	private GameObject[] waitingLine = new GameObject[100];

	/// <summary>
	/// Makes the load step run once per stop; cleared while the car moves.
	/// </summary>
	private bool done;

	/// <summary>
	/// Whether the local Baldi player was in range last frame.
	/// </summary>
	private bool nearby;

	private int num;

	public Vector3 position
	{
		get
		{
			return base.transform.position;
		}
	}

	private void Update()
	{
		// Unavailable car: drains one queued NPC per frame, then clears the rider.
		if (this.script.unavailable)
		{
			if (this.num > 0)
			{
				this.RemoveWaitingPerson();
			}
			else if (this.on)
			{
				this.on = false;
				this.NPC = null;
			}
		}
		// Car parked on this zone's floor and idle, with a rider present.
		if (this.on && this.script.up == this.up && !this.script.elevating && !this.done)
		{
			this.done = true;
			if (MultiplayerManager.isActive)
			{
				// Human Baldi within 25 units sends a player event; the AI controller marks the
				// NPC riding, sends an AI event and loads it.
				if (MultiplayerManager.instance.isBaldi && (base.transform.position - this.NPC.position).magnitude < 25f && this.NPC.GetComponent<NPC>().wantsElevate)
				{
					Multiplayer.ClientSend.SendElevatorEventFromPlayer(this.script.up, false);
				}
				if (this.IsControllingBaldiAI() && (base.transform.position - this.NPC.position).magnitude < 25f && this.NPC.GetComponent<NPC>().wantsElevate)
				{
					this.NPC.GetComponent<NPC>().wantsElevate = false;
					this.NPC.GetComponent<NPC>().usingElevate = true;
					Multiplayer.ClientSend.SendElevatorEventAI(this.script.up, false);
					this.script.NPCOn(this.NPC.gameObject);
				}
			}
			else if ((base.transform.position - this.NPC.position).magnitude < 25f && this.NPC.GetComponent<NPC>().wantsElevate)
			{
				// Single player loads the rider only if it is within 25 units and still wants to
				// ride.
				this.NPC.GetComponent<NPC>().wantsElevate = false;
				this.NPC.GetComponent<NPC>().usingElevate = true;
				this.script.NPCOn(this.NPC.gameObject);
			}
			// Empty queue ends the stop; otherwise the head becomes the rider.
			if (this.waitingLine[0] == null && this.num <= 0)
			{
				this.on = false;
				this.done = false;
				this.NPC = null;
			}
			else
			{
				this.NPC = ((this.waitingLine[0] != null) ? this.waitingLine[0].transform : null);
				this.RemoveWaitingPerson();
				// Clears slot 0 if the same NPC was queued twice in a row.
				if (this.NPC != null && this.waitingLine[0] == this.NPC.gameObject)
				{
					this.waitingLine[0] = null;
				}
				// Skips null slots until a rider is found or the queue empties.
				while (this.NPC == null && this.num > 0)
				{
					this.NPC = ((this.waitingLine[0] != null) ? this.waitingLine[0].transform : null);
					this.RemoveWaitingPerson();
				}
				if (this.NPC == null)
				{
					this.on = false;
				}
				if (!MultiplayerManager.isActive)
				{
					if (!this.script.up)
					{
						if (this.up)
						{
							this.script.ElevatorGo();
						}
					}
					else if (!this.up)
					{
						this.script.ElevatorGo();
					}
				}
			}
		}
		if (this.script.elevating)
		{
			this.done = false;
		}
		// Within 25 units of the Baldi player on this floor (2 for the upper stop, 1 for the
		// lower), the ride wish follows the button state.
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi)
		{
			if ((base.transform.position - MultiplayerManager.instance.gc.baldiTransform.position).magnitude <= 25f && MultiplayerManager.instance.gc.baldiScrpt.floor == (this.up ? 2 : 1))
			{
				MultiplayerManager.instance.gc.baldiScrpt.wantsElevate = EnterToElevatorButton.IsUSINGELEVATE;
				this.nearby = true;
				return;
			}
			// First frame out of range clears the ride wish.
			if (this.nearby)
			{
				this.nearby = false;
				if (this.isBaldiInWaitingLine())
				{
					MultiplayerManager.instance.gc.baldiScrpt.wantsElevate = false;
				}
			}
		}
	}

	private bool isBaldiInWaitingLine()
	{
		return MultiplayerManager.instance.gc.baldiScrpt.wantsElevate;
	}

	/// <summary>
	/// Pops the head: with num 3 holding A, B, C it leaves B, C and num 2; with num 0 it only nulls
	/// slot 0.
	/// </summary>
	private void RemoveWaitingPerson()
	{
		if (this.num <= 0)
		{
			this.waitingLine[0] = null;
			return;
		}
		for (int i = 1; i < this.num; i++)
		{
			this.waitingLine[i - 1] = this.waitingLine[i];
		}
		this.num--;
		this.waitingLine[this.num] = null;
	}

	private bool IsControllingBaldiAI()
	{
		return MultiplayerManager.isActive && MultiplayerManager.instance.isAIBaldi && MultiplayerManager.instance.isMainPlayer;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "NPC")
		{
			if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi && other.name == "Baldi" && !this.script.unavailable)
			{
				EnterToElevatorButton.InTrigger = true;
			}
			if (other.GetComponent<NPC>().wantsElevate)
			{
				// Turned away to a fixed point when the car is unavailable or, in multiplayer, the
				// NPC is not Baldi.
				if (this.script.unavailable || (MultiplayerManager.isActive && other.name != "Baldi"))
				{
					other.GetComponent<NPC>().wantsElevate = false;
					other.GetComponent<NPC>().SetTarget(new Vector3(-41f, 0f, 304f));
				}
				else
				{
					// On the Baldi side Baldi replaces any current rider instead of queueing.
					if (MultiplayerManager.isActive && (MultiplayerManager.instance.isBaldi || this.IsControllingBaldiAI()) && this.on)
					{
						this.on = false;
					}
					if (!this.on)
					{
						this.on = true;
						this.NPC = other.transform;
						// A new rider summons the car from the other floor.
						if (!this.script.up)
						{
							if (MultiplayerManager.isActive && (MultiplayerManager.instance.isBaldi || this.IsControllingBaldiAI()) && this.up && !this.script.elevating)
							{
								Multiplayer.ClientSend.SendElevatorEventFromPlayer(this.script.up, true);
							}
							else if (!MultiplayerManager.isActive && this.up)
							{
								this.script.ElevatorGo();
							}
						}
						else if (MultiplayerManager.isActive && (MultiplayerManager.instance.isBaldi || this.IsControllingBaldiAI()) && !this.up && !this.script.elevating)
						{
							Multiplayer.ClientSend.SendElevatorEventFromPlayer(this.script.up, true);
						}
						else if (!MultiplayerManager.isActive && !this.up)
						{
							this.script.ElevatorGo();
						}
					}
					else
					{
						this.waitingLine[this.num] = other.gameObject;
						this.num++;
					}
				}
			}
		}
		// Players summon the car the same way; in multiplayer only non-Baldi players do.
		if (other.tag == "Player" && !this.script.unavailable)
		{
			if (MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi)
			{
				if (!this.script.up)
				{
					if (this.up && !this.script.elevating)
					{
						Multiplayer.ClientSend.SendElevatorEventFromPlayer(this.script.up, true);
						return;
					}
				}
				else if (!this.up && !this.script.elevating)
				{
					Multiplayer.ClientSend.SendElevatorEventFromPlayer(this.script.up, true);
					return;
				}
			}
			else if (!MultiplayerManager.isActive)
			{
				if (!this.script.up)
				{
					if (this.up)
					{
						this.script.ElevatorGo();
						return;
					}
				}
				else if (!this.up)
				{
					this.script.ElevatorGo();
				}
			}
		}
	}

	private void OnTriggerStay(Collider other)
	{
		// Repeats the entry logic while the Baldi player holds the button, still wants to ride and
		// the car is idle.
		if (EnterToElevatorButton.IsUSINGELEVATE && MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi && other.name == "Baldi" && other.GetComponent<NPC>().wantsElevate && !this.script.elevating)
		{
			this.OnTriggerEnter(other);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			return;
		}
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi && other.name == "Baldi")
		{
			EnterToElevatorButton.InTrigger = false;
			EnterToElevatorButton.HasEnteredElevator = false;
		}
		// Baldi side: a leaving NPC loses its ride wish, and Baldi leaving also frees the rider
		// slot; the queue is untouched.
		if (MultiplayerManager.isActive && (MultiplayerManager.instance.isBaldi || this.IsControllingBaldiAI()))
		{
			if (other.tag == "NPC" && other.GetComponent<NPC>().wantsElevate)
			{
				other.GetComponent<NPC>().wantsElevate = false;
				if (other.name == "Baldi")
				{
					this.on = false;
				}
			}
			return;
		}
		if (other.tag != "NPC")
		{
			return;
		}
		if (other.GetComponent<NPC>().usingElevate)
		{
			return;
		}
		if (this.waitingLine[0] == null && this.NPC == null)
		{
			return;
		}
		// A leaving rider hands the slot to the next queued NPC, or clears it when none waits.
		if (this.NPC == other.transform)
		{
			if (this.waitingLine[0] == null)
			{
				this.NPC = null;
				this.on = false;
				this.done = false;
				return;
			}
			this.NPC = this.waitingLine[0].transform;
			this.RemoveWaitingPerson();
			if (this.waitingLine[0] == this.NPC.gameObject)
			{
				this.waitingLine[0] = null;
			}
			while (this.NPC == null)
			{
				this.RemoveWaitingPerson();
				this.NPC = this.waitingLine[0].transform;
			}
			if (this.NPC == other.transform)
			{
				this.NPC = null;
				this.on = false;
				this.done = false;
				return;
			}
		}
		else
		{
			// A leaving queued NPC is removed in place; i-- rechecks the shifted slot.
			for (int i = 0; i < this.num; i++)
			{
				if (this.waitingLine[i] == other.gameObject)
				{
					for (int j = i + 1; j < this.num; j++)
					{
						this.waitingLine[j - 1] = this.waitingLine[j];
					}
					this.num--;
					this.waitingLine[this.num] = null;
					i--;
				}
			}
		}
	}
}
