/*
 * Configures the level for the selected ModeType whenever multiplayer is inactive. NULL mode is
 * applied in Awake. Every other mode is handled in Start through an if chain where each branch
 * returns. Modes hide the spare notebook objects, switch on mode managers, randomize or retune
 * Baldi and the player, disable characters through CheatScript, and add DisableSaveSystem where
 * saving must be blocked. Stealthy mode also swaps listed pickups for chalk or invisible items.
 */
using UnityEngine;
using TMPro;

#pragma warning disable

public class ModeDetector : MonoBehaviour
{
	public GameObject customMenu;

	public BaldiScript baldi;

	public GameObject BBManager;

	public GameObject NULLManager;

	private void Awake()
	{
        if (!MultiplayerManager.isActive)
        {
            if (Settings.GetString("ModeType", "Normal") == "NULL")
            {
                // Hides one spare notebook object before activating the NULL manager.
                GameObject.Find("NoYCTPNotebook2").SetActive(false);
                NULLManager.SetActive(true);
            }
        }
	}

	private void Start()
	{
		if (MultiplayerManager.isActive)
			return;
		string modeType = Settings.GetString("ModeType", "Normal");
		if (modeType == "Custom")
		{
			customMenu.SetActive(true);
			// Custom and Random modes mark the run as cheated.
			CheatScript.cheated = true;
			GameObject.Find("NoYCTPNotebook").SetActive(false);
			GameObject.Find("NoYCTPNotebook2").SetActive(false);
			return;
		}
		if (modeType == "Random")
		{
			CheatScript.cheated = true;
			FindObjectOfType<GameControllerScript>().gameObject.AddComponent<DisableSaveSystem>();
			GameControllerScript gc = FindObjectOfType<GameControllerScript>();
			// On touch devices the save button is hidden as well as the save system being
			// disabled.
			if (InputManager.usingTouch && GameObject.Find("SaveButton"))
			{
				GameObject.Find("SaveButton").SetActive(false);
			}
			baldi = gc.baldiScrpt;
			// The anger multipliers fall between 1 and 3, and the speed falls between 70 and 80.
			baldi.angerMultiplier = Random.Range(1f, 3f);
			baldi.tempAngerMultiplier = Random.Range(1f, 3f);
			baldi.speed = Random.Range(70f, 80f);
			int notebookCount = FindObjectsOfType<NotebookScript>().Length;
			// The notebook target is a random value between 3 and the smaller of the notebook
			// count and 8, then rounded. With 10 notebooks the range is 3..8, and a roll of 5.4
			// gives 5.
			gc.maxNotebooks = Mathf.RoundToInt(Random.Range(3f, Mathf.Min(notebookCount, 8f)));
			gc.UpdateNotebookCount();
			PickupScript[] pickups = FindObjectsOfType<PickupScript>();
			int pickupCount = pickups.Length;
			// Pickups with index up to lastActive stay active and the rest are hidden. With 6
			// pickups, a roll of 2.6 rounds to 3, leaving pickups 0 to 3 active.
			int lastActive = Mathf.RoundToInt(Random.Range(0f, pickupCount - 1));
			for (int i = 0; i < pickupCount; i++)
			{
				if (i <= lastActive)
				{
					pickups[i].gameObject.SetActive(true);
				}
				else
				{
					pickups[i].gameObject.SetActive(false);
				}
			}
			NotebookScript[] notebooks = FindObjectsOfType<NotebookScript>();
			// Hides one notebook per loop pass, for as many passes as there are notebooks beyond
			// the target. Each pass draws indices from 0 up to the smaller of count - 1 and 7.
			for (int j = 0; j < notebooks.Length - gc.maxNotebooks; j++)
			{
				int notebookIndex = Mathf.RoundToInt(Random.Range(0f, Mathf.Min(notebookCount - 1, 7f)));
				// Redraws while the chosen notebook is already hidden or is a Math or Questions
				// notebook. An already-hidden notebook is never counted twice, and those two types
				// are never hidden.
				while (!notebooks[notebookIndex].isActiveAndEnabled || notebooks[notebookIndex].notebookType == "Math" || notebooks[notebookIndex].notebookType == "Questions")
				{
					notebookIndex = Mathf.RoundToInt(Random.Range(0f, Mathf.Min(notebookCount - 1, 7f)));
				}
				notebooks[notebookIndex].gameObject.SetActive(false);
			}
			return;
		}
		if (modeType == "BB")
		{
			GameObject.Find("NoYCTPNotebook2").SetActive(false);
			BBManager.SetActive(true);
			return;
		}
		// In Normal mode, both spare notebooks are hidden only when CurrentMode is "story".
		if (modeType == "Normal" & (Settings.GetString("CurrentMode", "") == "story"))
		{
			GameObject.Find("NoYCTPNotebook").SetActive(false);
			GameObject.Find("NoYCTPNotebook2").SetActive(false);
			return;
		}
		else if (modeType == "Stealthy")
		{
			FindObjectOfType<GameControllerScript>().gameObject.AddComponent<DisableSaveSystem>();
			if (InputManager.usingTouch && GameObject.Find("SaveButton"))
			{
				GameObject.Find("SaveButton").SetActive(false);
			}
			baldi.gameController.spoopMode = true;
			baldi.gameController.baldiTutor.SetActive(false);
			baldi.gameController.schoolMusic.mute = true;
			baldi.gameController.learnMusic.mute = true;
			// The infinite duration keeps the sneaking guilt state for the whole run.
			baldi.gameController.player.ResetGuilt("sneaking", float.PositiveInfinity);
			baldi.gameController.mrsPomp.GetComponent<Pomp>().timerText.text = "";
			ElevatorScript.U(true);
			GameObject.Find("NoYCTPNotebook2").SetActive(false);
			FindObjectOfType<PlayerScript>().SetPosition(new Vector3(5f, 4f, 0f));
			FindObjectOfType<RandomEvent>().PauseRandomEvents();
			if (FindObjectOfType<ClinicRoom>())
			{
				FindObjectOfType<ClinicRoom>().enabled = false;
			}
			if (FindObjectOfType<ClinicHammerTrigger>())
			{
				FindObjectOfType<ClinicHammerTrigger>().enabled = false;
			}
			ChangeToStealthItems();

            // Disables every character in slots 0 to 13 except slot 2. DisableOnLoad is added to
            // each disabled character.
            for (int i = 0; i < 14; i++)
            {
                if (i != 2)
                {
                    baldi.gameController.cheatingConsole.SelectTMPText(baldi.gameController.enableTexts[i]);
                    FindObjectOfType<CheatScript>().SetCharacterState(i, false);
                    FindObjectOfType<CheatScript>().characters[i].AddComponent<DisableOnLoad>();
                }
            }
            // Adds eight clones of character 2, the only character left enabled.
            for (int i = 0; i < 8; i++) {
            	FindObjectOfType<CheatScript>().CloneCharacter(2);
            }
            // Lets every swinging door, and the dark door if present, be passed without their
            // usual requirement.
            for (int j = 0; j < FindObjectsOfType<SwingingDoorScript>().Length; j++)
            {
                FindObjectsOfType<SwingingDoorScript>()[j].SkipRequirement = true;
            }

            SwingingDoorDarkScript darkDoor = FindObjectOfType<SwingingDoorDarkScript>();
            if (darkDoor != null)
            {
                darkDoor.SkipRequirement = true;
            }
			return;
		}
		else if (modeType == "Grapple")
		{
			baldi.gameController.GetItem(0, 20);
			// With walk speed, run speed and stamina rate at zero and stamina at -5, the player
			// cannot walk.
			baldi.gameController.player.walkSpeed = 0f;
			baldi.gameController.player.runSpeed = 0f;
			baldi.gameController.player.stamina = -5f;
			baldi.gameController.player.staminaRate = 0f;
			baldi.gameController.warning.color = new Color(0.5882353f, 0.039215688f, 0f, 1f);
			GameObject.Find("NoYCTPNotebook2").SetActive(false);
			// Only character 11 is disabled in this mode.
			for (int k = 0; k < 14; k++)
			{
				if (k == 11)
				{
					baldi.gameController.cheatingConsole.SelectTMPText(baldi.gameController.enableTexts[k]);
					FindObjectOfType<CheatScript>().SetCharacterState(k, false);
					FindObjectOfType<CheatScript>().characters[k].AddComponent<DisableOnLoad>();
				}
			}
			return;
		}
		else if (modeType == "Speedy")
		{
			// Sets the notebook target to 9 and starts the chase at once: spoopMode on, tutor
			// hidden, music muted, Baldi active and angered by 99.
			baldi.gameController.maxNotebooks = 9;
			baldi.gameController.UpdateNotebookCount();
			baldi.gameController.spoopMode = true;
			baldi.gameController.baldiTutor.SetActive(false);
			baldi.gameObject.SetActive(true);
			baldi.gameController.schoolMusic.mute = true;
			baldi.gameController.learnMusic.mute = true;
			baldi.gameController.player.walkSpeed = 70f;
			FindObjectOfType<PlayerScript>().SetPosition(new Vector3(5f, 4f, 0f));
			FindObjectOfType<RandomEvent>().PauseRandomEvents();
			baldi.gameController.player.runSpeed = 100f;
			baldi.GetAngry(99f, true);
			// Disables every character except slot 0.
			for (int l = 0; l < 14; l++)
			{
				if (l != 0)
				{
					baldi.gameController.cheatingConsole.SelectTMPText(baldi.gameController.enableTexts[l]);
					FindObjectOfType<CheatScript>().SetCharacterState(l, false);
					FindObjectOfType<CheatScript>().characters[l].AddComponent<DisableOnLoad>();
				}
			}
			baldi.gameController.mrsPomp.GetComponent<Pomp>().timerText.text = "";
			for (int m = 0; m < FindObjectsOfType<SwingingDoorScript>().Length; m++)
			{
                FindObjectsOfType<SwingingDoorScript>()[m].SkipRequirement = true;
			}

            SwingingDoorDarkScript darkDoor = FindObjectOfType<SwingingDoorDarkScript>();
            if (darkDoor != null)
            {
                darkDoor.SkipRequirement = true;
            }

            if (FindObjectOfType<ClinicRoom>())
			{
				FindObjectOfType<ClinicRoom>().enabled = false;
			}
			if (FindObjectOfType<ClinicHammerTrigger>())
			{
				// Speedy mode also hides the clinic hammer itself, not just the trigger.
				FindObjectOfType<ClinicHammerTrigger>().Hammer.SetActive(false);
				FindObjectOfType<ClinicHammerTrigger>().enabled = false;
			}
			FindObjectOfType<GameControllerScript>().gameObject.AddComponent<DisableSaveSystem>();
			if (InputManager.usingTouch && GameObject.Find("SaveButton"))
			{
				GameObject.Find("SaveButton").SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Names appear more than once because each match is renamed by ChangeItem, so the next Find
	/// with the same name reaches a different pickup.
	/// </summary>
	private void ChangeToStealthItems(){
		string[] itemNames = new string[]{"Pickup_YellowDoorLock", "Pickup_Teleporter", "Pickup_Pencil", "Pickup_Apple", "Pickup_AlarmClock", "Pickup_CoinDoor", "Pickup_Health", "Pickup_EnergyFlavoredZestyBar", "Pickup_EnergyFlavoredZestyBar", "Pickup_EnergyFlavoredZestyBar", "Pickup_EnergyFlavoredZestyBar", "Pickup_Key", "Pickup_SafetyScissors", "Pickup_SafetyScissors", "Pickup_SafetyScissors", "Pickup_Tape", "Pickup_WD-3D", "Pickup_WD-3D", "Pickup_Quarter", "Pickup_Boots", "Pickup_BSODA", "Pickup_BSODA", "Pickup_BSODA", "Pickup_Apple", "Pickup_Apple", "Pickup_AppleGod", "Pickup_Whistle", "Pickup_HammerReflexOrigin"};
		
		// Unmatched names give null, which ChangeItem ignores.
		foreach(string name in itemNames){
			ChangeItem(GameObject.Find(name));
		}
	}

	public void ChangeItem(GameObject item){
		if (item == null){
			return;
		}
		// Rounding a value between 0 and 1 gives 0 or 1, so each pickup turns into chalk or an
		// invisible item. The sprite is taken from itemSprites index 23 or 19.
		if (Mathf.RoundToInt(Random.Range(0f, 1)) == 0){
			item.name = "Pickup_Chalk";
			item.GetComponentInChildren<SpriteRenderer>().sprite = FindObjectOfType<GameControllerScript>().itemSprites[23];
		} else {
			item.name = "Pickup_InvisibleItem";
			item.GetComponentInChildren<SpriteRenderer>().sprite = FindObjectOfType<GameControllerScript>().itemSprites[19];
		}
	}

}
