/*
 * Runs the spectator HUD for a player who is out of the round. It parks the local player far off
 * the map, disables items, and tracks which remaining player is watched by Photon actor number
 * plus an index into the current uncaptured list. It resolves that player to a scene object (Baldi
 * or "EMP_" plus the user id), and SpectatingCamera reads FocusedGameObject, FirstPerson and
 * SpectatingAngle from here. Each frame it also refreshes the notebook and exit counters and
 * mirrors the watched player's held item. It falls back to the first available player whenever the
 * target vanishes, and leaves for the "Starter" scene when nobody is left.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpectatingHud : MonoBehaviour
{
	private void Awake()
	{
		this.PauseButton.SetActive(InputManager.usingTouch);
		// The local player is moved far outside the level so it cannot be seen or touched while
		// spectating.
		this.gc.player.SetPosition(new Vector3(-999f, 4f, -999f));
		this.gc.Can_SwitchItemSlots = false;
		this.gc.Can_UseItems = false;
		this.SpectateAvailablePerson();
		Pomp pomp = Object.FindObjectOfType<Pomp>();
		// When a Pomp exists, it is calmed and the player flagged as in the classroom, so Pomp
		// does not act on the parked spectator.
		if (pomp)
		{
			pomp.angry = false;
			this.gc.player.onClassroom = true;
		}
		this.gc.NotebookIcon = this.NotebookIcon;
		this.gc.ExitIcon = this.ExitIcon;
		// HUD version "2" uses icon-based counters, so the text boxes are resized and moved beside
		// the icons.
		if (this.gc.HudVersion == "2")
		{
			this.NotebookIcon.gameObject.SetActive(true);
			RectTransform notebooksRect = this.Notebooks.GetComponent<RectTransform>();
			notebooksRect.sizeDelta = new Vector2(177.08f, 34.871f);
			notebooksRect.anchoredPosition = new Vector2(139.24f, -24.07001f);
			this.Notebooks.fontSize = 22.5f;
			RectTransform exitsRect = this.Exits.GetComponent<RectTransform>();
			exitsRect.sizeDelta = new Vector2(200f, 50f);
			exitsRect.anchoredPosition = new Vector2(150.3f, -65.3f);
			this.Exits.fontSize = 22.5f;
		}
	}

	private void SpectateAvailablePerson()
	{
		if (this.PlayerSlotManager != null)
		{
			// Re-enables the previous target's animated model, which FixedUpdate may have hidden
			// for first person.
			this.PlayerSlotManager.anim.gameObject.SetActive(true);
		}
		Player[] uncapturedPlayers = this.GetUncapturedPlayers();
		if (uncapturedPlayers.Length == 0)
		{
			// With no uncaptured players, or no connection, the spectator session ends by loading
			// the Starter scene.
			SceneManager.LoadScene("Starter");
			return;
		}
		int actorNumber = uncapturedPlayers[0].ActorNumber;
		this.CurrentlySpectating_Index = 0;
		this.CurrentlySpectating = actorNumber;
		this.UpdateSpectatingDetails();
	}

	private void UpdateSpectatingDetails()
	{
		// Failures while re-parking the local player are swallowed so a target switch still
		// completes.
		try
		{
			this.gc.player.SetPosition(new Vector3(-999f, 4f, -999f));
		}
		catch
		{
		}
		Player player = PhotonNetwork.CurrentRoom.GetPlayer(this.CurrentlySpectating, false);
		// If the actor has left the room, selection restarts from the first uncaptured player.
		if (player == null)
		{
			this.SpectateAvailablePerson();
			return;
		}
		this.SpectatingPerson.text = player.NickName;
		// The Baldi actor has no item slots, so PlayerSlotManager is cleared and FixedUpdate shows
		// an empty slot.
		if (MultiplayerManager.instance.client.CurrentActor_Baldi == player.ActorNumber)
		{
			this.FocusedGameObject = GameObject.Find("Baldi");
			this.PlayerSlotManager = null;
			return;
		}
		this.FocusedGameObject = GameObject.Find("EMP_" + player.UserId);
		if (this.FocusedGameObject != null)
		{
			this.PlayerSlotManager = this.FocusedGameObject.GetComponent<AnimationOnWalk>();
		}
	}

	public Player[] GetUncapturedPlayers()
	{
		if (!PhotonNetwork.IsConnected)
		{
			return new Player[0];
		}
		List<Player> uncaptured = new List<Player>();
		foreach (Player player in PhotonNetwork.PlayerListOthers)
		{
			// A player counts as uncaptured only when present in CapturedPeople with a false
			// value; anyone missing from the dictionary is skipped.
			if (MultiplayerManager.instance.client.CapturedPeople.ContainsKey(player.ActorNumber) && !MultiplayerManager.instance.client.CapturedPeople[player.ActorNumber])
			{
				uncaptured.Add(player);
			}
		}
		return uncaptured.ToArray();
	}

	public void SpectateBack()
	{
		if (this.PlayerSlotManager != null)
		{
			this.PlayerSlotManager.anim.gameObject.SetActive(true);
		}
		Player[] uncapturedPlayers = this.GetUncapturedPlayers();
		if (uncapturedPlayers.Length == 0)
		{
			this.SpectateAvailablePerson();
			return;
		}
		// The index points into the list built just now; with three players, stepping back from 0
		// wraps to 2.
		this.CurrentlySpectating_Index--;
		if (this.CurrentlySpectating_Index < 0)
		{
			this.CurrentlySpectating_Index = uncapturedPlayers.Length - 1;
		}
		this.CurrentlySpectating = uncapturedPlayers[this.CurrentlySpectating_Index].ActorNumber;
		this.UpdateSpectatingDetails();
	}

	public void SpectateNext()
	{
		if (this.PlayerSlotManager != null)
		{
			this.PlayerSlotManager.anim.gameObject.SetActive(true);
		}
		Player[] uncapturedPlayers = this.GetUncapturedPlayers();
		if (uncapturedPlayers.Length == 0)
		{
			this.SpectateAvailablePerson();
			return;
		}
		this.CurrentlySpectating_Index++;
		// If the list has shrunk, for example index 2 with only two players, it wraps to 0.
		if (this.CurrentlySpectating_Index >= uncapturedPlayers.Length)
		{
			this.CurrentlySpectating_Index = 0;
		}
		this.CurrentlySpectating = uncapturedPlayers[this.CurrentlySpectating_Index].ActorNumber;
		this.UpdateSpectatingDetails();
	}

	public void SetAngle(float Angle)
	{
		this.SpectatingAngle = Angle;
	}

	private void Update()
	{
		// Shows, for example, "3/7 Notebooks", or just "3/7" on HUD version 2.
		this.Notebooks.text = this.gc.notebooks.ToString() + "/" + this.gc.maxNotebooks.ToString() + ((this.gc.HudVersion == "2") ? "" : " Notebooks");
		this.Exits.text = this.gc.exitsReached.ToString() + "/4" + ((this.gc.HudVersion == "2") ? "" : " Exits");
		// The exit counter appears only once every notebook is collected.
		if (this.gc.notebooks >= this.gc.maxNotebooks)
		{
			this.Exits.gameObject.SetActive(true);
			if (this.gc.HudVersion == "2")
			{
				this.ExitIcon.gameObject.SetActive(true);
			}
		}
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			this.FirstPerson = true;
			this.PerspectiveButton.GetComponentInChildren<TMP_Text>().text = (this.FirstPerson ? "1" : "3");
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			this.FirstPerson = false;
			this.PerspectiveButton.GetComponentInChildren<TMP_Text>().text = (this.FirstPerson ? "1" : "3");
		}
		this.ThirdPersonArrows.SetActive(!this.FirstPerson);
	}

	public void ToggleFirstPerson()
	{
		this.FirstPerson = !this.FirstPerson;
		this.PerspectiveButton.GetComponentInChildren<TMP_Text>().text = (this.FirstPerson ? "1" : "3");
	}

	private void FixedUpdate()
	{
		// A missing focus, such as a destroyed object or a failed lookup, triggers reselection
		// every physics step.
		if (this.FocusedGameObject == null)
		{
			this.SpectateAvailablePerson();
			return;
		}
		if (this.PlayerSlotManager == null)
		{
			this.ItemSlot.texture = this.gc.itemTextures[0];
			this.ItemText.text = "";
			return;
		}
		this.ItemSlot.texture = this.gc.itemTextures[this.PlayerSlotManager.CurrentItemSlot];
		this.ItemText.text = this.gc.GetItemNames()[this.PlayerSlotManager.CurrentItemSlot];
		// The watched player's animated model is hidden in first person so it does not block the
		// eye-level camera.
		this.PlayerSlotManager.anim.gameObject.SetActive(!this.FirstPerson);
	}

	public TMP_Text Notebooks;

	public TMP_Text Exits;

	public GameControllerScript gc;

	public int CurrentlySpectating;

	public int CurrentlySpectating_Index;

	public TMP_Text SpectatingPerson;

	public GameObject FocusedGameObject;

	public GameObject ThirdPersonArrows;

	public GameObject PauseButton;

	[SerializeField]
	private Animator NotebookIcon;

	[SerializeField]
	private Animator ExitIcon;

	private AnimationOnWalk PlayerSlotManager;

	public RawImage ItemSlot;

	public Button PerspectiveButton;

	public TMP_Text ItemText;

	public bool FirstPerson;

	public float SpectatingAngle;
}
