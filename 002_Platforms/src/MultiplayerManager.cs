/*
 * Sets up and runs the local side of a networked match in the School scene. Awake registers the
 * manager as the static instance and keeps it across scene loads. It also forces the saved time
 * speed to 1 until OnDestroy restores it. Activate runs once the School objects exist: it looks up
 * the game controller and player and reshapes the level from CurrentSettings, then calls
 * InitProgressEvents to apply the pending late-join snapshot. Each frame, Update destroys the
 * manager outside the School and MM_Connect scenes. In School, it fills the player-list panel
 * while the PList button is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using Multiplayer;

using TMPro;

using Platforms;
using UnityEngine.Audio;

using Photon.Pun;
using Photon.Realtime;

using SimpleJSON;

public class MultiplayerManager : MonoBehaviour
{

    /// <summary>
    /// True from Awake until OnDestroy, so other code can check for a running multiplayer session
    /// without holding a reference.
    /// </summary>
    public static bool isActive = false;
    public bool isBaldi;
    public bool isMainPlayer;
    /// <summary>
    /// Only when both this and isMainPlayer are set does Activate angry Baldi up, mark him as a
    /// partygoer and give him a 2160 turn speed.
    /// </summary>
    public bool isAIBaldi = false;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the most recently awoken manager wins.
    /// </summary>
    public static MultiplayerManager instance;

    public bool PauseMovement = false;

    public AudioClip[] sounds;
    /// <summary>
    /// Filled from sounds by Activate, so the static GetAudio only finds clips after Activate has
    /// run.
    /// </summary>
    static AudioClip[] soundStatic;

    public GameControllerScript gc;
    public PlayerScript player;
    public Client client;
    /// <summary>
    /// Null until Activate, which uses it as a run-once guard; Update reads the PList button
    /// through it.
    /// </summary>
    PlatPlayer platform;

    /// <summary>
    /// Fallback profile picture for names starting with "&lt;" and for players whose picture has
    /// not been fetched.
    /// </summary>
    public Texture Default;
    /// <summary>
    /// The "TimeSpeed" setting captured in Awake; OnDestroy writes it back to the setting and to
    /// Time.timeScale.
    /// </summary>
    private float LastSpeed = 1f;

    public GameObject MiniMessage;

    /// <summary>
    /// Late-join snapshot of a running match; InitProgressEvents applies it once and then sets it
    /// to null.
    /// </summary>
    public static Client.InProgressEvent inProgressEvent;

    public GameSettings CurrentSettings;
    /// <summary>
    /// Match options read by Activate and InitProgressEvents. For Notebooks, -1 picks a count from
    /// the player count, and 2 or more is a fixed count; any other value leaves the scene's
    /// notebooks as they are. A BaldiSpeed below 0.06 means the anger step is derived from the
    /// notebook count. PlayerSpeed is applied only above 10.
    /// </summary>
    [System.Serializable] public class GameSettings
    {
        public bool RandomEvents = true;
        public bool SecondFloor = true;

        public int Notebooks = -1;

        public int PickedBaldi = -2;

        /// <summary>
        /// InitProgressEvents turns a late join into spectating when this is 1 or less.
        /// </summary>
        public int JoinInProgress;
        public int YCTPUsage;
        /// <summary>
        /// One flag per entry of FogScript.OrderOfCharacters, matched by index; Activate reads one
        /// flag per character, so the array needs at least that many entries.
        /// </summary>
        public bool[] CharacterActivated = new bool[]
        {
            true,true,true,true,true,
            true,true,true,true,true
        };

        public float BaldiSpeed = -1f;
        public float PlayerSpeed = 10f;

        public bool AllowBSODAFriendlyFire;

        /// <summary>
        /// Above 0, every notebook stays active regardless of the count, the fixed-count cap of 7
        /// is lifted, and late joiners get the saved respawn timers.
        /// </summary>
        public int AllowNotebookRespawning;

        public bool AllowPerPlayerPickups;

        public bool AllowInfiniteItems;
        public float InfiniteItemCooldown;
    }

    /// <summary>
    /// When set, Activate selects console text 5 and switches character 5 off through the cheating
    /// console.
    /// </summary>
    public bool HasMoreThan2Players {get; set;} = false;

    /// <summary>
    /// Slots 0 and 1 get full rows in the player-list panel. A third slot is shown by name, and
    /// longer lists as a "+N Players" count. The length also sets the automatic notebook count. The
    /// two starting slots are null and must be filled before Update reads their usernames.
    /// </summary>
    public PlayerListItem[] PlayerList = new PlayerListItem[2];
    public class PlayerListItem
    {
        public string username;
        public Texture profilePicture;
        public string tag = "";

        public string device = "browser";
    }
    public void Activate() {
        // After the first call, platform is non-null, so later calls return at once.
        if (platform != null) return;
        platform = PlatTools.GetPlatformPlayer();
        gc = GameObject.FindObjectOfType<GameControllerScript>();
        player = GameObject.FindObjectOfType<PlayerScript>();
        soundStatic = sounds;

        // Starts the level already in chase state: Baldi enabled and not a partygoer, turn speed
        // 0, tutor hidden, school music stopped.
        gc.baldi.SetActive(true);
        gc.baldiScrpt.Partygoer = false;
        gc.baldiScrpt.getAgent().angularSpeed = 0f;
        gc.spoopMode = true;
        gc.baldiTutor.SetActive(false);
        gc.schoolMusic.Stop();
        // Swaps three pickup kinds for multiplayer ones by renaming each object and setting the
        // matching sprite. InitProgressEvents matches disabled items against these new names.
        if (GameObject.Find("Pickup_CoinDoor")) { GameObject obj = GameObject.Find("Pickup_CoinDoor"); obj.name = "Pickup_Hammer"; obj.GetComponentInChildren<SpriteRenderer>().sprite = gc.itemSprites[24]; }
        if (GameObject.Find("Pickup_Health")) { GameObject obj = GameObject.Find("Pickup_Health"); obj.name = "Pickup_Nametag"; obj.GetComponentInChildren<SpriteRenderer>().sprite = gc.itemSprites[22]; }
        if (GameObject.Find("Pickup_Pencil")) { GameObject obj = GameObject.Find("Pickup_Pencil"); obj.name = "Pickup_Chalk"; obj.GetComponentInChildren<SpriteRenderer>().sprite = gc.itemSprites[23]; }
        // Automatic count: 7 on one floor. With the second floor it is 8 for 4 to 6 slots and 9
        // for 7 or more. Example: 5 slots with SecondFloor gives 8, so indices 0 to 7 stay active
        // and later notebooks are disabled unless respawning is on.
        if (CurrentSettings.Notebooks == -1) { //So apparently random notebooks causes the game to spawn more than you can handle in splitscreen so sorry i need to do this :(

            var OrderOfNotebooks = FindObjectOfType<FogScript>().OrderOfNotebooks;
            int maxNotebooks = 7;
            if (CurrentSettings.SecondFloor) {
                if (PlayerList.Length >= 7) maxNotebooks = 9;
                else if (PlayerList.Length >= 4) maxNotebooks = 8;
            }

            gc.maxNotebooks = maxNotebooks;

            for (int i = 0; i < OrderOfNotebooks.Length; i++) {
                if ((maxNotebooks - 1) >= i || CurrentSettings.AllowNotebookRespawning > 0) {
                    OrderOfNotebooks[i].gameObject.SetActive(true);
                } else {
                    OrderOfNotebooks[i].gameObject.SetActive(false);
                }
            }
        }
        else if (CurrentSettings.Notebooks >= 2) {
            var OrderOfNotebooks = FindObjectOfType<FogScript>().OrderOfNotebooks;
            int maxNotebooks = CurrentSettings.Notebooks;
            if (maxNotebooks > 7 && !CurrentSettings.SecondFloor && CurrentSettings.AllowNotebookRespawning <= 0) maxNotebooks = 7;
            gc.maxNotebooks = maxNotebooks;

            for (int i = 0; i < OrderOfNotebooks.Length; i++) {
                if ((maxNotebooks - 1) >= i || CurrentSettings.AllowNotebookRespawning > 0) {
                    OrderOfNotebooks[i].gameObject.SetActive(true);
                } else {
                    OrderOfNotebooks[i].gameObject.SetActive(false);
                }
            }
        }
        // Disabled characters also get DisableOnLoad, keyed by their index in OrderOfCharacters.
        GameObject[] OrderOfCharacters = FindObjectOfType<FogScript>().OrderOfCharacters;
        for (int i = 0; i < OrderOfCharacters.Length; i++) {
            if (!CurrentSettings.CharacterActivated[i])
            {
                OrderOfCharacters[i].SetActive(false);
                OrderOfCharacters[i].AddComponent<DisableOnLoad>();
            }
        }
        player.gc.MrsPompNPC.timerText.gameObject.SetActive(false);
        // Runs after the notebooks are set because it sets collected notebooks down by their
        // OrderOfNotebooks index and derives anger from gc.maxNotebooks.
        InitProgressEvents();
        player.gc.UpdateNotebookCount();
        // Elevator use is on only when the second floor is off; the floor 2 elevator is marked
        // unavailable in every case.
        ElevatorScript.usingElevator = !CurrentSettings.SecondFloor;
        GameObject.Find("Floor 2 Elevator").GetComponent<ElevatorScript>().unavailable = true;
        gc.gameObject.AddComponent<DisableSaveSystem>();
        if (!CurrentSettings.RandomEvents) {
            FindObjectOfType<RandomEvent>().PauseRandomEvents();
        }
        // Hides child 16 and shows child 17 of the first mobile-controls panel; these indices
        // depend on the scene's MobileControls hierarchy.
        if (GameObject.Find("MobileControls")) {
            GameObject.Find("MobileControls").transform.GetChild(0).GetChild(0).GetChild(16).gameObject.SetActive(false);
            GameObject.Find("MobileControls").transform.GetChild(0).GetChild(0).GetChild(17).gameObject.SetActive(true);
        }
        if (isAIBaldi && isMainPlayer) {
            player.baldi.GetAngry(1f, true);
            gc.baldiScrpt.Partygoer = true;
            gc.baldiScrpt.getAgent().angularSpeed = 2160f;
        }
        foreach (HideableLocker Locker in FindObjectsOfType<HideableLocker>()) {
            Locker.LimitedTime = true;
            // Every hideable locker becomes time-limited to 240 seconds.
            Locker.HidingDuration = 240f;
        }

        // Playing as Baldi: the player collider becomes a trigger and Baldi child 4 is shown. The
        // Canvas Stuff child 2 HUD is swapped for child 3, and mobile panel 1 is swapped for panel
        // 0. The gc HUD fields are then rebound to child 3's elements, so later HUD updates write
        // to Baldi's HUD.
        if (isBaldi) {
            player.GetComponent<Collider>().isTrigger = true;
            player.baldi.transform.GetChild(4).gameObject.SetActive(true);
            player.baldi.GetAngry(1f, true);

            Camera CAM = Camera.main;

            Transform Canv = GameObject.Find("Canvas Stuff").transform;
            Canv.GetChild(2).gameObject.SetActive(false);
            Canv.GetChild(3).gameObject.SetActive(true);

            if (GameObject.Find("MobileControls")) {
                GameObject.Find("MobileControls").transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                GameObject.Find("MobileControls").transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }

            Transform Can = GameObject.Find("Canvas Stuff").transform;
            player.gc.ExitIcon = Can.GetChild(3).GetChild(1).GetComponent<Animator>();
            player.gc.NotebookIcon = Can.GetChild(3).GetChild(2).GetComponent<Animator>();
            player.gc.notebookCount = Can.GetChild(3).GetChild(3).GetComponent<TMP_Text>();
            player.gc.exitsR = Can.GetChild(3).GetChild(4).gameObject;
            player.gc.exitCount = Can.GetChild(3).GetChild(4).GetComponent<TMP_Text>();
            // HUD version "2" needs the notebook icon and resized, repositioned counters on
            // Baldi's HUD.
            if (player.gc.HudVersion == "2")
            {
                player.gc.NotebookIcon.gameObject.SetActive(true);
                RectTransform Noteb = player.gc.notebookCount.GetComponent<RectTransform>();
                Noteb.sizeDelta = new Vector2(177.08f,34.871f);
                Noteb.anchoredPosition = new Vector2(139.24f,-24.07001f);
                player.gc.notebookCount.fontSize = 22.5f;
                RectTransform Exitho = player.gc.exitsR.GetComponent<RectTransform>();
                Exitho.sizeDelta = new Vector2(200f,50f);
                Exitho.anchoredPosition = new Vector2(150.3f,-65.3f);
                player.gc.exitCount.fontSize = 22.5f;
            }

            // Refreshes the count now that it points at the rebound text.
            player.gc.UpdateNotebookCount();
        }
        if (HasMoreThan2Players) {
            gc.cheatingConsole.SelectTMPText(gc.enableTexts[5]);
            gc.cheatingConsole.SetCharacterState(5, false);
        }

        if (CurrentSettings.AllowBSODAFriendlyFire) player.AllowBSODAPush = true;

        // An explicit BaldiSpeed is clamped to 0.06 to 50. Otherwise the step is
        // 6/(maxNotebooks-1): 7 notebooks give 1 per notebook, and 9 give 0.75.
        if (CurrentSettings.BaldiSpeed >= 0.06f) gc.baldiScrpt.angerMultiplier = Mathf.Clamp(CurrentSettings.BaldiSpeed, 0.06f, 50f);
        else gc.baldiScrpt.angerMultiplier = (6f/(gc.maxNotebooks - 1));

        // Speeds are only ever raised: run speed is walk plus 6, so 14 gives walk 14 and run 20.
        if (CurrentSettings.PlayerSpeed > 10f)
        {
            player.walkSpeed = CurrentSettings.PlayerSpeed;
            player.runSpeed = (CurrentSettings.PlayerSpeed + 6f);
        }

        gc.infiniteItems = CurrentSettings.AllowInfiniteItems;
        // The cooldown is copied only when infinite items are on.
        if (gc.infiniteItems) gc.ItemCooldownDuration = CurrentSettings.InfiniteItemCooldown;
    }

    /// <summary>
    /// Applies the pending late-join snapshot and clears it; does nothing when none is pending.
    /// </summary>
    public void InitProgressEvents() {
        if (inProgressEvent != null) {
            if (gc.notebooks == 0) { //Failsafe, will never get triggered unless the game bugs out
                // Passes the snapshot's notebook count through ClientHandle.ReceiveAction as a
                // notebook action.
                ClientHandle.ReceiveAction("notebook:none:" + inProgressEvent.Notebooks.ToString() + ":false", "IGNORETHISWARNING", "INPROGRESSEVENT");
            }
            // The joiner becomes a spectator once any exit is reached or join-in-progress is 1 or
            // less. Its exit state is rebuilt by setting exitsReached one below the clamped count
            // and calling ExitReached. For example, Exits 2 gives exitsReached 1, then
            // EnableExitMode, then ExitReached.
            if (inProgressEvent.Exits > 0 || CurrentSettings.JoinInProgress <= 1) {
                CreateMiniMessage(inProgressEvent.Exits > 0 ? "Players are starting to escape, no new players can join in-progress." : "You are spectating this game", Color.red, 5f);
                gc.exitsReached = Mathf.Clamp(inProgressEvent.Exits, 0, 3);
                if (inProgressEvent.Exits > 0) {
                    gc.exitsReached -= 1;
                    if (inProgressEvent.Exits > 1) {
                        gc.EnableExitMode();
                    }
                    gc.ExitReached();
                }
                // Marks the local actor as captured and hides its HUD, controls and collider, so
                // it can only watch.
                client.CapturedPeople[Photon.Pun.PhotonNetwork.LocalPlayer.ActorNumber] = true;
                gc.hud.SetActive(false);
                if (GameObject.Find("MobileControls")) { GameObject.Find("MobileControls").SetActive(false); }
                if (player.GetComponent<Collider>()) { player.GetComponent<Collider>().enabled = false; }
                GameObject.FindObjectOfType<CameraScript>().GetComponent<Camera>().nearClipPlane = 0.1f;
                gc.SpectatingDisplay.SetActive(true);
            }
            // NotebooksCollected and NotebooksTimers are indexed in OrderOfNotebooks order and
            // need at least as many entries.
            NotebookScript[] Notebooks = GameObject.FindObjectOfType<FogScript>().OrderOfNotebooks;
            for (int i = 0; i < Notebooks.Length; i++) {
                if (inProgressEvent.NotebooksCollected[i] == true) {
                    Notebooks[i].SetDown(true);
                    if (CurrentSettings.AllowNotebookRespawning > 0) Notebooks[i].respawnTime = inProgressEvent.NotebooksTimers[i];
                }
            }
            // This uses the same per-notebook step as Activate, added to a base of 1. For example,
            // 3 collected with the automatic step at 7 notebooks gives 1 + 3×1 = 4.
            gc.baldiScrpt.baldiAnger = 1f + (inProgressEvent.Notebooks * (CurrentSettings.BaldiSpeed < 0.06f ? 6f/(gc.maxNotebooks - 1) : Mathf.Clamp(CurrentSettings.BaldiSpeed, 0.06f, 50f)));
            // With shared pickups, items other players already took are hidden. Each entry in the
            // DisabledItems JSON array is matched by object name and by rounded x and z position.
            // Any parse error is logged, and the remaining entries are skipped.
            if (!CurrentSettings.AllowPerPlayerPickups) {
                try {
                    JSONNode ItemList = JSON.Parse(inProgressEvent.DisabledItems);
                    if (ItemList.IsArray) {
                        PickupScript[] items = GameObject.FindObjectsByType<PickupScript>(FindObjectsSortMode.None);
                        foreach (KeyValuePair<string, JSONNode> Item in ItemList.AsArray) {
                            Client.InProgressItem CurrentItem = JsonUtility.FromJson<Client.InProgressItem>(((JSONNode)Item).ToString());
                            foreach (PickupScript item in items) {
                                if (item.name == CurrentItem.Name && Mathf.RoundToInt(item.transform.position.x) == CurrentItem.Position[0] && Mathf.RoundToInt(item.transform.position.z) == CurrentItem.Position[1]) {
                                    item.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }catch (System.Exception ex) {
                    Debug.LogError(ex);
                }
            }
            // Cleared so the snapshot is applied only once.
            inProgressEvent = null;
        }
    }

    /// <summary>
    /// Shows nothing unless the "MPPopups" setting is "true", which is its default. The background
    /// alpha is always forced to 0.47.
    /// </summary>
    public void CreateMiniMessage(string Message, Color BGColor, float timer = 5f) {
        if (Settings.GetString("MPPopups", "true") != "true") return;

        var item = Instantiate(MiniMessage, gc.MultiplayerEvents.transform);
        MiniEventMessage minimsg = item.GetComponent<MiniEventMessage>();
        BGColor.a = 0.47f;
        minimsg.GetComponentInChildren<UnityEngine.UI.Image>().color = BGColor;
        minimsg.Message = Message;
        minimsg.disappearMessageTimer = timer;
        minimsg.StartLogMessage();
        minimsg.StartTimer = true;
    }

    public GameObject gb;
    string Current;
    /// <summary>
    /// Current stays null until the first active-scene change, and Update treats null like any
    /// other scene name.
    /// </summary>
    void OnActiveSceneChanged(Scene OldScene, Scene Next)
    {
        Current = Next.name;
    }
    private void Update()
    {
        // DestroyImmediate runs OnDestroy, which restores the saved time speed and unhooks the
        // scene listener.
        if (Current != "School" && Current != "MM_Connect") {
            DestroyImmediate(gameObject);
        }
        if (Current == "School")
        {
            // On press, each row's picture and tag are refreshed. Names starting with "<" get
            // Default, the local user gets their own account data, and anyone else gets the most
            // recently fetched picture and tag.
            if (platform.GetButtonDown("PList"))
            {
                if (PlayerList[0].username.StartsWith("<"))
                {
                    PlayerList[0].profilePicture = Default;
                    PlayerList[0].tag = "";
                } else if (PlayerList[0].username == AccountManager.getUsername()) {
                    PlayerList[0].profilePicture = AccountManager.getProfilePicture();
                    PlayerList[0].tag = AccountManager.UserTag;
                } else {
                    PlayerList[0].profilePicture = AccountManager.LatestGotProfilePicture == null ? Default : AccountManager.LatestGotProfilePicture;
                    PlayerList[0].tag = AccountManager.LatestUserTag;
                }

                if (PlayerList[1].username.StartsWith("<"))
                {
                    PlayerList[1].profilePicture = Default;
                    PlayerList[1].tag = "";
                } else if (PlayerList[1].username == AccountManager.getUsername()) {
                    PlayerList[1].profilePicture = AccountManager.getProfilePicture();
                    PlayerList[1].tag = AccountManager.UserTag;
                } else {
                    PlayerList[1].profilePicture = AccountManager.LatestGotProfilePicture == null ? Default : AccountManager.LatestGotProfilePicture;
                    PlayerList[1].tag = AccountManager.LatestUserTag;
                }

                GameObject.Find("Canvas Stuff").transform.GetChild(0).GetChild(8).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.RawImage>().texture = PlayerList[0].profilePicture;
                GameObject.Find("Canvas Stuff").transform.GetChild(0).GetChild(8).GetChild(1).GetChild(1).GetComponent<TMP_Text>().text = HasNameTag(PlayerList[0]);
                GameObject.Find("Canvas Stuff").transform.GetChild(0).GetChild(8).GetChild(1).GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite = GetImage(PlayerList[0].device.ToLower());

                // Slot 1 is compared against the first remote Photon player. A new name starts a
                // picture fetch (or uses Default for "<" names); that picture shows on a later
                // press. An unchanged name turns red when that actor is captured.
                Player[] CurrentPlayers = PhotonNetwork.PlayerListOthers;
                Player CurrentPlayer = CurrentPlayers.Length == 0 ? null : CurrentPlayers[0];

                string cOLOr1 = "";
                string cOLOr2 = "<color=white>";
                if (CurrentPlayer != null)
                {
                    if (PlayerList[1].username != CurrentPlayer.NickName)
                    {// Differentiate in username
                        PlayerList[1].username = CurrentPlayer.NickName;
                        if (CurrentPlayer.NickName.StartsWith("<")) {
                            PlayerList[1].profilePicture = Default;
                            Debug.Log("Replaced profile picture/tag since the other person left: " + CurrentPlayer.NickName);
                        }
                        else {
                            AccountManager.GetProfilePicture(CurrentPlayer.NickName);
                            Debug.Log("Fetching new profile picture/tag since the other person left: " + CurrentPlayer.NickName);
                        }
                    } else
                    {
                        if (client.CapturedPeople.ContainsKey(CurrentPlayer.ActorNumber)) {
                            if (client.CapturedPeople[CurrentPlayer.ActorNumber]) { // display the player captured indicator
                                cOLOr1 = "<color=red>";
                            }
                        }
                    }

                    // With exactly three slots, the third tracks the second remote player. It
                    // becomes "1 Player" when it duplicates slot 1, is greyed when that player is
                    // missing, and turns red when captured.
                    if (PlayerList.Length == 3)
                    {
                        if (PlayerList[2].username == PlayerList[1].username)
                        {
                            PlayerList[2].username = "1 Player";
                        }
                        else if (PlayerList[2].username != "1 Player")
                        {
                            Player PlayerTWO = CurrentPlayers.Length > 1 ? CurrentPlayers[1] : null;
                            if (PlayerTWO == null)
                            {
                                 cOLOr2 = "<color=#383838>";
                            }
                            else
                            {
                                if (PlayerList[2].username != PlayerTWO.NickName)
                                {
                                    PlayerList[2].username = PlayerTWO.NickName;
                                } else if (client.CapturedPeople.ContainsKey(PlayerTWO.ActorNumber)) {
                                    if (client.CapturedPeople[PlayerTWO.ActorNumber]) { // display the player captured indicator
                                        cOLOr2 = "<color=red>";
                                    }
                                }    
                            }
                        }
                    }
                } else {
                    // No remote players: both remote entries are greyed.
                    cOLOr1 = "<color=#383838>";
                    cOLOr2 = "<color=#383838>";
                }

                
                GameObject.Find("Canvas Stuff").transform.GetChild(0).GetChild(8).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.RawImage>().texture = PlayerList[1].profilePicture;
                GameObject.Find("Canvas Stuff").transform.GetChild(0).GetChild(8).GetChild(2).GetChild(1).GetComponent<TMP_Text>().text = cOLOr1 + HasNameTag(PlayerList[1]);
                GameObject.Find("Canvas Stuff").transform.GetChild(0).GetChild(8).GetChild(2).GetChild(2).GetComponent<UnityEngine.UI.Image>().sprite = GetImage(PlayerList[1].device.ToLower());

                
                // With exactly 3 slots it shows "(+name)"; with more it shows a count, so 5 slots
                // gives "(+3 Players)".
                if (PlayerList.Length > 2)
                    GameObject.Find("Canvas Stuff").transform.GetChild(0).GetChild(8).GetChild(3).GetComponent<TMP_Text>().text = PlayerList.Length == 3 ? "(+" + cOLOr2 + PlayerList[2].username + "</color>" + ")" : "(+" + (PlayerList.Length - 2).ToString() + " Players)";
            }

            // The panel is cached on first use and is visible only while PList is held.
            if (gb == null) { gb = GameObject.Find("Canvas Stuff").transform.GetChild(0).GetChild(8).gameObject; }
            gb.SetActive(platform.GetButton("PList"));
        }

        // Forces normal time every frame while the manager exists.
        Time.timeScale = 1f;
    }

    public void SquishPlayerAnim(Transform t, bool JustModelPlayer) {
        StartCoroutine(ModelTransformSquish(t, JustModelPlayer));
    }

    /// <summary>
    /// Squashes a model for 30 seconds of unscaled time, then restores the position and scale saved
    /// at the start. A bare model is flattened directly; otherwise the AnimationOnWalk vertical
    /// offset is lowered as well.
    /// </summary>
    IEnumerator ModelTransformSquish(Transform t, bool JustModelPlayer) {
        Vector3 LocalPos = t.localPosition;
        Vector3 Scale = t.localScale;
        if (JustModelPlayer) {
            t.localPosition = new Vector3(t.localPosition.x, -0.769f, t.localPosition.z);
            t.localScale = new Vector3(t.localScale.x, 208, t.localScale.z);
        } else {
            t.GetComponent<AnimationOnWalk>().YAddition = -2.75f;
            t.localPosition = new Vector3(t.localPosition.x, 1.25f, t.localPosition.z);
            t.localScale = new Vector3(t.localScale.x, 1.25f, t.localScale.z);
        }
        float FlatDuration = 30f;
        while (FlatDuration > 0f) {
            FlatDuration -= Time.unscaledDeltaTime;
            yield return null;
        }
        // Stops if the transform was destroyed while waiting.
        if (t == null) yield break;
        t.localPosition = LocalPos;
        t.localScale = Scale;
        if (!JustModelPlayer) t.GetComponent<AnimationOnWalk>().YAddition = 0f;
    }
    
    public Sprite[] DeviceSprites;
    /// <summary>
    /// Expects a lowercased device name; unknown names, including the default "browser", give a
    /// null sprite.
    /// </summary>
    Sprite GetImage(string device)
    {
        switch (device)
        {
            case "windows": return DeviceSprites[0];
            case "macos": return DeviceSprites[1];
            case "linux": return DeviceSprites[2];
            case "android": return DeviceSprites[3];
            case "webgl": return DeviceSprites[4];
            default: return null;
        }
    }
    public string GetOtherUsername() //Just to avoid this weird issue in the future
    {
        if (PlayerList[0].username != AccountManager.getUsername()) return PlayerList[0].username;
        return PlayerList[1].username;
    }
    /// <summary>
    /// Adds a TMP rich-text badge for the tag, matched case-insensitively; an empty or unknown tag
    /// returns the plain username.
    /// </summary>
    string HasNameTag(PlayerListItem item)
    {
        string username = item.username;
        switch (item.tag.ToLower())
        {
            case "creator": return "<color=green>" + username + "</color> <color=#2fad42><size=8>CREATOR</size></color>";
            case "helper": return username + " <color=#2f98ad><size=8>HELPER</size></color>";
            case "dev": return username + " <color=blue><size=8>DEV</size></color>";
            case "yt": return username + " <color=red><size=8>YT</size></color>";
            case "supporter": return username + " <color=yellow><size=8>SUPPORTER</size></color>";
            case "verified": return username + " <color=blue><size=8>VERIFIED</size></color>";
            default: return username;
        }
    }

    void Awake() {
        isActive = true;
        instance = this;
        client = GetComponent<Client>();
        DontDestroyOnLoad(this.gameObject);
        // Normal time is forced for the match; the previous speed is kept for OnDestroy.
        LastSpeed = Settings.GetFloat("TimeSpeed", 1f);
        Settings.SetFloat("TimeSpeed", 1f);
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }
    private void OnDestroy() {
        instance = null;
        isActive = false;
        Settings.SetFloat("TimeSpeed", LastSpeed);
        Time.timeScale = LastSpeed;
        PhotonNetwork.PreloadCleanup();
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }
    /// <summary>
    /// Case-insensitive linear search over the clips copied by Activate; returns null when no name
    /// matches.
    /// </summary>
    public static AudioClip GetAudio(string name)
    {
        for (int i = 0; i < soundStatic.Length; i++)
        {
            if (soundStatic[i].name.ToLower() == name.ToLower())
            {
                return soundStatic[i];
            }
        }
        return null;
    }
}
