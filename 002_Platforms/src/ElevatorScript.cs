/*
 * Runs one two-floor elevator. A button press, an NPC request or a multiplayer message starts a
 * ride coroutine that closes the departure door, carries the player or an NPC for ten seconds,
 * opens the arrival door and then runs a cooldown. The elevating flag makes later rides wait, and
 * unavailable, set once the level's exit condition is met in Update, blocks new rides and pins the
 * label to "Unavailable". SetOutText writes both outside labels and also sets CurrentlyMoving,
 * which OnTriggerStay reads to move bystander NPCs off the platform. Update also keeps the two
 * base objects aligned with whichever door pair OnTopFloor selects.
 */
using System.Collections;
using System.Collections.Generic;
using Multiplayer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ElevatorScript : MonoBehaviour
{
	[Header("For Floor 1")]
	public EntranceScript entrance;

	[Header("For Floor 2")]
	public Animator F2E1;
	public Animator F2E2;
	public AudioClip Open;
	public AudioClip Close;
	/// <summary>
	/// True from the start of a ride through the end of its cooldown. While it is set, Update
	/// whitens the button and ignores presses.
	/// </summary>
	[HideInInspector] public bool elevating = false;
	/// <summary>
	/// Direction of the last ride. Each ride flips it before moving, and the idle label shows
	/// UpFloor when it is true and DownFloor when it is false.
	/// </summary>
	[HideInInspector] public bool up = false;

	[Header("Component Variables")]
	public int floor;
	PlayerScript PlayerS;
	/// <summary>
	/// Starts at floor - 1 and toggles between floor - 1 and floor on each ride. With floor 2 it
	/// reads 1, then 2, then 1.
	/// </summary>
	[HideInInspector] public int CurrentFloor;
	public MeshRenderer buttonRenderer;
	public Transform height;
	public Transform player;
	public GameObject clickCursor;
	public Animator animator;
	GameObject click;
	public GameObject[] npcSpaces;
	public TMP_Text[] outTexts;
	public GameObject[] blackS;
	public GameObject EL1;
	public GameObject ER1;
	public GameObject EL2;
	public GameObject ER2;
	public GameObject ObstacleF1;
	public GameObject ObstacleF2;
	public GameObject BaseE1;
	public GameObject BaseE2;
	public Material green;
	public Material white;

	public TMP_Text elevatorText;
	public bool unavailable = false;
	/// <summary>
	/// Chooses which door pair (EL1/ER1 or EL2/ER2) the base objects follow. It is flipped when a
	/// ride reaches its opening stage.
	/// </summary>
	bool OnTopFloor = false;

	public string DownFloor;
	public string UpFloor;
	public bool playerIsOn;
	/// <summary>
	/// Static, so it is shared by every elevator, and any elevator's trigger exit clears it.
	/// </summary>
	public static bool PlayerIsOnElv;
	/// <summary>
	/// Set only inside SetOutText: true while the label shows a green ride countdown or "Closing".
	/// </summary>
	bool CurrentlyMoving = false;
	void Start()
	{
		// The player reference comes from the entrance's game controller, so entrance must be
		// assigned before Start runs.
		PlayerS = entrance.gc.player;
			SetOutText(DownFloor, Color.yellow);
		CurrentFloor = floor - 1;
		// Elevators with floor 3 begin with the F2E1 door open.
		if(floor == 3) { F2E1.SetBool("closed", false); }

		// In "Speedy" mode the elevator starts locked behind a cooldown.
		if(Settings.GetString("ModeType", "Normal") == "Speedy"){
			StartCoroutine(ElevatorStartCoolDown());
		}
	}

	public static bool usingElevator;

	/// <summary>
	/// Mutes or unmutes the AudioSource on each object listed by the first LockDownDoorMain found.
	/// Each listed object needs an AudioSource.
	/// </summary>
	public static void SetElevatorMusicMute(bool mute)
	{
		foreach (GameObject music in FindObjectOfType<LockDownDoorMain>().ElevatorMusics)
			music.GetComponent<AudioSource>().mute = mute;
	}

	/// <summary>
	/// Sets unavailable on every ElevatorScript in the scene. Passing false lets each Update
	/// restore its floor label on the next frame.
	/// </summary>
	public static void U(bool u)
	{
		foreach(var i in FindObjectsOfType<ElevatorScript>()){
			i.unavailable = u;
		}
	}

	private IEnumerator ElevatorStartCoolDown()
	{
		// The cooldown lasts 35 to 90 seconds, or 20 in multiplayer. It shows whole seconds
		// rounded up, so 12.3 left shows "13".
		float seconds = Random.Range(35f, 90f);

		if(MultiplayerManager.isActive){seconds = 20;}

		elevating = true;
		while(seconds > 0)
		{
			elevatorText.color = Color.red;
			elevatorText.text = Mathf.CeilToInt(seconds).ToString();

			SetOutText(Mathf.CeilToInt(seconds).ToString(), Color.red);
			seconds -= Time.deltaTime;
			yield return null;
		}
		elevating = false;
		if(up)
		{
			elevatorText.color = Color.yellow;
			elevatorText.text = UpFloor;

			SetOutText(UpFloor, Color.yellow);
		} else
		{
			elevatorText.color = Color.yellow;
			elevatorText.text = DownFloor;

			SetOutText(DownFloor, Color.yellow);
		}
	}

	void Update()
	{
		// Lockout starts once the entrance exit is taken, or once three exits are reached without
		// it. It applies only while idle or in a red cooldown, so a ride already moving finishes
		// first.
		if(entrance.exitTaken || !entrance.exitTaken && entrance.gc.exitsReached == 3)
		{
			if(!elevating || elevatorText.color == Color.red)
			{
				// No lockout happens while a BirthdayBash instance exists.
				if(BirthdayBash.Instance == null)
				{
					// This block runs only on the first frame of the lockout, because unavailable
					// is set true right after it.
					if(unavailable == false)
					{
						// NPCs waiting for a ride have their request dropped and are sent to a
						// fixed point.
						var oNPCS = FindObjectsOfType<NPC>();
						foreach(NPC i in oNPCS)
						{
							if(i.wantsElevate)
							{
								i.GetComponent<NPC>().wantsElevate = false;
								i.GetComponent<NPC>().SetTarget(new Vector3(-41, 0, 304));
							}
						}
						//END OF NPC ELEVATOR INTERACT
						if(NullManager.Instance != null)
						{
							// If NULL (when a NullManager exists), or otherwise Baldi, is at y 20
							// or above when the lockout starts, the crafters object is activated
							// and made instantly angry.
							if(NullManager.Instance.NULL.transform.position.y >= 20f)
							{
								entrance.gc.crafters.SetActive(true);
								entrance.gc.crafters.transform.SetParent(null);
								entrance.gc.crafters.GetComponent<CraftersScript>().BecomeInstantAngry();
							}
						} else if(entrance.gc.baldiTransform.position.y >= 20f)
						{
							if(entrance.gc.crafters.GetComponent<DisableOnLoad>()){
								// The delay 1 * 0 is zero, so the DisableOnLoad component is
								// removed before the crafters object is activated.
								Destroy(entrance.gc.crafters.GetComponent<DisableOnLoad>(), 1 * 0);
							}
							entrance.gc.crafters.SetActive(true);
							// In multiplayer, only the main player triggers the anger.
							if(MultiplayerManager.isActive == false || MultiplayerManager.instance.isMainPlayer)
								{entrance.gc.crafters.GetComponent<CraftersScript>().BecomeInstantAngry();}
						}
					}

					unavailable = true;
				}
			}
		}

		// The base objects keep their current height and follow the chosen door pair. For floor 3,
		// z is offset by 0.07 and x is fixed at -30. For other floors, x is offset by -0.07 and z
		// is fixed at 350.01.
		Vector3 baseHeight = BaseE1.transform.position;
		if(floor == 3)
		{
			if(OnTopFloor == false)
			{
				var oPos = EL1.transform.position;
				oPos.z += 0.07f;
				oPos.y = baseHeight.y;
				oPos.x = -30;
				BaseE1.transform.position = oPos;
				oPos = ER1.transform.position;
				oPos.z += 0.07f;
				oPos.y = baseHeight.y;
				oPos.x = -30;
				BaseE2.transform.position = oPos;
			} else
			{
				var oPos = EL2.transform.position;
				oPos.z += 0.07f;
				oPos.y = baseHeight.y;
				oPos.x = -30;
				BaseE1.transform.position = oPos;
				oPos = ER2.transform.position;
				oPos.z += 0.07f;
				oPos.y = baseHeight.y;
				oPos.x = -30;
				BaseE2.transform.position = oPos;
			}
		} else
		{
			if(OnTopFloor == false)
			{
				var oPos = EL1.transform.position;
				oPos.x -= 0.07f;
				oPos.y = baseHeight.y;
				oPos.z = 350.01f;
				BaseE1.transform.position = oPos;
				oPos = ER1.transform.position;
				oPos.x -= 0.07f;
				oPos.y = baseHeight.y;
				oPos.z = 350.01f;
				BaseE2.transform.position = oPos;
			} else
			{
				var oPos = EL2.transform.position;
				oPos.x -= 0.07f;
				oPos.y = baseHeight.y;
				oPos.z = 350.01f;
				BaseE1.transform.position = oPos;
				oPos = ER2.transform.position;
				oPos.x -= 0.07f;
				oPos.y = baseHeight.y;
				oPos.z = 350.01f;
				BaseE2.transform.position = oPos;
			}
		}

		// Restores the idle label after U(false) lifts the lockout, because the lockout branch
		// below leaves "Unavailable" in the text.
		if(unavailable == false && elevatorText.text == "Unavailable")
		{
			if(up)
			{
				elevatorText.color = Color.yellow;
				elevatorText.text = UpFloor;

				SetOutText(UpFloor, Color.yellow);
			} else
			{
				elevatorText.color = Color.yellow;
				elevatorText.text = DownFloor;

				SetOutText(DownFloor, Color.yellow);
			}
		}

		if(unavailable == false)
		{
			// The button is green only while a ride can be called.
			if(elevating)
			{ buttonRenderer.sharedMaterial = white; }
			else
			{ buttonRenderer.sharedMaterial = green; }

			Ray ray = Camera.main.ScreenPointToRay(ReticleScript.Position());
			RaycastHit hit;
			// The button works only within 7 units and while not elevating. Each failed check
			// removes the click cursor.
			if(Vector3.Distance(player.position, buttonRenderer.transform.position) < 7f & elevating == false)
			{
				if(Physics.Raycast(ray, out hit))
				{
					if(hit.transform.name == "Button1")
					{
						if(InteractScript.Intracting)
						{
							// In multiplayer the press is only sent out, and the ride starts when
							// MP_StartElevatorFromPlayer is called. Offline, the ride starts
							// directly.
							if(MultiplayerManager.isActive)
							{
								ClientSend.SendElevatorEventFromPlayer(up, false);
							} else
							{
								StartCoroutine(elevate(null));
							}
						}

						// Only one cursor instance is kept while the player aims at the button.
						if(click == null)
						{click = Instantiate(clickCursor); }
					} else
					{ Destroy(click); }
				} else
				{ Destroy(click); }
			} else
			{ Destroy(click); }
		} else
		{
			// Each frame while unavailable, the label is forced to red "Unavailable". SetOutText
			// then falls to its last branch and shows "Elevator is Unavailable".
			elevatorText.color = Color.red;
			elevatorText.text = "Unavailable";

			SetOutText("Unavailable", Color.red);
			buttonRenderer.sharedMaterial = white;
		}
	}
	/// <summary>
	/// Starts a ride that carries the given NPC. If another ride is running, this one waits until
	/// that ride and its cooldown have ended.
	/// </summary>
	public void NPCOn(GameObject NPC) { StartCoroutine(elevate(NPC)); }

	/// <summary>
	/// The color picks the wording. Yellow gives "Elevator is in\n" plus the floor, red gives a
	/// cooldown count, and green gives a ride count. Anything else, such as gray or red with
	/// "Unavailable", gives "Elevator is " plus the text. Colors are compared exactly, so callers
	/// pass the Color constants, and outTexts needs at least two entries.
	/// </summary>
	public void SetOutText(string text, Color color)
	{ outTexts[0].color = color; outTexts[1].color = color; if(color == Color.yellow) { outTexts[0].text = "Elevator is in\n" + text; outTexts[1].text = "Elevator is in\n" + text; CurrentlyMoving = false; } else if(color == Color.red && text != "Unavailable") { outTexts[0].text = "Elevator Cooldown:\n" + text; outTexts[1].text = "Elevator Cooldown:\n" + text; CurrentlyMoving = false; }
		else if(color == Color.green) { outTexts[0].text = "Elevator Elevating:\n" + text; outTexts[1].text = "Elevator Elevating:\n" + text; CurrentlyMoving = true; }
		else { outTexts[0].text = "Elevator is " + text; outTexts[1].text = "Elevator is " + text; if(text == "Closing"){CurrentlyMoving = true;}else{CurrentlyMoving = false;} }
	}

	/// <summary>
	/// Waits for any earlier ride and cooldown to end, then quits if the elevator became
	/// unavailable meanwhile. The stages run in order: close, 2 s hold, 10 s ride, open, NPC
	/// hand-off, then a 2 to 30 s cooldown (20 s in multiplayer) while elevating stays true.
	/// </summary>
	IEnumerator elevate(GameObject NPC)
	{
		while(elevating == true)
		{
			//Wait for elevator to complete elevating
			yield return null;
		}
		if(unavailable == true) { yield break; }
		elevating = true;
		// up is flipped before the doors are chosen. A ride with up true closes the lower door
		// (CloseDownElevate or F2E1) and later opens the upper one.
		up = !up;
		CurrentFloor = CurrentFloor == floor ? floor - 1 : floor;
		// Both floor obstacles are raised for the ride, and only the arrival side is cleared at
		// the end, so the departure floor stays blocked.
		ObstacleF1.SetActive(true);
		ObstacleF2.SetActive(true);
		if(up == true)
		{
			if(floor == 2)
			{entrance.CloseDownElevate();}
			else
			{F2E1.SetBool("closed", true); F2E1.GetComponent<AudioSource>().PlayOneShot(Close);}
		} else
		{
			if(floor == 2)
			{entrance.CloseUpElevate();}
			else
			{F2E2.SetBool("closed", true);F2E2.GetComponent<AudioSource>().PlayOneShot(Close);}
		}
		elevatorText.color = Color.gray;
		elevatorText.text = "Closing";

		SetOutText("Closing", Color.gray);
		float seconds = 2;
		while(seconds > 0)
		{
			// During closing, the marker is held at local y 2 and a carried NPC is pinned to it.
			Vector3 y = height.localPosition;
			y.y = 2;
			height.localPosition = y;
			if(NPC != null){ NPC.transform.position = height.position; }
			seconds -= Time.deltaTime;
			yield return null;
		}
		blackS[0].SetActive(false);blackS[1].SetActive(false);
		animator.SetBool("Up", up);
		seconds = 10;
		while(seconds > 0)
		{
			// Each frame the marker is set to 2 to place the NPC, then to 4 to place the player,
			// so the two ride at different marker heights. Only the player's y changes; x and z
			// are kept.
			Vector3 currentPos = height.localPosition;
			currentPos.y = 2;
			height.localPosition = currentPos;
			if(NPC != null){ NPC.transform.position = height.position; }
			currentPos.y = 4;
			height.localPosition = currentPos;
			if(playerIsOn){ Vector3 newPos = player.position; newPos.y = height.position.y; PlayerS.SetPosition(newPos);}
			elevatorText.color = Color.green;
			elevatorText.text = Mathf.CeilToInt(seconds).ToString();

			SetOutText(Mathf.CeilToInt(seconds).ToString(), Color.green);
			seconds -= Time.deltaTime;
			yield return null;
		}
		// On arrival, the obstacle on the side matching up is cleared and that side's door opens.
		if (up) { ObstacleF2.SetActive(false); if(floor == 2){entrance.OpenUpElevate();} else { F2E2.SetBool("closed", false); F2E2.GetComponent<AudioSource>().PlayOneShot(Open); } } else { ObstacleF1.SetActive(false); if(floor == 2){entrance.OpenDownElevate();} else { F2E1.SetBool("closed", false); F2E1.GetComponent<AudioSource>().PlayOneShot(Open); } }
		if (up == true)
		{
			blackS[0].SetActive(true);
			buttonRenderer.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = true;
			// Going up puts the NPC at npcSpaces[1] with floor set to floor - 1; going down uses
			// npcSpaces[0] and floor. In multiplayer, when this client plays Baldi and the NPC is
			// Baldi, HasEnteredElevator is set before and after a 0.025 s real-time wait.
			// usingElevate is cleared only after that wait.
			if(NPC != null){NPC.GetComponent<global::NPC>().floor = floor - 1; NPC.GetComponent<global::NPC>().position = npcSpaces[1].transform.position; NPC.GetComponent<global::NPC>().SE(NPC.GetComponent<global::NPC>().savedPosition); if(MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi){if(NPC.name == "Baldi"){EnterToElevatorButton.HasEnteredElevator = true;}} yield return new WaitForSecondsRealtime(0.025f); if(MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi){if(NPC.name == "Baldi"){EnterToElevatorButton.HasEnteredElevator = true;}} NPC.GetComponent<global::NPC>().usingElevate = false;}
		}
		else{
			blackS[1].SetActive(true);
			buttonRenderer.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = false;
			if(NPC != null){NPC.GetComponent<global::NPC>().floor = floor; NPC.GetComponent<global::NPC>().position = npcSpaces[0].transform.position; NPC.GetComponent<global::NPC>().SE(NPC.GetComponent<global::NPC>().savedPosition); if(MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi){if(NPC.name == "Baldi"){EnterToElevatorButton.HasEnteredElevator = true;}} yield return new WaitForSecondsRealtime(0.025f); if(MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi){if(NPC.name == "Baldi"){EnterToElevatorButton.HasEnteredElevator = true;}} NPC.GetComponent<global::NPC>().usingElevate = false;}
		}
		elevatorText.color = Color.gray;
		// OnTopFloor flips at the opening stage, so the base objects switch door pairs as the
		// doors open.
		OnTopFloor = !OnTopFloor;
		elevatorText.text = "Opening";

		SetOutText("Opening", Color.gray);
		// A final snap leaves the player level with the arrival marker.
		if(playerIsOn){ Vector3 newPos = player.position; newPos.y = height.position.y; PlayerS.SetPosition(newPos);}
		seconds = Random.Range(2f, 30f);
		if(MultiplayerManager.isActive){seconds = 20;}
		while(seconds > 0)
		{ elevatorText.color = Color.red;
			elevatorText.text = Mathf.CeilToInt(seconds).ToString();

			SetOutText(Mathf.CeilToInt(seconds).ToString(), Color.red);
			seconds -= Time.deltaTime;
			yield return null;
		}
		elevating = false;
		if(up)
		{
			elevatorText.color = Color.yellow;
			elevatorText.text = UpFloor;

			SetOutText(UpFloor, Color.yellow);
		} else
		{
			elevatorText.color = Color.yellow;
			elevatorText.text = DownFloor;

			SetOutText(DownFloor, Color.yellow);
		}
	}

	public void MP_StartElevatorFromPlayer(bool IsUp)
	{		
		// A red label without "Unavailable" means a cooldown is running. Stopping all coroutines
		// on this component cancels it, along with any pending ride.
		if(outTexts[0].color == Color.red){if(!outTexts[0].text.Contains("Unavailable")){elevating = false; StopAllCoroutines();}}
		
		if(elevating || unavailable){return;}
		// elevate flips up, so IsUp is the state before the ride: IsUp true sets up true, and the
		// ride then runs with up false.
		up = IsUp;
		OnTopFloor = IsUp;
		StartCoroutine(elevate(null));
	}

	/// <summary>
	/// Cancels a cooldown the same way, but has no elevating check, so during a ride the new one
	/// waits inside elevate. Marks Baldi as using the elevator and carries the object named
	/// "Baldi".
	/// </summary>
	public void MP_StartElevatorFromBaldi(bool IsUp)
	{
		if(outTexts[0].color == Color.red){if(!outTexts[0].text.Contains("Unavailable")){elevating = false; StopAllCoroutines();}}
		if(unavailable){return;}
		up = IsUp;
		OnTopFloor = IsUp;
		entrance.gc.baldiScrpt.wantsElevate = false;
		entrance.gc.baldiScrpt.usingElevate = true;
		if(MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi){EnterToElevatorButton.HasEnteredElevator = true;}
		StartCoroutine(elevate(GameObject.Find("Baldi")));
	}


	/// <summary>
	/// Presets up and OnTopFloor the same way as the multiplayer handlers, then starts a ride
	/// without the random cooldown.
	/// </summary>
	public void ElevatorGo(bool IsUp)
	{
		up = IsUp;
		OnTopFloor = IsUp;
		ElevatorGo();
	}
	public void ElevatorGo()
	{
		StartCoroutine(elevateNoCooldown());
	}

	/// <summary>
	/// Works like elevate, but carries no NPC, uses fixed 2 s waits, holds the marker at 4, and
	/// pauses a fixed 2 s instead of the cooldown. blackS is shown after the opening label instead
	/// of before it.
	/// </summary>
	private IEnumerator elevateNoCooldown()
	{
		while(elevating == true)
		{
			//Wait for elevator to complete elevating
			yield return null;
		}
		if(unavailable == true) { yield break; }


		up = !up;
		CurrentFloor = CurrentFloor == floor ? floor - 1 : floor;
		elevating = true;
		ObstacleF1.SetActive(true);
		ObstacleF2.SetActive(true);
		if(up == true)
		{
			if(floor == 2)
			{entrance.CloseDownElevate();}
			else
			{F2E1.SetBool("closed", true); F2E1.GetComponent<AudioSource>().PlayOneShot(Close);}
		} else
		{
			if(floor == 2)
			{entrance.CloseUpElevate();}
			else
			{F2E2.SetBool("closed", true);F2E2.GetComponent<AudioSource>().PlayOneShot(Close);}
		}
		elevatorText.color = Color.gray;
		elevatorText.text = "Closing";

		SetOutText("Closing", Color.gray);
		yield return new WaitForSeconds(2);
		blackS[0].SetActive(false);blackS[1].SetActive(false);
		animator.SetBool("Up", up);
		float seconds = 10;
		while(seconds > 0)
		{
			Vector3 y = height.localPosition;
			Vector3 newPos = player.position;
			y.y = 4;
			height.localPosition = y;
			if(playerIsOn)
			{
				newPos.y = height.transform.position.y;
				PlayerS.SetPosition(newPos);
			}
			elevatorText.color = Color.green;
			elevatorText.text = Mathf.CeilToInt(seconds).ToString();

			SetOutText(Mathf.CeilToInt(seconds).ToString(), Color.green);
			seconds -= Time.deltaTime;
			yield return null;
		}
		if (up) {ObstacleF2.SetActive(false); if(floor == 2){entrance.OpenUpElevate();} else { F2E2.SetBool("closed", false); F2E2.GetComponent<AudioSource>().PlayOneShot(Open); } } else {ObstacleF1.SetActive(false); if(floor == 2){entrance.OpenDownElevate();} else { F2E1.SetBool("closed", false); F2E1.GetComponent<AudioSource>().PlayOneShot(Open); } }
		if (up == true)
		{
			buttonRenderer.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = true;
		}
		else{
			buttonRenderer.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = false;
		}
		elevatorText.color = Color.gray;
		elevatorText.text = "Opening";
		OnTopFloor = !OnTopFloor;

		SetOutText("Opening", Color.gray);
		if(playerIsOn)
		{
			Vector3 newPos = player.position;
			newPos.y = height.position.y;
			PlayerS.SetPosition(newPos);
		}
		if (up == true)
		{
			blackS[0].SetActive(true);
		}
		else{
			blackS[1].SetActive(true);
		}
		yield return new WaitForSeconds(2);
		elevating = false;
		if(up)
		{
			elevatorText.color = Color.yellow;
			elevatorText.text = UpFloor;

			SetOutText(UpFloor, Color.yellow);
		} else
		{
			elevatorText.color = Color.yellow;
			elevatorText.text = DownFloor;

			SetOutText(DownFloor, Color.yellow);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if(other.name == "Player")
		{
			// The player is marked as aboard on every frame they stay inside the trigger.
			PlayerIsOnElv = true;
			playerIsOn = true;
			// On floor 2 with CurrentFloor 1, after the lockout with the exit taken and the
			// entrance elevator closed, a non-trigger player collider is moved to npcSpaces[0].
			if (floor == 2 && CurrentFloor == 1)
			{
				if(unavailable == true && entrance.exitTaken == true && entrance.isElevatorOpened == false && other.isTrigger == false)
				{
					player.GetComponent<PlayerScript>().SetPosition(npcSpaces[0].transform.position);
				}
			}
		} else {
			// While the doors close or the car rides, NPCs not riding are moved to their floor's
			// slot. Baldi, when this client plays him in multiplayer, is also moved unless
			// usingElevate is set. The slot index is NPC floor - (floor - 1), so with floor 2, NPC
			// floor 1 gives slot 0 and floor 2 gives slot 1.
			if(CurrentlyMoving){
				if(other.tag == "NPC")
				{
					if(other.GetComponent<NPC>().wantsElevate == false && other.GetComponent<NPC>().usingElevate == false || other.name == "Baldi" && MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi && other.GetComponent<NPC>().usingElevate == false)
					{
						other.GetComponent<NPC>().position = npcSpaces[other.GetComponent<NPC>().floor - (floor - 1)].transform.position;
					}
				}
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.name == "Player")
		{
			PlayerIsOnElv = false;
			playerIsOn = false;
		}
	}
}
