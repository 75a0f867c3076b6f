/*
 * Runs the school round. It keeps the notebook and exit counts and their HUD texts, the modes (spoop
 * once Baldi is woken, finale once every notebook is in, exit mode with red light and a rising noise
 * from the first exit), the six item slots (filled by pickups and purchases, switched with the wheel
 * or 1-6, used with Use, dropped with DropItem), learning games, pause, the mouse lock and the game
 * over delay. Items are numbered as their pickups are named (Pickup_<name>, the order of PickupNames).
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Multiplayer;
using Photon.Pun;
using PitStop;
using Platforms;
using SchoolSaves;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameControllerScript : MonoBehaviour
{
    public PlayerScript player;
    public Transform playerTransform, cameraTransform, baldiTransform;
    public Collider playerColider;
    public CameraScript cameraScript;
    public BaldiScript baldiScrpt;
    public PrincipalScript principalNPC;
    public Pomp MrsPompNPC;
    public DrReflex DoctorReflex;
    public CheatScript cheatingConsole;
    public HideAndSeekGame HASManager;
    public BaldiTV TV;
    public CaptionsManager CM;
    public FlashlightScript flashlight;
    public GrapplingHook HookManager;

    public GameObject baldi, baldiTutor, crafters, bully, beans, gottaSweep, firstPrize, fifthPrize, playtime, principal, mrsPomp, quarter, bsodaSpray;
    public GameObject hud, map, reticle, cheatConsole, pauseText, exitsR, SpectatingDisplay, MultiplayerEvents, HammerReflex;
    public GameObject bEnding, challengeEnding, cheatedEnding, gEnding, goodEnding, badEnding;
    public GameObject[] itemsActive;
    public NotebookScript[] notebooksActive;

    public AudioSource audioDevice, schoolMusic, learnMusic, tutorBaldi;
    public AudioClip aud_Switch, aud_Whistle, aud_Outage, aud_Hang, aud_Soda, aud_AllNotebooks, aud_NotebookCollect, Crunch, HammerSound_TempVariable;

    public Sprite[] itemSprites;
    public Texture[] itemTextures;
    public RawImage[] itemSlot;
    public TMP_Text itemText, notebookCount, exitCount;
    public TMP_Text[] enableTexts;
    public TMP_Text warning;
    public Animator NotebookIcon, ExitIcon;
    public Gradient colored;
    public Material WhiteWall;
    public Color redColor;

    public int notebooks, maxNotebooks, failedNotebooks, exitsReached, itemSelected, CurrentHammerSlot, Clouds;
    public int[] item = new int[6];
    public bool spoopMode, finaleMode, gamePaused, learningActive, mouseLocked, noclipEnabled, debugMode, infiniteItems;
    public bool Can_UseItems = true, Can_SwitchItemSlots = true, cheatConsoleActive, exitModeCheatActive, lostConnection;
    public float ItemCooldownDuration, TestDuration;
    public string scene, mode, HudVersion;

    // The frame that marks the selected slot, the prefabs items create (the alarm clock rings with its clip), the prize
    // lines of the tutor, the learning music of each question, the noise of each exit and the buzzes of a capture.
    [SerializeField] private Transform itemSelect;
    [SerializeField] private AudioSource alarmClock;
    [SerializeField] private GameObject pickupPrefab, cloudPrefab, bananaPeel;
    [SerializeField] private AudioClip aud_Prize, aud_Prize2;
    [SerializeField] private AudioClip[] learnStages, exitNoises, buzzes, loudBuzzes;

    static readonly string[] PickupNames = "Nothing,EnergyFlavoredZestyBar,YellowDoorLock,Key,BSODA,Quarter,Tape,AlarmClock,WD-3D,SafetyScissors,Boots,Apple,AppleGod,Teleporter,CoinDoor,Pencil,Health,Whistle,MathPass,InvisibleItem,Hook,Portal,Nametag,Chalk,Hammer,Banana".Split(',');
    static readonly string[] ItemNames = "Nothing,Energy flavored Zesty Bar,Swinging Door Lock,Principal's Keys,BSODA,Quarter,Baldi Anti Hearing and Disorienting Tape,Alarm Clock,WD-NoSquee (Door Type),Safety Scissors,Big Ol' Boots,An Apple for Baldi,Legendary Apple,Teleportation Teleporter,Swinging Door Sale,Pencil,Emergency Health Kit,Principal's Whistle,Class Pass,Secret Formula,Grappling Hook,Portal Poster,Faculty Nametag,Dirty Chalk Eraser,Reflex Hammer,'Nana Peel".Split(',');

    private PlatPlayer input;
    private AudioClip buzz;
    private float gameOverDelay = 0.5f, itemCooldown, invisibleTime;
    private bool gameOverStarted, sliderRaised;
    private int sentItem = -1;
    private bool menuHeld;

    private static float Speed => MultiplayerManager.isActive ? 1f : Settings.GetFloat("TimeSpeed", 1f);

    private void Awake()
    {
        input = PlatTools.GetPlatformPlayer();
        // The save screen saves the round of the scene's controller.
        SaveSystemScript.gameController = this;
        scene = SceneManager.GetActiveScene().name;
        mode = Settings.GetString("CurrentMode", "story");
        HudVersion = Settings.GetInt("TypeHud", 1).ToString();
        if (HudVersion == "2")
        {
            // The second HUD shows icons beside the counts, which drop their words.
            NotebookIcon.gameObject.SetActive(true);
            RectTransform n = notebookCount.GetComponent<RectTransform>(), e = exitsR.GetComponent<RectTransform>();
            n.sizeDelta = new Vector2(177.08f, 34.871f);
            n.anchoredPosition = new Vector2(139.24f, -24.07001f);
            e.sizeDelta = new Vector2(200f, 50f);
            e.anchoredPosition = new Vector2(150.3f, -65.3f);
            notebookCount.fontSize = exitCount.fontSize = 22.5f;
        }
    }

    private void Start()
    {
        Time.timeScale = Speed;
        buzz = GetRandomBuzz(true);
        cheatingConsole.SetOptions(ItemNames[..Mathf.Min(ItemNames.Length, itemSprites.Length)], itemSprites);
        // The prizes chosen in the starter menu fill the slots and are used up.
        for (int i = 0; i < 6; i++)
        {
            if (CollectedItems.itemIdsToUse[i] == null) continue;
            GetItem(i, CollectedItems.itemIdsToUse[i].id);
            MysteryScript.RemoveItemCollected(CollectedItems.itemIdsToUse[i].id);
            CollectedItems.itemIdsToUse[i] = null;
        }
        CollectedItems.itemToUse = 0;
        UpdateNotebookCount();
        UpdateExitCount();
        UpdateItems();
        LockMouse();
        if (mode == "hideAndSeekGame") HASManager.StartGame();
        // A save loaded from the save screen (a missing or broken one ends at the abort screen).
        if (PlayerPrefs.HasKey("Save")) StartCoroutine(Resume(SaveSystem.LoadPlayer(PlayerPrefs.GetString("Save"))));
    }

    // Puts the round back as it was saved, once every script has started.
    private IEnumerator Resume(SchoolSaves.PlayerData save)
    {
        yield return null;
        player.stamina = save.Stamina;
        player.health = save.Health;
        GameObject[] characters = SchoolSaves.PlayerData.Characters(this);
        for (int i = 0; i < characters.Length; i++) characters[i].transform.position = new Vector3(save.Positions[i][0], save.Positions[i][1], save.Positions[i][2]);
        player.SetPosition(player.transform.position);
        player.SetRotation(Quaternion.Euler(save.PlayerRotation[0], save.PlayerRotation[1], save.PlayerRotation[2]));
        notebooks = save.Notebooks;
        failedNotebooks = save.FailedNotebooks;
        for (int i = 0; i < notebooksActive.Length; i++)
            if (save.NotebooksUp[i]) notebooksActive[i].SetUp();
            else notebooksActive[i].SetDown(true);
        for (int i = 0; i < itemsActive.Length; i++) itemsActive[i].SetActive(save.ItemsActive[i]);
        save.Items.CopyTo(item, 0);
        itemSelected = save.ItemSelected;
        exitsReached = save.ExitsReached;
        if (exitsReached > 0) EnableExitMode(true);
        if (save.SpoopMode) ActivateSpoopMode();
        if (save.FinaleMode) ActivateFinaleMode();
        baldiScrpt.baldiAnger = save.BaldiAnger;
        baldiScrpt.baldiTempAnger = save.BaldiTempAnger;
        baldiScrpt.baldiWait = save.BaldiWait;
        UpdateNotebookCount();
        UpdateExitCount();
        UpdateItems();
    }

    // The save screen over the round (F5, or the touch layout's SaveButton), unless this round is not to be saved.
    public void OpenSaves()
    {
        if (SaveSystemStopper.Enabled || SaveSystemStopper.isOn) return;
        UnlockMouse();
        SceneManager.LoadSceneAsync("SaveSystem", LoadSceneMode.Additive);
    }

    // The cheat menu (the back quote key) frees the mouse and hides the reticle while it is open.
    public void ToggleCheatConsole()
    {
        cheatConsoleActive = !cheatConsole.activeSelf;
        cheatConsole.SetActive(cheatConsoleActive);
        if (!cheatConsoleActive) return;
        reticle.SetActive(false);
        UnlockMouse();
        cheatingConsole.OnCheatEnable();
    }

    private void Update()
    {
        if (TestDuration > 0f) TestDuration -= Time.deltaTime;
        if (itemCooldown > 0f) itemCooldown -= Time.deltaTime;
        if (invisibleTime > 0f && (invisibleTime -= Time.deltaTime) <= 0f) player.isInvisible = false;
        warning.gameObject.SetActive(player.stamina < 0f);
        if (player.gameOver && !MultiplayerManager.isActive)
        {
            GameOver();
            return;
        }
        if (input.GetButtonDown("Cancel") && !learningActive && !cheatConsoleActive)
        {
            if (gamePaused) UnpauseGame();
            else PauseGame();
        }
        if (!gamePaused && !learningActive)
        {
            if (Input.GetKeyDown(KeyCode.F5)) OpenSaves();
            if (Input.GetKeyDown(KeyCode.BackQuote) && cheatConsole.activeSelf == cheatConsoleActive) ToggleCheatConsole();
            // The save screen, the cheat menu and the custom game hold the round; once the last closes it goes on.
            bool held = SaveSystemStopper.isOn || cheatConsoleActive;
            if (menuHeld && !held)
            {
                Time.timeScale = Speed;
                reticle.SetActive(true);
                LockMouse();
            }
            menuHeld = held;
        }
        if (!finaleMode && mode != "endless" && notebooks > 0 && notebooks >= maxNotebooks) AllNotebooks();
        if (gamePaused || learningActive || Time.timeScale == 0f || !scene.StartsWith("School")) return;
        if (Can_SwitchItemSlots)
        {
            int s = itemSelected;
            float wheel = input.GetAxis("Mouse ScrollWheel");
            if (wheel != 0f) s = (s + (wheel < 0f ? 1 : 5)) % 6;
            for (int k = 0; k < 6; k++)
                if (Input.GetKeyDown(KeyCode.Alpha1 + k)) s = k;
            if (s != itemSelected)
            {
                itemSelected = s;
                UpdateItems();
            }
        }
        if (!Can_UseItems || item[itemSelected] == 0) return;
        if (input.GetButtonDown("Use") && itemCooldown <= 0f)
            UseItem(item[itemSelected], itemSelected, Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out RaycastHit hit, 10f) ? hit.transform : null);
        else if (input.GetButtonDown("DropItem"))
        {
            int id = item[itemSelected];
            LoseItem(itemSelected);
            Drop(id, playerTransform.position);
            AchievementManager.Instance?.Earn(Achievements.DropItem);
        }
    }

    // Holds the world still for the delay, then shows the game over screen, or ends the hide and seek round.
    private void GameOver()
    {
        if (!gameOverStarted)
        {
            gameOverStarted = true;
            Time.timeScale = 0f;
            if (buzz) audioDevice.PlayOneShot(buzz);
            if (mode == "endless")
            {
                string high = "HighBooks_" + Settings.GetString("ModeSelected", "School");
                Settings.SetInt("CurrentBooks", notebooks);
                if (notebooks > Settings.GetInt(high, 0))
                {
                    Settings.SetInt(high, notebooks);
                    AchievementManager.Instance?.Earn(Achievements.EndlessHighScore);
                }
            }
        }
        if ((gameOverDelay -= Time.unscaledDeltaTime) > 0f) return;
        gameOverDelay = float.PositiveInfinity;
        Time.timeScale = Speed;
        if (mode == "hideAndSeekGame") HASManager.EndRound(true);
        else SceneManager.LoadScene("GameOver");
    }

    public void UpdateNotebookCount()
    {
        string words = HudVersion == "2" ? "" : " Notebooks";
        notebookCount.text = mode == "endless" ? notebooks + words : notebooks + "/" + maxNotebooks + words;
    }

    public void UpdateExitCount()
    {
        exitCount.text = exitsReached + "/4" + (HudVersion == "2" ? "" : " Exits");
    }

    public void ExitReached()
    {
        exitsReached++;
        UpdateExitCount();
        audioDevice.PlayOneShot(aud_Switch, 0.8f);
        if (exitsReached == 1) EnableExitMode(true);
        if (HudVersion == "2") ExitIcon.SetTrigger("play");
        if (exitNoises.Length > 0)
        {
            // Each exit swaps in a louder noise loop; StopNoise ends it.
            audioDevice.clip = exitNoises[Mathf.Min(exitsReached, exitNoises.Length) - 1];
            audioDevice.loop = true;
            audioDevice.Play();
        }
        if (DiscordInstancer.CurrentInstance) DiscordInstancer.CurrentInstance.UpdateActivity(new int[] { exitsReached, 4, 1 });
    }

    public void EnableExitMode() { EnableExitMode(true); }

    // Exit mode reddens the light (FogScript reddens the fog) and turns the counts white; false undoes it.
    public void EnableExitMode(bool b)
    {
        exitModeCheatActive = b;
        RenderSettings.ambientLight = b ? redColor : Color.white;
        if (b) SetTextWhite();
        else SetTextBlack();
    }

    // The player's own last notebook (ClientHandle handles the others' the same way): the exits open.
    private void AllNotebooks()
    {
        if (HudVersion == "2") NotebookIcon.SetTrigger("play");
        if (TV.isActiveAndEnabled)
        {
            TV.DescendTV();
            TV.PlayAudioBeforeAscend(aud_AllNotebooks, 0.8f, 0.25f);
        }
        else audioDevice.PlayOneShot(aud_AllNotebooks);
        ActivateFinaleMode();
    }

    public void ActivateFinaleMode()
    {
        finaleMode = true;
        exitsR.SetActive(true);
        if (HudVersion == "2") ExitIcon.gameObject.SetActive(true);
        UpdateExitCount();
    }

    public void ActivateSpoopMode()
    {
        spoopMode = true;
        baldiTutor.SetActive(false);
        baldi.SetActive(true);
        schoolMusic.Stop();
        learnMusic.Stop();
    }

    public void GetItem(int slot, int item)
    {
        this.item[slot] = item;
        UpdateItems();
    }

    // Takes the item into the first free slot; with none free it swaps out the selected item, left at pos.
    // A hammer taken up is no longer one lying about.
    public void CollectItem(int item, Vector3 pos)
    {
        int slot = Array.IndexOf(this.item, 0);
        if (slot < 0)
        {
            slot = itemSelected;
            Drop(this.item[slot], pos);
        }
        GetItem(slot, item);
        if (item == 24) HammerReflex = null;
    }

    public void LoseItem(int slot)
    {
        item[slot] = 0;
        if (CollabItems.Active) CollabItems.Instance.ClearCollabItem(slot);
        UpdateItems();
    }

    public string[] GetItemNames() { return ItemNames; }

    private void UpdateItems()
    {
        for (int i = 0; i < itemSlot.Length; i++)
        {
            itemSlot[i].texture = itemTextures[item[i]];
            if (i == itemSelected) itemSelect.position = itemSlot[i].transform.position;
        }
        itemText.text = ItemNames[item[itemSelected]];
        // Other players see the selected item in this player's hand.
        if (MultiplayerManager.isActive && sentItem != item[itemSelected])
            ClientSend.SendActionToOtherPlayer("select:" + (sentItem = item[itemSelected]));
    }

    // Leaves an item as a pickup (also one another player dropped); a dropped hammer is the one Doctor Reflex goes after.
    public void Drop(int id, Vector3 pos, bool send = true)
    {
        GameObject pickup = Instantiate(pickupPrefab, pos, Quaternion.identity);
        pickup.name = "Pickup_" + (id == 24 ? "HammerReflex" : PickupNames[id]);
        pickup.GetComponentInChildren<SpriteRenderer>().sprite = itemSprites[id];
        pickup.SetActive(true);
        if (id == 24) HammerReflex = pickup;
        if (MultiplayerManager.isActive && send) ClientSend.DropItem(id, pos.ToFloat());
    }

    private static string V(Vector3 v) => string.Join(",", v.ToFloat().Select(f => f.ToString(CultureInfo.InvariantCulture)));

    private static T Get<T>(Transform t) where T : Component => t ? t.GetComponentInParent<T>() : null;

    // Uses the item in slot s on what the reticle points at (within 10 units). Items that find nothing
    // to work on stay; the hammer is never used up, and boots go when they wear off (BootsOff).
    private void UseItem(int id, int s, Transform aimed)
    {
        bool mp = MultiplayerManager.isActive;
        Vector3 pos = playerTransform.position;
        switch (id)
        {
            case 1:
                player.stamina = player.maxStamina * 2f;
                audioDevice.PlayOneShot(Crunch);
                if (mp) ClientSend.PlaySoundClip("CRUNCH", PhotonNetwork.LocalPlayer.UserId);
                break;
            case 2:
                if (Get<SwingingDoorScript>(aimed) is SwingingDoorScript door) door.LockDoor(30f);
                else if (Get<SwingingDoorDarkScript>(aimed) is SwingingDoorDarkScript dark) dark.LockDoor(30f);
                else return;
                break;
            case 3:
                if (!(Get<DoorScript>(aimed) is DoorScript locked) || locked.lockTime <= 0f) return;
                locked.lockTime = 0f;
                locked.CloseDoor();
                break;
            case 4:
                audioDevice.PlayOneShot(aud_Soda);
                if (!mp) Instantiate(bsodaSpray, pos, cameraTransform.rotation);
                else
                {
                    // The spray comes back to everyone from the server; this flag keeps its sound from playing twice.
                    ClientHandle.SentThatBSODA = true;
                    ClientSend.BSODA(pos.ToFloat(), cameraTransform.eulerAngles.ToFloat());
                }
                break;
            case 5:
                // A coin door takes the quarter (and hands it back when it refuses); machines swap it for their item.
                if (Get<SwingingDoorDarkScript>(aimed) is SwingingDoorDarkScript sale)
                {
                    LoseItem(s);
                    sale.BuyDoor();
                }
                else if (aimed && aimed.name.Contains("BSODAMachine")) GetItem(s, 4);
                else if (aimed && aimed.name.Contains("ZestyMachine")) GetItem(s, 1);
                // Online the portal poster machine is out of order (PortalPosterMPChecker renames it).
                else if (aimed && aimed.name.Contains("PortalMachine") && !aimed.name.EndsWith("_OutOf")) GetItem(s, 21);
                return;
            case 6:
                if (!(Get<TapePlayerScript>(aimed) is TapePlayerScript tape)) return;
                tape.Play();
                break;
            case 7:
                StartCoroutine(Alarm(pos));
                break;
            case 8:
                if (!(Get<OpenLockerScript>(aimed) is OpenLockerScript locker)) return;
                locker.Silence();
                break;
            case 9:
                if (player.jumpRope) player.DeactivateJumpRope(true);
                else if (player.gumScreen.activeSelf) player.cutGum = true;
                else return;
                break;
            case 10:
                if (player.bigBootsTime > 0f) return;
                player.ActivateBoots();
                break;
            case 12:
                // Baldi stops to eat the legendary apple wherever he is, as when he catches a player holding an apple.
                if (!spoopMode || player.appleEat) return;
                player.appleEat = true;
                baldiScrpt.baldiPriority = baldiScrpt.currentPriority;
                AchievementManager.Instance?.Earn(Achievements.LegendaryApple);
                if (mp) ClientSend.SendActionToOtherPlayer("apple");
                break;
            case 13:
                if (!(FindObjectOfType<DangerousTeleporter>() is DangerousTeleporter teleporter)) return;
                teleporter.UseTeleporter();
                break;
            case 14:
                if (!(Get<SwingingDoorDarkScript>(aimed) is SwingingDoorDarkScript shop) || shop.coinDoor) return;
                shop.DoorOnSale();
                break;
            case 15:
                if (!(Get<FifthPrizeScript>(aimed) is FifthPrizeScript prize)) return;
                prize.Stabbed();
                break;
            case 16:
                bool full = player.health >= player.maxHealth;
                player.Heal(50f);
                if (full) return;
                break;
            case 17:
                audioDevice.PlayOneShot(aud_Whistle);
                if (mp) ClientSend.SendActionToOtherPlayer("WOHOO:" + V(pos));
                if (!mp || MultiplayerManager.instance.isMainPlayer) principalNPC.Hear(pos, 12f);
                break;
            case 19:
                player.isInvisible = true;
                invisibleTime = 30f;
                break;
            case 20:
                if (!HookManager) return;
                GrapplingHook hook = Instantiate(HookManager);
                hook.gameObject.SetActive(true);
                hook.StartGrappling();
                break;
            case 21:
                // The poster opens the wall aimed at: the player comes out as far beyond its middle as they stood before it.
                if (!aimed || !(aimed.GetComponent<Collider>() is Collider wall) || Get<NPC>(aimed)) return;
                Vector3 through = Vector3.Project(wall.bounds.center - pos, cameraTransform.forward);
                through.y = 0f;
                player.SetPosition(pos + through * 2f);
                break;
            case 22:
                player.NoFacultyAlert = 30f;
                break;
            case 23:
                if (mp)
                {
                    if (Clouds >= 5) return;
                    Clouds++;
                    ClientSend.SendActionToOtherPlayer("chalkcloud:" + V(pos));
                }
                CreateCloud(pos);
                break;
            case 24:
                NPC npc = Get<NPC>(aimed);
                BullyScript bullyScript = Get<BullyScript>(aimed);
                BaldiScript baldiScript = Get<BaldiScript>(aimed);
                if (npc) npc.FlattenDuration = 30f;
                else if (bullyScript) bullyScript.SetFlatDuration(30f);
                else if (baldiScript) baldiScript.FlattenDuration = 30f;
                else return;
                audioDevice.PlayOneShot(HammerSound_TempVariable);
                if (mp) ClientSend.SendActionToOtherPlayer("squish:" + (npc ? npc.name : bullyScript ? bullyScript.name : baldiScript.name));
                break;
            case 25:
                Instantiate(bananaPeel);
                break;
            default:
                return;
        }
        if (CollabItems.Active) CollabItems.Instance.CheckForUseItem(s, id);
        if (infiniteItems) itemCooldown = ItemCooldownDuration;
        else if (id != 10 && id != 24) LoseItem(s);
    }

    // A clock left where the player stood counts down, then rings, and Baldi goes to it; other players see and hear it.
    private IEnumerator Alarm(Vector3 pos)
    {
        for (int left = 15; left > 0; left--)
        {
            AlarmClock(pos, left);
            if (MultiplayerManager.isActive) ClientSend.Tick(left, pos);
            yield return new WaitForSeconds(1f);
        }
        AlarmClock(pos, 0);
        if (MultiplayerManager.isActive) ClientSend.SetAlarm(pos);
        if (baldiScrpt.isActiveAndEnabled) baldiScrpt.Hear(pos, baldiScrpt.currentPriority);
    }

    // The clock at pos (placed if missing) with that many seconds left; at none it rings and goes.
    public void AlarmClock(Vector3 pos, int seconds)
    {
        AudioSource clock = GameObject.Find("AlarmClock " + V(pos))?.GetComponent<AudioSource>();
        if (!clock)
        {
            clock = Instantiate(alarmClock, pos, Quaternion.identity);
            clock.name = "AlarmClock " + V(pos);
            clock.gameObject.SetActive(true);
        }
        if (seconds > 0) return;
        clock.Play();
        Destroy(clock.gameObject, clock.clip.length);
    }

    public void UseApple()
    {
        int slot = Array.IndexOf(item, 11);
        if (slot >= 0) LoseItem(slot);
        AchievementManager.Instance?.Earn(Achievements.Apple);
        if (MultiplayerManager.isActive) ClientSend.SendActionToOtherPlayer("apple");
    }

    public void UsePass()
    {
        int slot = Array.IndexOf(item, 18);
        if (slot >= 0) LoseItem(slot);
    }

    public void BootsOff()
    {
        int slot = Array.IndexOf(item, 10);
        if (slot >= 0 && !infiniteItems) LoseItem(slot);
    }

    public bool HasHammer()
    {
        CurrentHammerSlot = Array.IndexOf(item, 24);
        return CurrentHammerSlot >= 0;
    }

    public void TakeAwayHammer()
    {
        if (HasHammer()) LoseItem(CurrentHammerSlot);
    }

    // A hammer left lying about vanishes, as the doctor takes his own back.
    public void MagicallyTeleportTheHammerBack()
    {
        Destroy(GameObject.Find("Pickup_HammerReflex"));
        HammerReflex = null;
    }

    public void CreateCloud(Vector3 pos)
    {
        Instantiate(cloudPrefab, pos, Quaternion.identity).SetActive(true);
    }

    // Shows or hides every character of the cheat list; Baldi only comes back once he is awake.
    public void SetAllCharacters(bool state)
    {
        foreach (GameObject character in cheatingConsole.characters)
            if (character) character.SetActive(state && (character != baldi || spoopMode));
    }

    public void SetNoclip(bool state)
    {
        noclipEnabled = state;
        player.NoclipEnable(state);
    }

    public void StopNoise()
    {
        audioDevice.loop = false;
        audioDevice.Stop();
    }

    public void LockMouse()
    {
        if (gamePaused || learningActive) return;
        CursorControllerScript.LockCursor();
        mouseLocked = true;
    }

    public void UnlockMouse()
    {
        CursorControllerScript.UnlockCursor();
        mouseLocked = false;
    }

    // Online the world goes on; only the menu shows.
    public void PauseGame()
    {
        gamePaused = true;
        pauseText.SetActive(true);
        UnlockMouse();
        if (MultiplayerManager.isActive) return;
        Time.timeScale = 0f;
        AudioListener.pause = true;
    }

    public void UnpauseGame()
    {
        gamePaused = false;
        pauseText.SetActive(false);
        LockMouse();
        if (MultiplayerManager.isActive) return;
        Time.timeScale = Speed;
        AudioListener.pause = false;
    }

    public void restartga()
    {
        Time.timeScale = Speed;
        AudioListener.pause = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    // A quiz frees the mouse and, offline, stops the world until it is closed.
    public void ActivateLearningGame()
    {
        learningActive = true;
        UnlockMouse();
        schoolMusic.Pause();
        if (!MultiplayerManager.isActive) Time.timeScale = 0f;
    }

    public void DeactivateLearningGame(GameObject subject)
    {
        learningActive = false;
        Destroy(subject);
        learnMusic.Stop();
        if (!MultiplayerManager.isActive) Time.timeScale = Speed;
        LockMouse();
        if (spoopMode) return;
        schoolMusic.UnPause();
        if (!baldiTutor.activeInHierarchy) return;
        // Still calm after the first notebook, the tutor gives a quarter; after the second he only talks.
        if (notebooks == 1)
        {
            quarter.SetActive(true);
            tutorBaldi.PlayOneShot(aud_Prize);
            baldiTutor.GetComponentInChildren<TutorBaldi>()?.Prize();
        }
        else if (notebooks == 2)
        {
            tutorBaldi.PlayOneShot(aud_Prize2);
            baldiTutor.GetComponentInChildren<TutorBaldi>()?.Prize_Notebook2();
        }
    }

    // Stage n is the music of question n; past the last question (or once Baldi is angry) it stops.
    public void SetLearnMusicStage(int stage)
    {
        if (spoopMode || stage > learnStages.Length)
        {
            learnMusic.Stop();
            return;
        }
        learnMusic.clip = learnStages[stage - 1];
        learnMusic.loop = true;
        learnMusic.Play();
    }

    public AudioClip GetRandomBuzz(bool loud)
    {
        AudioClip[] clips = loud ? loudBuzzes : buzzes;
        return clips.Length > 0 ? clips[Random.Range(0, clips.Length)] : null;
    }

    // The buzz heard when caught; null keeps the game over silent.
    public void SetBuzzClip(AudioClip clip) { buzz = clip; }

    public void SetGameOverDelay(float delay) { gameOverDelay = delay; }

    public void Fliparoo() { player.Fliparoo(); }

    public void Ban() { baldiScrpt.SpoopyJumpscare(); }

    // The touch controls cover the stamina bar, so it moves up by its height while they show and back after.
    public void MoveSlider()
    {
        RectTransform bar = player.staminaBar.GetComponent<RectTransform>();
        sliderRaised = !sliderRaised;
        bar.anchoredPosition += new Vector2(0f, sliderRaised ? bar.sizeDelta.y : -bar.sizeDelta.y);
    }

    public void SetTextBlack() { notebookCount.color = exitCount.color = Color.black; }

    public void SetTextWhite() { notebookCount.color = exitCount.color = Color.white; }
}
