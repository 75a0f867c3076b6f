/*
 * Runs the multiplayer connect screen. On Start, GetJSON checks a web endpoint to see whether
 * multiplayer is open for this version and platform, sends the player to Logon or Starter when it
 * is not, waits for a guest nickname and any server-set delay, and then has the client connect to
 * the master server. Update eases LoadingSlider toward SliderUpdatedValue and, while the player
 * waits outside a room, shows online counts and runs an AFK timer. Public play, private room
 * creation and joining by code each run a coroutine that waits for the connection, may preload the
 * School scene, starts the client action and then tracks level loading on normalSlider and
 * Percentage. SliderUpdateValue stays true until the first bar finishes, and Cancel branches on
 * it. NicknameChangeActive gates SetNickname and keeps WaitForNickname waiting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Multiplayer;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Networking;
using SimpleJSON;
using System;
using System.Text.RegularExpressions;
using Photon.Pun;

public class Connection : MonoBehaviour
{
    /// <summary>
    /// Runs before Start, so these Photon static settings are in place before GetJSON begins
    /// connecting.
    /// </summary>
    private void Awake()
    {
        PhotonHandler.InitializeHandler = true;
        PhotonNetwork.KeepAliveInBackground = PhotonNetwork.KeepAliveInBackground;
    }
    /// <summary>
    /// Reverses GoToAvatar by hiding the nickname dialog and the avatar UI and clearing the camera
    /// animator's "t" bool. After 0.6 s, CA_2 brings the main buttons back.
    /// </summary>
    public void GoBack()
    {
        this.NicknameDialog.transform.localScale = new Vector3(0.017483f, 0.017483f, 0.017483f);
        this.NicknameDialog.GetComponent<CanvasGroup>().alpha = 0;
        this.AvatarUI.SetActive(false);
        this.CameraAnimation.SetBool("t", false);
        StartCoroutine(CA_2());
    }
    /// <summary>
    /// Closes any open nickname dialog first. The main buttons hide at once, while CA_1 shows the
    /// avatar UI only 0.6 s after the camera animation's "t" bool is set.
    /// </summary>
    public void GoToAvatar()
    {
        if (this.NicknameChangeActive)
        {
            this.NicknameChangeActive = false;
            NicknameSetButton.interactable = false;
            this.NicknameDialog.SetBool("Shown", false);
        }
        this.Buttons.SetActive(false);
        this.CameraAnimation.SetBool("t", true);
        StartCoroutine(CA_1());
    }
    IEnumerator CA_1()
    {
        yield return new WaitForSeconds(0.6f);
        this.AvatarUI.SetActive(true);
        yield break;
    }
    IEnumerator CA_2()
    {
        yield return new WaitForSeconds(0.6f);
        this.Buttons.SetActive(true);
        yield break;
    }
    private void Start()
    {
        // Reads the region index from PlayerPrefs, defaulting to 1, without firing the dropdown's
        // change event, so ChangeRegionVal and its reload prompt do not run on load.
        ServerRegion.SetValueWithoutNotify(PlayerPrefs.GetInt("Region", 1));

        // When PreloadLevels is set, the connect coroutines preload the School scene before
        // starting the client and then skip their later loading-progress loops.
        PreloadLevels = Settings.GetBool("MP-PreloadLevels", true);
        StartCoroutine(GetJSON());
        NicknameField.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<string>(OnNicknameCheck));
        // Resets the time scale to 1 because CA_1 and CA_2 wait with scaled WaitForSeconds and the
        // slider easing in Update uses Time.deltaTime.
        Time.timeScale = 1f;
    }
    /// <summary>
    /// Checks the name on every edit: it needs 3 to 20 characters, made of letter, digit or
    /// underscore words joined by single spaces. For example, "ab c" passes, while "ab  c" or "
    /// abc" fails.
    /// </summary>
    private void OnNicknameCheck(string nickname)
    {
        bool WillWork = true;
        if (nickname.Length is < 3 or > 20)
            WillWork = false;
        // Regex.Match returns an empty match when it fails, so Length <= 0 means no match. Because
        // of the ^ and $ anchors, any match covers the whole string.
        if (Regex.Match(nickname, "^[a-zA-Z0-9_]+( [a-zA-Z0-9_]+)*$").Length <= 0)
            WillWork = false;
        NicknameSetButton.interactable = WillWork;
    }
    /// <summary>
    /// Acts only while the dialog is open. It filters the text and trims trailing spaces before
    /// checking again, since filtering can change the name. The filtered text is written back to
    /// the field even if the check then fails.
    /// </summary>
    public void SetNickname()
    {
        if (!NicknameChangeActive)
            return;
        string nickname = NicknameField.text;
        if (TheTextFilter == null) TheTextFilter = new WordsFilter();
        nickname = TheTextFilter.Filter(nickname).TrimEnd();
        NicknameField.text = nickname;
        if (Regex.Match(nickname, "^[a-zA-Z0-9_]+( [a-zA-Z0-9_]+)*$").Length <= 0)
            return;
        if (nickname.Length is < 3 or > 20)
            return;

        // Saves the name under MP_DefUser. GetUsername reads this key, and GetJSON,
        // ConnectDeepLinkINSCENE and CopyMasterStatusUntilConnected check for it to tell whether a
        // guest already has a name.
        Settings.SetString("MP_DefUser", nickname);

        // Disable nickname change
        NicknameChangeActive = false;
        NicknameSetButton.interactable = false;
        NicknameDialog.SetBool("Shown", false);
        // Clearing NicknameChangeActive above also ends WaitForNickname. The Photon nickname is
        // updated only while connected and outside a room, so this call does not rename a player
        // who is already in a game.
        if (PhotonNetwork.IsConnected && !PhotonNetwork.InRoom)
        {
            PhotonNetwork.NickName = GetUsername();
        }
    }
    public void GoToAccountScreen()
    {
        // Sets LOAD_TO_SCENE to "MM_Connect" before Logon loads, the same way GetJSON and
        // ChangeRegionVal do.
        AccountScript.LOAD_TO_SCENE = "MM_Connect";
        SceneManager.LoadScene("Logon");
    }
    public void ShowNicknameDialog()
    {
        // Opening the dialog sets NicknameChangeActive, which SetNickname requires and
        // WaitForNickname polls. The set button stays disabled until OnNicknameCheck accepts the
        // text.
        NicknameChangeActive = true;

        NicknameSetButton.interactable = false;
        NicknameField.text = Settings.GetString("MP_DefUser", "");
        NicknameDialog.SetBool("Shown", true);
    }
    private void Update()
    {
        // Moves the bar toward SliderUpdatedValue at 1.25 per second, so going from 0.1 to 1 takes
        // about 0.72 s. When the gap is within one step it snaps to the target, so the bar lands
        // exactly on 1, which ConnectionAnimationDone waits for.
        if (SliderUpdateValue)
        {
            float step = Time.deltaTime * 1.25f;
            if (Mathf.Abs(SliderUpdatedValue - LoadingSlider.value) <= step)
            {
                LoadingSlider.value = SliderUpdatedValue;
            }
            else if (LoadingSlider.value > SliderUpdatedValue)
            {
                LoadingSlider.value -= step;
            }
            else if (LoadingSlider.value < SliderUpdatedValue)
            {
                LoadingSlider.value += step;
            }
        }
        // The lobby statistics and the AFK check run only while connected to the master and not in
        // a room.
        if (PhotonNetwork.IsConnectedAndReady && !PhotonNetwork.InRoom)
        {
            int activePlayers = PhotonNetwork.CountOfPlayers;
            GameStatistics.text = string.Format("== ==\n<color=#5DABFF>{0} {1} Online</color>\n<color=yellow>Running {2} Games</color>", activePlayers, activePlayers == 1 ? "Player" : "Players", PhotonNetwork.CountOfRooms);

            NicknameText.text = $"{GetTColor()}{PhotonNetwork.NickName}";

            AFKTimer += Time.unscaledDeltaTime;
            // After 160 s of unscaled time, a prompt with a Yes button appears, and pressing Yes
            // resets the timer. At 180 s the Starter scene loads, which gives the player 20 s to
            // answer.
            if ((AFKTimer >= 160) && (!AFKWarning))
            {
                AFKWarning = true;
                msg = InputManager.DisplayEvent("Are you still there?", 20f, (message) =>
                {
                    message.Disappear();
                    AFKWarning = false;
                    AFKTimer = 0;
                    msg = null;
                }, "Yes");
            }
            if (AFKTimer >= 180)
            {
                SceneManager.LoadScene("Starter");
            }
        }
        else
        {
            // Outside the lobby state, whether connecting, in a room or disconnected, any pending
            // AFK prompt is dismissed and the count starts over.
            if (msg != null)
            {
                msg.Disappear();
                msg = null;
                AFKTimer = 0;
                AFKWarning = false;
            }
        }
    }
    private void OnDisable()
    {
        // Dismisses the prompt so it does not outlive this screen.
        if (msg != null)
        {
            msg.Disappear();
            msg = null;
        }
    }
    private string GetTColor()
    {
        // Returns an opening color tag for a logged-in user's tag, matched without regard to case.
        // For example, "Helper" gives "<color=#2f98ad>". Guests, users with no tag and unlisted
        // tags get an empty string, so the name shows uncolored.
        if (string.IsNullOrEmpty(AccountManager.getSessionId())) return string.Empty;
        string theColor = "";
        string usTag = AccountManager.hasInstance() ? AccountManager.UserTag : "";
        // if null, return
        if (string.IsNullOrEmpty(usTag)) return string.Empty;
        switch (usTag.ToLower())
        {
            case "creator":
                theColor = "#2fad42";
                break;
            case "helper":
                theColor = "#2f98ad";
                break;
            case "yt":
                theColor = "#FF4040";
                break;
            case "supporter":
                theColor = "yellow";
                break;
            case "dev":
            case "verified":
                theColor = "blue";
                break;
        }
        if (!string.IsNullOrEmpty(theColor))
            return "<color=" + theColor + ">";
        return string.Empty;
    }
    #region Connection State
    /// <summary>
    /// Marks the lobby connection as done: it sends the bar to full, lets ConnectionAnimationDone
    /// hide the loading panel once the bar arrives, and starts any pending deep-link join right
    /// away.
    /// </summary>
    public void HasConnected()
    {
        if (GameObject.Find("LOADING_TEXT") != null)
        {
            GameObject.Find("LOADING_TEXT").GetComponent<TMP_Text>().text = "Connection successful";
        }
        LoadingStatus.text = "Connected to lobby!";
        SliderUpdatedValue = 1;

        StartCoroutine(ConnectionAnimationDone());


        if (InputManager.MPJoin)
            ConnectDeepLinkINSCENE(InputManager.MPID);
    }
    IEnumerator ConnectionAnimationDone()
    {
        // Waits for Update's easing to reach exactly 1, then hides the panel. Clearing
        // SliderUpdateValue switches Cancel to its in-connection branch.
        while (LoadingSlider.value < 1) //Wait till the bar has filled up
            yield return null;

        // THEN HIDE THE OLD 
        if (GameObject.Find("LoadingMultiplayer") != null)
            GameObject.Find("LoadingMultiplayer").SetActive(false);
        SliderUpdateValue = false; //Disable this from running.
    }
    #endregion


    public void ViewList(bool Cooperative)
    {
        StartCoroutine(CheckForServers(Cooperative));
    }
    /// <summary>
    /// Relabels option 0 of the dropdown with the region's display name, and ignores unknown codes.
    /// For example, "eu" gives "Best (Europe)".
    /// </summary>
    public void SetBestRegion(string region)
    {
        if (!RegionTexts.ContainsKey(region)) return;

        ServerRegion.options[0].text = "Best (" + RegionTexts[region] +")";
        ServerRegion.RefreshShownValue();
    }

    IEnumerator PreloadSchoolScene()
    {
        PhotonNetwork.PreloadLevel("School");
        Status.text = "Pre-loading level assets";
        Percentage.text = "0%";
        ContinuousSlider.SetActive(false);
        normalSlider.value = 0;

        float progress = 0;
        while (progress < 1f)
        {
            // Divides the progress by 0.9 and clamps it, so 0.9 already shows as 100% and ends the
            // loop. For example, 0.45 shows as 50%.
            progress = Mathf.Clamp01(PhotonNetwork.LevelPreLoadingProgress / 0.9f);
            normalSlider.value = progress;
            float percent = progress * 100;
            Percentage.text = Mathf.CeilToInt(percent).ToString() +"%";
            yield return null;
        }
    }



    /// <summary>
    /// Handles public matchmaking. It waits for the master connection, may preload, asks the client
    /// for public play and waits for Started. Without preloading, it waits for loading progress to
    /// move away from 1 and then shows it. With preloading, both loops are skipped and the bar
    /// jumps to 100%.
    /// </summary>
    IEnumerator CheckForServers(bool Cooperative)
    {
        //Give 1s for the Country Identifier thing.
        Status.text = "Preparing for connection";
        Percentage.text = "...";
        ContinuousSlider.SetActive(true);
        if (!Settings.GetBool("SkipUpdatesAndGaps", false))
            yield return new WaitForSecondsRealtime(1f);

        Status.text = "Waiting to connect";
        while (!PhotonNetwork.IsConnectedAndReady)
            yield return null;

        if (PreloadLevels)
        {
            yield return StartCoroutine(PreloadSchoolScene());
        }

        // Now create a lobby and display the loading thing.
        Status.text = "Searching for players";
        Percentage.text = "...";
        ContinuousSlider.SetActive(true);
        Multiplayer.Client clientClass = MultiplayerManager.instance.client;
        clientClass.StartPublicPlay(Cooperative);
        while (!clientClass.Started)
            yield return null;

        Status.text = "Loading level assets";
        while (PhotonNetwork.LevelLoadingProgress == 1 && !PreloadLevels)
            yield return null;

        Percentage.text = "0%";
        ContinuousSlider.SetActive(false);
        normalSlider.value = 0;

        float progress = 0;
        while (progress < 1f && !PreloadLevels)
        {
            progress = Mathf.Clamp01(PhotonNetwork.LevelLoadingProgress / 0.9f);
            normalSlider.value = progress;
            float percent = progress * 100;
            Percentage.text = Mathf.CeilToInt(percent).ToString() +"%";
            yield return null;
        }
        normalSlider.value = 1;
        Percentage.text = "100%";
        Status.fontStyle = FontStyles.Normal;
        Status.text = GetLoadingText();
    }

    /// <summary>
    /// Gives other code static access, but it looks up the first Connection in the scene on every
    /// call and throws if none is loaded.
    /// </summary>
    public static void SetStatus(string text)
    {
        FindObjectOfType<Connection>().Status.text = text;
    }

    /// <summary>
    /// Holds the server's availability mode, which is also passed to ConnectToMaster. In this file,
    /// 1 means a guest is sent to Logon, and 2 means guests see LoginRequired instead of the public
    /// play buttons.
    /// </summary>
    public int M_Availablity;
    /// <summary>
    /// Describes the availability JSON read by JsonUtility. Fields missing from the reply keep
    /// these defaults.
    /// </summary>
    private class MPAV1
    {
        public bool available = false;
        public string message;
        public bool Delay = false;
        public bool CooperativeAvailable = false;
        public int MultiplayerAvailability = 1;
        public string Override = "";
    }
    /// <summary>
    /// Runs the startup steps in order. It needs an AccountManager, or it goes to Logon. For
    /// deep-link joins it mirrors the status onto the loading screen. It then checks availability
    /// and, on success, sets up the buttons, waits for a guest nickname and any delay, applies an
    /// optional app id and connects.
    /// </summary>
    IEnumerator GetJSON()
    {
        if (!AccountManager.hasInstance())
        {
            AccountScript.LOAD_TO_SCENE = "MM_Connect";
            SceneManager.LoadScene("Logon");
            InputManager.DisplayEvent("AccountManager instance wasn't created. Please wait while we fix the problem.", Color.red, 5f, null, "OK");
            yield break;
        }
        if (InputManager.MPJoin) {
            StartCoroutine(CopyMasterStatusUntilConnected());
        }

        SliderUpdatedValue = 0.04f;
        if (!Settings.GetBool("SkipUpdatesAndGaps", false))
            yield return new WaitForSecondsRealtime(1f);

        SliderUpdatedValue = 0.1f;
        LoadingStatus.text = $"Checking from PELRETOR Community server ({Platforms.CurrentDevice.currentPlatform} / V{VersionInput.currentVersion})";
        UnityWebRequest www = UnityWebRequest.Get($"{InputManager.siteRequestUrl}multiplayerCompatible?v={VersionInput.currentVersion}&d={Platforms.CurrentDevice.currentPlatform.ToString().ToLower()}");
        yield return www.SendWebRequest();
        // Only ConnectionError returns to Starter here. Any other reply goes on to the parse,
        // where text that does not parse turns into an unavailable result carrying the error
        // message.
        if (www.result == UnityWebRequest.Result.ConnectionError)
        {
            SceneManager.LoadScene("Starter");
            InputManager.MPID = string.Empty;
            InputManager.MPJoin = false;
            InputManager.MPLobby = -1;
            yield break;
        }
        MPAV1 MPAV;
        try
        {
            MPAV = JsonUtility.FromJson<MPAV1>(www.downloadHandler.text);
            if (MPAV == null)
                throw new Exception($"Non-type JSON response received: {www.downloadHandler.text.Substring(0, Math.Min(30, www.downloadHandler.text.Length))}");
        }
        catch (Exception e)
        {
            MPAV = new MPAV1() { available = false, message = e.Message };
        }
        if (!MPAV.available)
        {
            SceneManager.LoadScene("Starter");
            // The server's message is shown as the error text, and the deep-link join state is
            // cleared.
            InputManager.DisplayException(new UnauthorizedAccessException(MPAV.message), 15f);
            Debug.LogError(MPAV.message);
            InputManager.MPID = string.Empty;
            InputManager.MPJoin = false;
            InputManager.MPLobby = -1;
            yield break;
        }
        else
        {
            M_Availablity = MPAV.MultiplayerAvailability;

            if (string.IsNullOrEmpty(AccountManager.getSessionId()) && M_Availablity == 1)
            {
                AccountScript.LOAD_TO_SCENE = "MM_Connect";
                SceneManager.LoadScene("Logon");
                InputManager.DisplayEvent("You must have a PELRETOR Community Account to play multiplayer.", Color.red, 5f, null, "OK");
                yield break;
            }

            if (MPAV.CooperativeAvailable)
            {
                if (GameObject.Find("CompetitiveText"))
                    GameObject.Find("CompetitiveText").GetComponent<TMP_Text>().text = "COMPETITIVE (vs. Player)";
            }

            // With a session, the public buttons depend only on CooperativeAvailable for the
            // second one. Without a session, mode 2 hides both and shows LoginRequired instead.
            PublicPlay1.SetActive(!string.IsNullOrEmpty(AccountManager.getSessionId()) || !(M_Availablity == 2));
            PublicPlay2.SetActive((!string.IsNullOrEmpty(AccountManager.getSessionId()) || M_Availablity != 2) && MPAV.CooperativeAvailable);
            LoginRequired.SetActive(string.IsNullOrEmpty(AccountManager.getSessionId()) && M_Availablity == 2);
            if (GameObject.Find("LOADING_TEXT") != null)
            {
                GameObject.Find("LOADING_TEXT").GetComponent<TMP_Text>().text = "Checking for available connection";
            }
            
            // A guest with no saved name must pick one before connecting, and this coroutine
            // pauses here until SetNickname succeeds.
            if (!Settings.HasKey("MP_DefUser") && string.IsNullOrEmpty(AccountManager.getSessionId()))
            {
                this.SliderUpdatedValue = 0.07f;
                LoadingStatus.text = "Waiting for player to input nickname";
                yield return WaitForNickname();
            }

            if (!string.IsNullOrEmpty(AccountManager.getSessionId()))
            {
                // For logged-in users, the button is anchored to the bottom-right corner.
                buttonRect.anchorMin = new Vector2(1f, 0.0f);
                buttonRect.anchorMax = new Vector2(1f, 0.0f);
                buttonRect.anchoredPosition = new Vector2(-221.8f, 20.55f);
            }

            if (MPAV.Delay)
                yield return DelayConnection(); // Delay the connection

            // A non-empty Override replaces the Photon realtime app id, which has to happen before
            // ConnectToMaster.
            if (!string.IsNullOrEmpty(MPAV.Override))
                PhotonNetwork.PhotonServerSettings.AppSettings.AppIdRealtime = MPAV.Override;

            // Begin connection
            this.SliderUpdatedValue = 0.1f;
            LoadingStatus.text = "";
            MultiplayerManager.instance.client.ConnectToMaster(M_Availablity);
        }
        yield break;
    }

    bool HasAlreadyUpdated = false;
    /// <summary>
    /// Ignores all-zero counts until one nonzero update has arrived; after that, zeros are shown
    /// too. When the cooperative button is visible, both counts appear. Otherwise a single label is
    /// used, so (1, 0) gives "PLAY NOW WITH 1 PLAYER".
    /// </summary>
    public void UpdateTexts(int Default, int Cooperative)
    {
        if (Default <= 0 && Cooperative <= 0 && !HasAlreadyUpdated)
            return;
        HasAlreadyUpdated = true;
        if (PublicPlay2.activeSelf)
        {
            PublicPlay1.GetComponentInChildren<TMP_Text>().text = $"COMPETITIVE (vs. Player) [{Default}]";
            PublicPlay2.GetComponentInChildren<TMP_Text>().text = $"COOPERATIVE (vs. AI) [{Cooperative}]";
        }
        else
        {
            string playerWord = Default == 1 ? "PLAYER" : "PLAYERS";
            PublicPlay1.GetComponentInChildren<TMP_Text>().text = $"PLAY NOW WITH {Default} {playerWord}";
        }
    }
    double Duration = double.PositiveInfinity;
    bool IsWaitingForDelay = false;
    /// <summary>
    /// Handles a server-side delay. It sends the user's tag, which is "Normal" for guests and
    /// "Member" for logged-in users without one, then counts the returned Duration down in unscaled
    /// seconds. Any request or parse error loads Starter, clears the join state and rethrows
    /// instead of connecting.
    /// </summary>
    IEnumerator DelayConnection()
    {
        this.IsWaitingForDelay = true;
        if (GameObject.Find("LOADING_TEXT") != null)
        {
            GameObject.Find("LOADING_TEXT").GetComponent<TMP_Text>().text = "Please wait";
        }

        string Tag = string.IsNullOrEmpty(AccountManager.getSessionId()) ? "Normal" : AccountManager.UserTag;
        if (!string.IsNullOrEmpty(AccountManager.getSessionId()) &&
            string.IsNullOrEmpty(Tag))
            Tag = "Member";
        LoadingStatus.text = "We will connect you soon, stay in this screen";

        //Get JSON info from other thing
        UnityWebRequest delayRequest = UnityWebRequest.Get(InputManager.siteRequestUrl + "MPDelayDuration?t=" + Tag);
        yield return delayRequest.SendWebRequest();
        try {
            if (!string.IsNullOrEmpty(delayRequest.error))
                throw new System.Exception(delayRequest.error);
            this.Duration = (float)JSON.Parse(delayRequest.downloadHandler.text)["Duration"].AsDouble;
        } catch (System.Exception) {
            SceneManager.LoadScene("Starter");
            InputManager.DisplayEvent("MP Servers are currently unavailable as of now. Try again later!", Color.red, 5f, null, "OK");
            InputManager.MPID = string.Empty;
            InputManager.MPJoin = false;
            InputManager.MPLobby = -1;
            throw;
        }
        // The bar fills as time passes. For example, with 60 s and 15 s left, it shows 1 - 0.25 =
        // 0.75 and the text reads "0:15".
        float MaxValue = (float)this.Duration;
        while (this.Duration > 0)
        {
            this.Duration -= Time.unscaledDeltaTime;
            int Minutes = Mathf.FloorToInt((float)this.Duration / 60);
            int Seconds = Mathf.FloorToInt((float)this.Duration - (Minutes * 60));
            string FormattedString = string.Format("{0:0}:{1:00}", Minutes, Seconds);
            SliderUpdatedValue = 1 - Mathf.InverseLerp(0f, MaxValue, (float)this.Duration);
            if (GameObject.Find("LOADING_TEXT") != null)
            {
                GameObject.Find("LOADING_TEXT").GetComponent<TMP_Text>().text = "Connecting in " + FormattedString;
            }
            LoadingStatus.text = string.Format("Priority({0}) - To limit traffic, we'll connect you in {1}s", Tag, Mathf.FloorToInt((float)this.Duration));
            yield return null;
        }

        if (GameObject.Find("LOADING_TEXT") != null)
        {
            GameObject.Find("LOADING_TEXT").GetComponent<TMP_Text>().text = "Checking for available connection";
        }
        LoadingStatus.text = "Ready for connection";
        // CopyMasterStatusUntilConnected reads this flag to choose which text to mirror.
        this.IsWaitingForDelay = false;
        yield break;
    }
    IEnumerator WaitForNickname()
    {
        ShowNicknameDialog();
        while (NicknameChangeActive)
            yield return null;
    }
    /// <summary>
    /// A logged-in user gets the account name, and the Rename button is hidden. A guest gets the
    /// saved MP_DefUser name, with a yellow ~ in front unless WithHyphen is false.
    /// </summary>
    public string GetUsername(bool WithHyphen = true)
    {
        if (!string.IsNullOrEmpty(AccountManager.getSessionId()))
        {
            if (GameObject.Find("Rename Button"))
                GameObject.Find("Rename Button").SetActive(false);
            return AccountManager.getUsername();
        }
        return (WithHyphen ? "<color=yellow>~</color>" : "") + Settings.GetString("MP_DefUser", "");
    }
    /// <summary>
    /// Joins by code: it closes any open nickname dialog, shows the loading screen and resets
    /// reconnectAttempts before starting ServerConnection.
    /// </summary>
    public void Connect()
    {
        if (NicknameChangeActive)
        {
            NicknameChangeActive = false;
            NicknameSetButton.interactable = false;
            this.NicknameDialog.SetBool("Shown", false);
        }

        this.LoadingScreen.SetActive(true);
        reconnectAttempts = 0;
        StartCoroutine(ServerConnection());
    }
    /// <summary>
    /// Does nothing for a guest with no name or before the master connection is ready. HasConnected
    /// calls it again once connected. It leaves the avatar view, closes the dialog and puts the
    /// code into the field that ServerConnection reads.
    /// </summary>
    public void ConnectDeepLinkINSCENE(string Code)
    {
        if (!Settings.HasKey("MP_DefUser") && string.IsNullOrEmpty(AccountManager.getSessionId()))
            return;
        if (!PhotonNetwork.IsConnectedAndReady)
            return;
        if (AvatarUI.activeSelf)
            GoBack();
        if (NicknameChangeActive)
        {
            NicknameChangeActive = false;
            NicknameSetButton.interactable = false;
            this.NicknameDialog.SetBool("Shown", false);
        }
        code.text = Code;
        this.LoadingScreen.SetActive(true);
        reconnectAttempts = 0;
        StartCoroutine(ServerConnection());
    }
    /// <summary>
    /// Creates a private room, with the same dialog and screen handling as Connect.
    /// </summary>
    public void Create()
    {
        if (NicknameChangeActive)
        {
            NicknameChangeActive = false;
            NicknameSetButton.interactable = false;
            this.NicknameDialog.SetBool("Shown", false);
        }
        this.LoadingScreen.SetActive(true);
        reconnectAttempts = 0;
        StartCoroutine(PrivateConnection());
    }
    public bool SliderUpdateValue = true;
    /// <summary>
    /// While SliderUpdateValue is still true, cancelling only hides the screen and clears the
    /// deep-link state. After that, it stops every coroutine and cancels the client connection,
    /// unless the client has already Started, in which case it does nothing.
    /// </summary>
    public void Cancel()
    {
        if (SliderUpdateValue)
        {
            this.LoadingScreen.SetActive(false);
            InputManager.MPJoin = false;
            InputManager.MPID = string.Empty;
            if (InputManager.MPLobby != -1)
            {
                code.text = string.Empty;
                InputManager.MPLobby = -1;
            }
        }
        else
        {
            if (MultiplayerManager.instance.client.Started)
                return;
            StopAllCoroutines();
            this.LoadingScreen.SetActive(false);
            MultiplayerManager.instance.client.CancelConnection();
        }

        return;
    }
    public void DisableScreen()
    {
        // Stops every coroutine on this component, including GetJSON if it is still running.
        StopAllCoroutines();
        LoadingScreen.SetActive(false);
    }
    public void ActivateScene()
    {
        operation.allowSceneActivation = true;
    }
    /// <summary>
    /// Stores the region index at once. If already connected, the change applies only after the
    /// offered reload, which goes to Starter for guests and through Logon for account holders.
    /// </summary>
    public void ChangeRegionVal(int value)
    {
        PlayerPrefs.SetInt("Region", value);
        if (PhotonNetwork.IsConnected)
        {
            InputManager.DisplayEvent("Connecting to another region requires you to reload.", 10f, (eventmsg) => {
                eventmsg.Disappear();
                AccountScript.LOAD_TO_SCENE = "MM_Connect";
                SceneManager.LoadScene(string.IsNullOrEmpty(AccountManager.getSessionId()) ? "Starter" : "Logon"); // Reload
            }, "Reload");
        }
    }
    public void ClearSessions()
    {
        InputManager.MPID = string.Empty;
        InputManager.MPJoin = false;
        InputManager.MPLobby = -1;
    }

    #region Connections
    // Changing Scene for specific connection function

    private IEnumerator PrivateConnection()
    {
        //Give 1s for the Country Identifier thing.
        Status.text = "Preparing to connect";
        Percentage.text = "...";
        ContinuousSlider.SetActive(true);
        if (!Settings.GetBool("SkipUpdatesAndGaps", false))
            yield return new WaitForSecondsRealtime(1f);

        Status.text = "Waiting to connect";
        while (!PhotonNetwork.IsConnectedAndReady)
            yield return null;

        if (PreloadLevels)
        {
            yield return StartCoroutine(PreloadSchoolScene());
        }

        // Now create a lobby and display the loading thing.
        Status.text = "Creating private room";
        Percentage.text = "...";
        ContinuousSlider.SetActive(true);
        Multiplayer.Client clientClass = MultiplayerManager.instance.client;
        // Creates a private room instead of using public play; the other steps match
        // CheckForServers.
        clientClass.CreateRoom();
        while (!clientClass.Started)
            yield return null;

        Status.text = "Loading level assets";
        while (PhotonNetwork.LevelLoadingProgress == 1 && !PreloadLevels)
            yield return null;

        Percentage.text = "0%";
        ContinuousSlider.SetActive(false);
        normalSlider.value = 0;

        float progress = 0;
        while (progress < 1f && !PreloadLevels)
        {
            progress = Mathf.Clamp01(PhotonNetwork.LevelLoadingProgress / 0.9f);
            normalSlider.value = progress;
            float percent = progress * 100;
            Percentage.text = Mathf.CeilToInt(percent).ToString() +"%";
            yield return null;
        }
        normalSlider.value = 1;
        Percentage.text = "100%";
        Status.fontStyle = FontStyles.Normal;
        Status.text = GetLoadingText();
    }

    // Mirror the lobby connection status on the loading screen until connected
    private IEnumerator CopyMasterStatusUntilConnected()
    {
        // Started only by GetJSON for deep-link joins. It skips a guest with no name or an already
        // ready connection, and ends quietly if LOADING_TEXT is missing. Otherwise, every frame it
        // copies the countdown text, or LoadingStatus when no countdown is running, into Status.
        if ((!Settings.HasKey("MP_DefUser") && string.IsNullOrEmpty(AccountManager.getSessionId())) || PhotonNetwork.IsConnectedAndReady)
            yield break;
        this.LoadingScreen.SetActive(true);
        GameObject LOADING_TEXT = GameObject.Find("LOADING_TEXT");
        if (LOADING_TEXT == null)
            yield break;
        TMP_Text LoadingText = LOADING_TEXT.GetComponent<TMP_Text>();
        while (!PhotonNetwork.IsConnectedAndReady)
        {
            Status.text = IsWaitingForDelay ? LoadingText.text : LoadingStatus.text;
            Percentage.text = "...";
            ContinuousSlider.SetActive(true);
            yield return null;
        }
    }

    private IEnumerator ServerConnection()
    {
        //Give 1s for the Country Identifier thing.
        Status.text = "Preparing to connect";
        Percentage.text = "...";
        ContinuousSlider.SetActive(true);
        if (!Settings.GetBool("SkipUpdatesAndGaps", false))
            yield return new WaitForSecondsRealtime(1f);

        Status.text = "Waiting to connect";
        while (!PhotonNetwork.IsConnectedAndReady)
            yield return null;

        // An empty code cancels: the screen hides and every coroutine stops.
        if (code.text == string.Empty)
        {
            DisableScreen();
            yield break;
        }

        if (PreloadLevels)
        {
            yield return StartCoroutine(PreloadSchoolScene());
        }

        // Clearing MPJoin here means a later HasConnected will not start this join again.
        InputManager.MPID = string.Empty;
        InputManager.MPJoin = false;
        // Now create a lobby and display the loading thing.
        Status.text = "Searching for the room";
        Percentage.text = "...";
        ContinuousSlider.SetActive(true);
        Multiplayer.Client clientClass = MultiplayerManager.instance.client;
        clientClass.JoinRoom(code.text);
        while (!clientClass.Started)
            yield return null;

        Status.text = "Loading level assets";
        while (PhotonNetwork.LevelLoadingProgress == 1 && !PreloadLevels)
            yield return null;

        Percentage.text = "0%";
        ContinuousSlider.SetActive(false);
        normalSlider.value = 0;

        float progress = 0;
        while (progress < 1f && !PreloadLevels)
        {
            progress = Mathf.Clamp01(PhotonNetwork.LevelLoadingProgress / 0.9f);
            normalSlider.value = progress;
            float percent = progress * 100;
            Percentage.text = Mathf.CeilToInt(percent).ToString() +"%";
            yield return null;
        }
        normalSlider.value = 1;
        Percentage.text = "100%";
        Status.fontStyle = FontStyles.Normal;
        // After loading, a random text shows until player slot 0 has a username, and then the mode
        // text replaces it.
        Status.text = SceneLoader.GetRandomText();

        // Wait until receive the hostname
        while (MultiplayerManager.instance.PlayerList[0] == null || string.IsNullOrEmpty(MultiplayerManager.instance.PlayerList[0].username))
            yield return null;

        // Now display the lobby mode
        Status.text = GetLoadingText();
    }

    /// <summary>
    /// A visible room is public, and its mode comes from the lobby name. A private room counts as
    /// cooperative when PickedBaldi is -1, read from the LobbyPlayerListing on the master client
    /// and from the received settings on other clients. It needs a current room.
    /// </summary>
    string GetLoadingText()
    {
        bool IsCooperative; // This helps determine if it is a cooperative lobby or not

        if (PhotonNetwork.CurrentRoom.IsVisible)
        { // Using the lobby name for checking public lobby
            IsCooperative = MultiplayerManager.instance.client.GetLobby().Name == "Cooperative";
        }
        else
        { // Using the server data for checking private lobby
            IsCooperative = PhotonNetwork.IsMasterClient ? FindObjectOfType<LobbyPlayerListing>().Settings.PickedBaldi == -1 : MultiplayerManager.instance.CurrentSettings.PickedBaldi == -1;
        }

        return IsCooperative ? "<color=#00ffff>COOPERATIVE</color> <color=yellow>MODE</color>" : "<color=red>COMPETITIVE</color> <color=yellow>MODE</color>";
    }
    #endregion

    //
    // UI Elements
    //
    public TMP_Text Status;
    public TMP_Text GameStatistics;
    public GameObject ContinuousSlider;
    public TMP_Text Percentage;
    public Slider normalSlider;

    public GameObject LoadingScreen;
    /// <summary>
    /// Holds the target, from 0 to 1, that Update eases LoadingSlider toward.
    /// </summary>
    public float SliderUpdatedValue;
    public Slider LoadingSlider;
    public TMP_Text LoadingStatus;
    /// <summary>
    /// True while the nickname dialog is open.
    /// </summary>
    private bool NicknameChangeActive = false;
    public TMP_InputField NicknameField;
    public Button NicknameSetButton;
    public TMP_Text NicknameText;
    public Animator NicknameDialog;

    AsyncOperation operation;
    public GameObject PublicPlay1, PublicPlay2, LoginRequired;
    public Animator CameraAnimation;
    public GameObject Buttons, AvatarUI;
    public RectTransform buttonRect;
    public PlayerAvatarApplier Avatar;

    public bool PreloadLevels;
    private WordsFilter TheTextFilter;
    private EventMessage msg;
    [SerializeField]
    private float AFKTimer = 0f;
    private bool AFKWarning = false;

    public static string region = null;

    //Regions
    public readonly static string[] Regions = new string[] { "", "us", "usw", "eu", "asia", "sa", "za", "in", "au", "cae", "ru", "rue", "jp", "tr" };
    /// <summary>
    /// Maps region codes to display names for SetBestRegion; the empty code reads "Unknown".
    /// </summary>
    public readonly static Dictionary<string, string> RegionTexts = new Dictionary<string, string>()
    {
        { "", "Unknown"},
        { "us", "USA East"}, { "usw", "USA West"},
        { "ussc", "USA South Central"}, { "eu", "Europe"},
        { "asia", "Asia"}, { "sa", "South America"},
        { "za", "South Africa"}, { "in", "India"},
        { "au", "Australia"}, { "cae", "Canada"},
        { "ru", "Russia" }, { "rue", "Russia East" },
        { "jp", "Japan" }, { "tr", "Turkey" } 
    };
    /// <summary>
    /// Static, so it keeps its value across scene loads. Connect, Create and the deep-link join
    /// reset it to 0.
    /// </summary>
    public static int reconnectAttempts = 0;
    /// <summary>
    /// Holds the room code. ServerConnection joins with its text, and Cancel clears it when MPLobby
    /// is set.
    /// </summary>
    public TMP_InputField code;
    public TMP_Dropdown ServerRegion;
}
