/*
 * Drives a NavMeshAgent character across up to three floors split at heights 20 and 40. A goal on
 * another floor is reached by walking to an elevator stop point, while the real goal waits in
 * savedPosition as long as wantsElevate or usingElevate is set. SetTarget,
 * ClearTargetsAndSetTarget, FleeFromTarget and WanderAround all end in the private SetDestination,
 * which in multiplayer decides whether this peer may steer the agent at all. Update applies the
 * global stop flag, frame-rate speed scaling, the timed flatten effect and party attendance,
 * calling virtual hooks that subclasses override.
 */
using UnityEngine;
using UnityEngine.AI;
using Multiplayer;

public class NPC : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake. Update and SetDestination read it directly, so Awake must have run before
	/// either is used.
	/// </summary>
	NavMeshAgent currentAgent;
	public bool Partygoer;
	[HideInInspector]
	public bool AttendingParty;
	[HideInInspector]
	public bool OnPartyHavingFun;
	private Transform WanderTarget;
	protected GameControllerScript GameManager;
	[HideInInspector]
	public Vector3 savedPosition;
	public bool usingElevate;
	public bool preventWanderToElevate;
	private AILocationSelectorScript wandererScript;
	/// <summary>
	/// Reports flattened only while the player is not flat as well.
	/// </summary>
	public bool IsFlatten
	{
		get
		{
			return this.m_IsFlatten && !GameManager.player.IsFlat;
		}
	}
	/// <summary>
	/// Holds the base speed. The agent gets either the frame-scaled value or this raw value,
	/// depending on FrameDependentSpeed.
	/// </summary>
	public float Speed
	{
		get
		{
			return this.m_Speed;
		}
		set
		{
			this.m_Speed = value;
			if (this.m_FrameDependentSpeed)
			{
				this.UpdateNPCSpeed();
			}
			else
			{
				this.MyAgent.speed = this.m_Speed;
			}
		}
	}
	/// <summary>
	/// While an elevator trip is pending, the agent is heading for an elevator stop, so the real
	/// goal comes from savedPosition instead.
	/// </summary>
	protected Vector3 Destination
	{
		get
		{
			if (wantsElevate || usingElevate)
				return savedPosition;
			return currentAgent.destination;
		}
	}
	[HideInInspector]
	public Quaternion lRot = Quaternion.identity;
	[HideInInspector]
	public Vector3 MP_Position;
	[HideInInspector]
	public Quaternion MP_Rotation;
	protected Vector3 MP_CurrentPos;
	protected Quaternion MP_CurrentRot;
	protected bool FrameDependentSpeed
	{
		get
		{
			return this.m_FrameDependentSpeed;
		}
		set
		{
			this.m_FrameDependentSpeed = value;
			if (this.m_FrameDependentSpeed)
			{
				this.UpdateNPCSpeed();
			}
			else
			{
				this.MyAgent.speed = this.m_Speed;
			}
		}
	}
	[HideInInspector]
	public bool forcedToStop;
	private ElevatorScript[] es;
	/// <summary>
	/// Outside the two school scenes every NPC counts as on the player's floor. Inside them, floors
	/// come from the same 20/40 height bands as GetFloor.
	/// </summary>
	protected bool IsInSameFloor()
	{
        if (GameManager.scene != "School" && GameManager.scene != "School_2") return true;
		int npc_floor = 1;
		int pl_floor = 1;
		if (this.transform.position.y >= 20f) npc_floor = 2;
		if (this.transform.position.y >= 40f) npc_floor = 3;
		if (GameManager.playerTransform.position.y >= 20f) pl_floor = 2;
		if (GameManager.playerTransform.position.y >= 40f) pl_floor = 3;
		// During a code red with the flashlight off, the NPC is treated as never sharing the
		// player's floor.
		if (GameManager.cheatingConsole.schoolEventSystem.codeRed && !GameManager.flashlight.on) return false;
		if (npc_floor != pl_floor) return false;
        return true;
	}

	private Vector3 OriginalScale;
	public float FlattenDuration;
	private bool m_IsFlatten;
	private float m_Speed;
	private bool m_FrameDependentSpeed;
	[HideInInspector]
	public Vector3 lPos;

	private void Awake()
	{
        this.es = FindObjectsOfType<ElevatorScript>();
        // Sorts the two elevators so that es[0] is the lower one (linking floors 1 and 2) and
        // es[1] the upper one (linking 2 and 3), which the routing below depends on.
        if (es.Length >= 2 && es[0].transform.position.y >= 20f) { var upperElevator = es[0];
		  es[0] = es[1];
          es[1] = upperElevator; }
		this.currentAgent = base.GetComponent<NavMeshAgent>();
		this.m_Speed = this.currentAgent.speed;
		this.GameManager = FindObjectOfType<GameControllerScript>();
		this.wandererScript = FindObjectOfType<AILocationSelectorScript>();
		this.WanderTarget = this.wandererScript.transform;
		floor = GetFloor();
        MP_Position = this.transform.position;
        MP_Rotation = this.transform.rotation;
        MP_CurrentPos = this.transform.position;
        this.OriginalScale = this.transform.localScale;
    }
	[HideInInspector]
	public int floor;
	public bool wantsElevate;
	/// <summary>
	/// Height bands: below 20 is floor 1, 20 up to 40 is floor 2, 40 and above is floor 3.
	/// </summary>
	private int GetFloor()
	{
		if (this.transform.position.y >= 40f)
			return 3;
		if (this.transform.position.y >= 20f)
			return 2;
		return 1;
	}
	/// <summary>
	/// Sets only the flag. Each NPC's Update turns it into agent.isStopped, and only while that
	/// agent is on the NavMesh.
	/// </summary>
	public static void StopAllNPCs(bool value)
	{
		NPC[] npcs = FindObjectsOfType<NPC>();
		foreach (NPC current in npcs)
		{
			current.forcedToStop = value;
		}
	}
	protected NavMeshAgent MyAgent
	{
		get
		{
			if (this.currentAgent == null)
			{
				this.currentAgent = base.GetComponent<NavMeshAgent>();
			}
			return this.currentAgent;
		}
	}
	/// <summary>
	/// Overrides that skip base.Update lose floor tracking, network sync, elevator cancelling,
	/// flattening and party handling.
	/// </summary>
	protected virtual void Update()
	{
		floor = GetFloor();
		if (this.currentAgent.isOnNavMesh)
		{
			if (this.m_FrameDependentSpeed)
			{
				this.UpdateNPCSpeed();
			}
			// Compares with the current state first, so isStopped is written only when it changes.
			if (this.forcedToStop && !this.currentAgent.isStopped)
			{
				this.currentAgent.isStopped = true;
			}
			if (!this.forcedToStop && this.currentAgent.isStopped)
			{
				this.currentAgent.isStopped = false;
			}
		}
		if (MultiplayerManager.isActive)
		{
			var isBaldi = this.gameObject.name == "Baldi";
			// This peer sends the transform if it is the main player and this is not the
			// special-named object, or if it owns that object (isBaldi, or main player with
			// isAIBaldi). Every other peer only applies received values.
			if (MultiplayerManager.instance.isMainPlayer && !isBaldi || (MultiplayerManager.instance.isBaldi || 
                (MultiplayerManager.instance.isAIBaldi && MultiplayerManager.instance.isMainPlayer)) && isBaldi)
			{
				if (lPos != transform.position || lRot != transform.rotation)
				{
					// Sends only when position or rotation changed since the last send.
					ClientSend.NPCMovement(gameObject.name, transform.position, transform.rotation.eulerAngles);
					lPos = transform.position;
					lRot = transform.rotation;
				}
			} else
			{
                if (transform.position != MP_Position)
                {
                    // Moves a fixed share of the remaining gap each frame. At 60 fps, 20 × 0.0167
                    // ≈ 0.33 of the distance per frame.
                    MP_CurrentPos = Vector3.Lerp(MP_CurrentPos, MP_Position, 20 * Time.unscaledDeltaTime);
                    transform.position = MP_CurrentPos;
                }
                if (isBaldi)
                {
                    if (transform.rotation != MP_Rotation)
                    {
                        MP_CurrentRot = Quaternion.Lerp(MP_CurrentRot, MP_Rotation, 20 * Time.unscaledDeltaTime);
                        transform.rotation = MP_CurrentRot;
                    }
                } else
                {
                    // Rotation of the other objects snaps straight to the received value instead
                    // of being smoothed.
                    if (transform.rotation != MP_Rotation)
                        transform.rotation = MP_Rotation;
                }
            }
		}

		// A pending trip is dropped, and a fresh wander is chosen, when the lower elevator is
		// unavailable or fewer than 2 notebooks are collected.
		if (wantsElevate)
		{
			if (es[0].unavailable)
			{
				wantsElevate = false;
				WanderAround(WanderType.All);
			}
			if (GameManager.notebooks < 2)
			{
				wantsElevate = false;
				WanderAround(WanderType.All);
			}
		}

        // Setting FlattenDuration above zero starts the effect on the next Update. The timer
        // counts down only on later frames, and at zero or below the scale and pitch are restored
        // and OnUnflatten runs.
        if (!m_IsFlatten)
        {
            if (FlattenDuration > 0f)
            {
                m_IsFlatten = true;

                Vector3 flatScale = OriginalScale;
                // Height shrinks by a fixed 1.2 units from the saved scale, and pitch rises 0.75
                // above the TimeSpeed setting.
                flatScale.y = OriginalScale.y - 1.2f;
                this.transform.localScale = flatScale;
                if (GetComponent<AudioSource>())
                    GetComponent<AudioSource>().pitch = Settings.GetFloat("TimeSpeed", 1f) + 0.75f;
                OnFlatten();
            }
        }
        else if (FlattenDuration > 0f)
        {
            FlattenDuration -= Time.deltaTime;
        }
        else
        {
            m_IsFlatten = false;
            this.transform.localScale = this.OriginalScale;
            if (GetComponent<AudioSource>())
                GetComponent<AudioSource>().pitch = Settings.GetFloat("TimeSpeed", 1f);
            OnUnflatten();
        }
       
        // Tracks the party's edges. OnPartyHaveToAttend fires once when a party starts, and both
        // flags clear when it ends.
        if (Partygoer)
        {
            if (GameManager.cheatingConsole.schoolEventSystem.party)
            {
                if (!AttendingParty)
                {
                    AttendingParty = true;
                    OnPartyHaveToAttend();
                }
            }
            else
            {
                if (AttendingParty)
                {
                    AttendingParty = false;
                    OnPartyHavingFun = false;
                }
            }
        }

	}
	/// <summary>
	/// Keeps distance per real second steady when frames run slow. With m_Speed 10 and
	/// unscaledDeltaTime 0.04, speed becomes 10 × 0.02 / 0.04 = 5. At 0.02 s or faster, the base
	/// speed is used.
	/// </summary>
	private void UpdateNPCSpeed()
	{
		if (Time.unscaledDeltaTime >= 0.02f)
		{
			this.MyAgent.speed = this.m_Speed * (0.02f / Time.unscaledDeltaTime);
			return;
		}
		if (this.m_Speed != this.MyAgent.speed)
		{
			this.MyAgent.speed = this.m_Speed;
		}
	}
	protected virtual void FixedUpdate()
	{
	}
    protected virtual void OnFlatten()
    {
    }
    protected virtual void OnUnflatten()
    {
    }
    protected virtual void OnPartyHaveToAttend()
    {
    }
    /// <summary>
    /// Goes through ClearTargetsAndSetTarget so that a pending elevator trip cannot block the move.
    /// </summary>
    protected void AttendParty()
    {
        ClearTargetsAndSetTarget(GameManager.cheatingConsole.schoolEventSystem.PartyManager.transform.position);
    }
    /// <summary>
    /// Same as SetDestination with the floor 2 to 3 height check enabled, skipping the floor
    /// routing done by SetTarget.
    /// </summary>
    public void SE(Vector3 position)
	{
		this.SetDestination(position, true);
	}
	/// <summary>
	/// While an elevator trip is pending, a new target is ignored, apart from cancelling the trip
	/// below 2 notebooks. Otherwise a target on the NPC's floor is used directly, and any other
	/// target is saved while the NPC walks to the elevator stop on its own floor.
	/// </summary>
	public void SetTarget(Vector3 target)
	{
		if (wantsElevate || usingElevate)
		{
			if (GameManager.notebooks < 2 && wantsElevate)
            {
                // A peer with isBaldi set never changes wantsElevate here; only the wander is
                // started.
                if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi)
                {}
                else
                    wantsElevate = false;
                WanderAround(WanderType.All);
			}
		}
		else
		{
			if (floor == 1)
			{
				if (target.y < 20f)
					SetDestination(target);
				else
				{
                    if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi) { }
                    else
                        wantsElevate = true;
                    savedPosition = target;
					SetDestination(es[0].npcSpaces[0].transform.position);
				}
			}
			else if (floor == 2)
			{
				if (target.y >= 20f && target.y < 40f)
				{
					SetDestination(target);
				}
				else
				{
                    if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi) { }
                    else
                        wantsElevate = true;
                    savedPosition = target;
					// From floor 2, a lower target uses the lower elevator's upper stop
					// (es[0].npcSpaces[1]), and a higher one uses the upper elevator's lower stop
					// (es[1].npcSpaces[0]).
					if (target.y < 20f)
					{
						SetDestination(es[0].npcSpaces[1].transform.position);
					}
					else
					{
						SetDestination(es[1].npcSpaces[0].transform.position);
					}
				}
			}
			else if (floor == 3)
			{
				if (target.y >= 40f)
					SetDestination(target);
				else
				{
                    if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi) { }
                    else
                        wantsElevate = true;
					savedPosition = target;
					SetDestination(es[1].npcSpaces[1].transform.position);
				}
			}
		}
	}
	/// <summary>
	/// In multiplayer, returns without moving when this peer does not steer the object. It also
	/// returns when the agent is disabled or off the NavMesh, so goals set then are lost.
	/// </summary>
	private void SetDestination(Vector3 target, bool HeightCheck = false)
	{
        if (MultiplayerManager.isActive)
        {
            if (gameObject.name == "Baldi")
            {
                if (MultiplayerManager.instance.isBaldi)
                    return;
                else
                {
                    if (!MultiplayerManager.instance.isMainPlayer || !MultiplayerManager.instance.isAIBaldi)
                        return;
                }
            } else
            {
                if (MultiplayerManager.instance.isBaldi)
                    return;
            }
        }
        if (!currentAgent.isActiveAndEnabled)
            return;
        if (!currentAgent.isOnNavMesh)
            return;
		// With HeightCheck on, an NPC on floor 2 sent to floor 3 or above is rerouted to the upper
		// elevator's lower stop, keeping the goal in savedPosition.
		if (HeightCheck && target.y >= 40f && position.y >= 20f && position.y < 40f)
		{
            if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi) { }
            else
                wantsElevate = true;
			savedPosition = target;
			currentAgent.SetDestination(es[1].npcSpaces[0].transform.position);
		}
		else
		{
			currentAgent.SetDestination(target);
		}
	}
	/// <summary>
	/// Floor 1 and a lone elevator always give es[0], and floor 3 gives es[1]. On floor 2, the
	/// closer of the two wins, with ties going to es[0].
	/// </summary>
	private ElevatorScript GetNearestElevator()
	{
		if (this.position.y < 20f)
		{
			return es[0];
		}
		if (es.Length == 1)
		{
			return es[0];
		}
		if (this.position.y >= 40f)
		{
			return es[1];
		}
		if ((this.position - es[0].transform.position).magnitude <= (this.position - es[1].transform.position).magnitude)
		{
			return es[0];
		}
		return es[1];
	}
	public void FleeFromTarget(Vector3 target)
	{
		float fleeFactor = 2.5f;
		// Points away from the threat at 2.5 times its offset. With the NPC at (0,0,0) and the
		// target at (4,0,0), fleeTarget is (-10,0,0).
		Vector3 fleeTarget = base.transform.position + (base.transform.position - target) * fleeFactor;
		ElevatorScript nearestElevator = this.GetNearestElevator();
		Vector3 position = nearestElevator.transform.position;
		// Hides on another floor only when the nearest elevator is within 100 units, waiting on
		// this floor, not moving and no trip is pending. Otherwise the NPC runs straight away.
		if (Vector3.Distance(base.transform.position, position) <= 100f && nearestElevator.CurrentFloor == this.floor && !nearestElevator.elevating && !wantsElevate)
		{
			if (floor == 1)
			{
				this.SetTarget(this.upstairHiding);
			}
			else if (floor == 2)
			{
				this.SetTarget(this.downstairHiding);
			}
			else if (floor == 3)
			{
				this.SetTarget(new Vector3(110f, 0f, 230f));
			}
			// Set after SetTarget, so the trip stays pending even for the floor 3 hiding point.
			wantsElevate = true;
		}
		else
		{
			this.SetTarget(fleeTarget);
		}
	}
	private Vector3 downstairHiding = new Vector3(-45f, 0f, 45f);
	private Vector3 upstairHiding = new Vector3(45f, 20f, 165f);
	/// <summary>
	/// Clearing wantsElevate first lets SetTarget accept the new goal instead of ignoring it. Peers
	/// with isBaldi set keep the flag as it is.
	/// </summary>
	public void ClearTargetsAndSetTarget(Vector3 target)
	{
        if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi)
        { } else
            wantsElevate = false;
		SetTarget(target);
	}
	/// <summary>
	/// Asks the location selector to move its transform to a new spot, then reads that transform as
	/// the goal and routes it by floor like SetTarget.
	/// </summary>
	public void WanderAround(WanderType type)
	{
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isAIBaldi && gameObject.name == "Baldi")
			return;
        // No new wander while a trip is pending. Below 2 notebooks the trip is cancelled and the
        // method runs again once with type All.
        if (wantsElevate || usingElevate)
        {
            if (GameManager.notebooks < 2 && wantsElevate)
            {
                wantsElevate = false;
                WanderAround(WanderType.All);
            }
            return;
        }
        // During a party, a partygoer is sent to the party until OnPartyHavingFun is set and is
        // then left in place.
        if (Partygoer && AttendingParty)
        {
            if (!OnPartyHavingFun)
                AttendParty();
            return;
        }
		if (type == WanderType.All)
		{
			wandererScript.GetNewTarget();
		}
		else if (type == WanderType.Halls)
		{
			wandererScript.GetNewTargetHallway();
		}
		else if (type == WanderType.Rooms)
		{
			wandererScript.GetNewTargetRoom();
		}
		if (!GameManager.finaleMode)
		{
			if (floor == 1)
			{
				if (WanderTarget.position.y < 20f)
					SetDestination(WanderTarget.position);
				else
				{
                    if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi) { }
                    else
                        wantsElevate = true;
                    savedPosition = WanderTarget.position;
					SetDestination(es[0].npcSpaces[0].transform.position);
				}
			}
			else if (floor == 2)
			{
				if (WanderTarget.position.y >= 20f && WanderTarget.position.y < 40f)
				{
					SetDestination(WanderTarget.position);
				}
				else
				{
                    if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi) { }
                    else
                        wantsElevate = true;
                    savedPosition = WanderTarget.position;
					if (WanderTarget.position.y < 20f)
					{
						SetDestination(es[0].npcSpaces[1].transform.position);
					}
					else
					{
						SetDestination(es[1].npcSpaces[0].transform.position);
					}
				}
			}
			else if (floor == 3)
			{
				if (WanderTarget.position.y >= 40f)
				{
					SetDestination(WanderTarget.position);
				}
				else
				{
					wantsElevate = true;
					savedPosition = WanderTarget.position;
					SetDestination(es[1].npcSpaces[1].transform.position);
				}
			}
		}
		else
		{
			// In finale mode, floor 1 accepts only spots at height 0 or below and asks the
			// selector again for anything higher.
			if (floor == 1)
			{
				if (WanderTarget.position.y <= 0f)
				{
					SetDestination(WanderTarget.position);
				}
				else
				{
					this.WanderAround(type);
				}
			}
			else if (floor == 2)
			{
				if (WanderTarget.position.y >= 20f && WanderTarget.position.y < 40f)
				{
					SetDestination(WanderTarget.position);
				}
				else
				{
					wantsElevate = true;
					savedPosition = WanderTarget.position;
					if (WanderTarget.position.y < 20f)
					{
						SetDestination(es[0].npcSpaces[1].transform.position);
					}
					else
					{
						SetDestination(es[1].npcSpaces[0].transform.position);
					}
				}
			}
			else if (floor == 3)
			{
				if (WanderTarget.position.y >= 40f)
				{
					SetDestination(WanderTarget.position);
				}
				else
				{
					wantsElevate = true;
					savedPosition = WanderTarget.position;
					SetDestination(es[1].npcSpaces[1].transform.position);
				}
			}
		}
	}
	public NavMeshAgent getAgent()
	{
		return this.currentAgent;
	}
	/// <summary>
	/// The setter warps the agent without pathing. In multiplayer it does nothing on the
	/// main-player or isBaldi peer for objects other than the special-named one.
	/// </summary>
	public Vector3 position
	{
		get
		{
			return this.currentAgent.transform.position;
		}
		set
		{
			if (MultiplayerManager.isActive)
			{
				if (MultiplayerManager.instance.isMainPlayer && gameObject.name != "Baldi" || MultiplayerManager.instance.isBaldi 
                    && gameObject.name != "Baldi")
				{
					return;
				}
			}
			this.currentAgent = base.GetComponent<NavMeshAgent>();
			this.currentAgent.Warp(value);
		}
	}
	/// <summary>
	/// Returns the agent's current destination, which may be an elevator stop rather than the saved
	/// final goal.
	/// </summary>
	public Vector3 target
	{
		get
		{
			return this.currentAgent.destination;
		}
		set
		{
			this.SetTarget(value);
		}
	}

    public enum WanderType
	{
		All,
		Rooms,
		Halls
	}
}
