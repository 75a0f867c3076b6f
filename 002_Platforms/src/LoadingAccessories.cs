/*
 * Drives the startup loading screen. Awake may jump straight to the target scene; otherwise Start
 * runs the LoadingScreen coroutine. That coroutine checks for updates, allows an optional data
 * reset, checks the platform, handles a first launch, validates the account and reads launch
 * links, then loads the scene named in AccountScript.LOAD_TO_SCENE in the background. Each
 * blocking step shows a dialog and waits until a button handler clears the shared dialog_shown
 * flag. Several steps overwrite LOAD_TO_SCENE, so the last one before the load picks the
 * destination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameJolt.PELRETOR;
using Platforms;
using Platforms.Console.Logger;
using Platforms.ModApi;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingAccessories : MonoBehaviour
{

	/// <summary>
	/// Reads InstantLoad from settings, which replaces any inspector value. When instant loading is
	/// on and no session can be validated (offline or no stored session), the scene loads
	/// synchronously here and the coroutine never runs.
	/// </summary>
	void Awake()
	{
		InstantLoad = Settings.GetBool("SkipUpdatesAndGaps", false);
		if (!InstantLoad) return;
		
		if (ApplicationConfigure.IsOffline || !Settings.HasKey("AccountSession"))
        {
            AccountScript.LOAD_TO_SCENE = (Settings.GetBool("Skip_Warning", false)) ? "MainMenu" : "Warning";
            // Launch links can still redirect the destination, so they are applied before this
            // direct load.
            CheckAnyActivatedURLs();
            loadingIcon.SetActive(false);
			loadingText.gameObject.SetActive(false);
			SceneManager.LoadScene(AccountScript.LOAD_TO_SCENE);
        }
	}
	
    void Start()
    {
        this.loadingText.text = "LoadingScreen()";
        // This is the same condition as Awake's direct load. That scene change is already under
        // way, so starting the coroutine would begin a second load.
        if (InstantLoad && (ApplicationConfigure.IsOffline || !Settings.HasKey("AccountSession"))) return;
        StartCoroutine(LoadingScreen());
	}

	public TMP_Text loadingText;
    public GameObject loadingIcon, loadingThing;

    public string GET_UPDATE_URL;

    private class StatusResponse
    {
        public string message;

        public bool available;
    }

    public class RequestResponse3
    {
        public bool valid;

        public string error;
        public string username;
        public string gamejolt;
    }

    private class VerificationResponse
    {
        public bool success;

        public bool Recording;

        public string error = "FAILED TO RETRIEVE ERROR";
    }

    private bool dialog_shown;

    public Animator dialog;

    public Animator updateDialog;

    public Animator noticeDialog;
	
	public TMP_Text dialogTitle;

    public TMP_Text dialogText;

    public TMP_Text updateText;

    public TMP_Text updateTitle;

	
    /// <summary>
    /// Infinity marks an indeterminate state. Starting with it makes Update animate the bar from
    /// the first frame until SetProgress supplies a real value.
    /// </summary>
    private float Progress = float.PositiveInfinity;
    /// <summary>
    /// InfiniteTimer and INF_Forward hold the position and direction of the indeterminate sweep.
    /// </summary>
    private float InfiniteTimer;
	private bool INF_Forward = true;
	
	public Slider slider;

    /// <summary>
    /// Runs the startup steps in order. All dialogs share dialog_shown, so each step that waits on
    /// a dialog must finish before the next begins. With InstantLoad set, the update check, the
    /// device check and the fixed pauses are skipped, but everything else still runs.
    /// </summary>
    private IEnumerator LoadingScreen()
    {
		this.loadingText.text = "Checking for online connection";
		// This is the default destination; the first-launch block, the notice dialog and launch
		// links may replace it later.
		AccountScript.LOAD_TO_SCENE = (Settings.GetBool("Skip_Warning", false)) ? "MainMenu" : "Warning";
		if (!InstantLoad)
			yield return CheckForUpdates();
		
		float countdown = 0f;
		// Holding Left Shift and R wipes PlayerPrefs and Settings and forces a full-screen window
		// at the monitor resolution. A 3-second countdown follows; the "0" format rounds, so 2.6
		// seconds left shows as 3.
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.R))
		{
			PlayerPrefs.DeleteAll();
			Settings.Clear();
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.FullScreenWindow);
			countdown = 3f;
		}
		while (countdown > 0f)
		{
			countdown -= Time.unscaledDeltaTime;
			this.loadingText.text = "Data reset (" + countdown.ToString("0") + ")";
			yield return null;
		}
		
        this.loadingText.text = "Starting input system";
		if (!InstantLoad)
			yield return StartCoroutine(DeviceChecker());
		
		// Runs once per install, because the GameFirstUse3 marker is written first. Older markers
		// (UsedVolume, GameFirstUse, GameFirstUse2) choose the welcome message, and a fresh
		// install with none of them shows no message.
		if (!Settings.HasKey("GameFirstUse3"))
		{
			 Settings.SetString("GameFirstUse3", "_");
			 while (!Application.isFocused)
			 {
				 this.loadingText.text = "Waiting for focus";
				 yield return null;
			 }
			 if (Settings.HasKey("UsedVolume"))
			 {
				 ShowDialog("Message from DEV", "Wow! It looks like you've been playing PELRETOR for a while (since V1.2.2 at least). I want to say thank you for playing. I really appericate you playing for this long. Now go along and play the big V3 update!");
			 }
			 else
			 {
				if (Settings.HasKey("GameFirstUse"))
				ShowDialog("Message", "Hi there! It looks like you're been playing since late-V1 or V2 Beta. I appericate you've been playing for that long. V3 has more content than V2, so go ahead and explore them all!");
				else if (Settings.HasKey("GameFirstUse2"))
				ShowDialog("WELCOME TO V3!", "You'll experience a bunch of content here. I worked hard on this for the final update. Now go play it.");
			 }
			 while (dialog_shown) yield return null;
             
             // After a first launch the destination is forced to "Warning" even if Skip_Warning is
             // set. Old score keys are cleared and any stored account is dropped, so
             // AccountChecking later returns without doing anything.
             AccountScript.LOAD_TO_SCENE = "Warning";
             Settings.DeleteKey("NoYCTP");
             Settings.DeleteKey("FarmBestTime");
             Settings.DeleteKey("FarmBestScore");
             Settings.DeleteKey("HighBooks");
             Settings.DeleteKey("HighCampScore");
             // The notice dialog opens only if an account was stored. Its Yes handler redirects to
             // "Logon", and either of its handlers clears dialog_shown to release the wait below.
             if (Settings.HasKey("Account"))
             {
                dialog_shown = true;
                noticeDialog.SetBool("Shown", true);
             }
			Settings.DeleteKey("Account");
			Settings.DeleteKey("AccountSession");
			while (dialog_shown) yield return null;
		}
		
		this.loadingText.text = "Checking for available optimization";
		if (!InstantLoad)
			yield return new WaitForSeconds(0.1f);
		
		this.loadingText.text = "Checking account";
		// AccountChecking runs when a session can be validated or whenever loading is not instant.
		// It still returns at once when offline or when no session is stored.
		if ((!ApplicationConfigure.IsOffline && Settings.HasKey("AccountSession")) || InstantLoad == false)
			yield return StartCoroutine(AccountChecking());
		
		// Launch links are applied after the account step, so a join or spectate link overrides
		// every earlier destination.
		CheckAnyActivatedURLs();
		
		
		this.loadingText.text = "Preparing to load level assets";
		if (!InstantLoad)
			yield return new WaitForSeconds(0.3f);
		
		// Unity holds an async load with allowSceneActivation false at progress 0.9, so dividing
		// by 0.9 maps that point to 100%. For example, a raw value of 0.45 shows "Loading level
		// assets (50%)", and the loop ends when the raw value reaches 0.9.
		AsyncOperation sceneOperation = SceneManager.LoadSceneAsync(AccountScript.LOAD_TO_SCENE);
		sceneOperation.allowSceneActivation = false;
		float progress = 0f;
		while (progress < 1f)
		{
			progress = Mathf.Clamp01(sceneOperation.progress / 0.9f);
			SetProgress(progress);
			this.loadingText.text = "Loading level assets (" + Mathf.CeilToInt(progress * 100f).ToString() + "%)";
			yield return null;
		}
		// Infinity puts the slider back into the sweep driven by Update while the final text and
		// pause are shown.
		SetProgress(float.PositiveInfinity);
		this.loadingText.text = SceneLoader.GetRandomText();
		if (!InstantLoad) yield return new WaitForSeconds(0.8f);

		// Releasing activation here completes the switch to the new scene, which replaces this
		// one.
		sceneOperation.allowSceneActivation = true;
	}

	/// <summary>
	/// Takes a value from 0 to 1. Any finite value stops Update's sweep, and the direction is reset
	/// because the sweep may have left it right-to-left.
	/// </summary>
	private void SetProgress(float progress)
	{
		this.Progress = progress;
		this.slider.direction = Slider.Direction.LeftToRight;
		this.slider.normalizedValue = Progress;
	}

	/// <summary>
	/// While Progress is infinite, InfiniteTimer rises to 1 and falls back to 0 on unscaled time.
	/// The fill direction flips at each end, so the filled part travels across the bar and back.
	/// </summary>
	private void Update()
	{
		if (!float.IsInfinity(Progress)) return;
		this.slider.direction = INF_Forward ? Slider.Direction.LeftToRight : Slider.Direction.RightToLeft;
		if (INF_Forward)
		{
			InfiniteTimer += Time.unscaledDeltaTime;
			if (InfiniteTimer >= 1f)
				INF_Forward = false;
		}
		else
		{
			InfiniteTimer -= Time.unscaledDeltaTime;
			if (InfiniteTimer <= 0f)
				INF_Forward = true;
		}
		this.slider.value = InfiniteTimer;
	}
	
	/// <summary>
	/// Skipped when offline. Fetches the newest version string from GET_UPDATE_URL and compares it
	/// with VersionInput.currentVersion. A failed request or an unreadable reply shows an error
	/// dialog, and loading then continues.
	/// </summary>
	private IEnumerator CheckForUpdates()
	{
		this.loadingText.text = "Checking for the latest update";
		if (ApplicationConfigure.IsOffline) yield break;
        UnityWebRequest request = UnityWebRequest.Get(GET_UPDATE_URL);
		yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
			console.error("Connection to update URL failed: " + request.error);
			// Errors that mention "SSL Connection", in any letter case, get a certificate-specific
			// message; any other error shows the request result and error text.
			if (request.error.Contains("SSL Connection", StringComparison.InvariantCultureIgnoreCase))
				ShowDialog("Update Connection Failed", "We're unable to connect to the update server due to certificate verification problems. See bit.ly/SSLConnection for details.");
			else ShowDialog("Update Connection Failed", "Update Check Failed (" + request.result.ToString() + "): " + request.error);
			while (dialog_shown) yield return null;
            yield break;
        }

        // The dialog wait sits after the try/catch because C# does not allow yield return inside a
        // try block that has a catch clause.
        try
        {
			System.Version newest;
			bool Success = Version.TryParse(request.downloadHandler.text, out newest);
			if (!Success)
			{
				console.error("Failed to parse version text: " + request.error);
				ShowDialog("Update Connection Failed", "Update Check Failed: Failed to parse response from the server");
			}
			else
			{
			Version currentVer = VersionInput.currentVersion;
			
				// Version parts are compared from most to least significant, and a lower part
				// counts only when the higher parts are equal. With current 3.1.0, server 3.2.0
				// gives the minor dialog and 3.1.4 the patch dialog. Server 3.0.9 reaches the last
				// branch because its minor part is lower, and an equal version shows nothing.
				if (newest.Major > currentVer.Major)
				{
                    // These branches use updateDialog rather than ShowDialog, so they raise
                    // dialog_shown themselves; UpdateOK_Button or GoToUpdate clears it.
                    this.dialog_shown = true;
                    this.updateDialog.SetBool("Shown", true);
                    this.updateTitle.text = "V3 is finally available!";
                    this.updateText.text = "The long awaited update is here! You have version " + currentVer + ". GO DOWNLOAD THE NEW UPDATE!";
				} else if (newest.Minor > currentVer.Minor && newest.Major == currentVer.Major)
				{
                    this.dialog_shown = true;
                    this.updateDialog.SetBool("Shown", true);
                    this.updateTitle.text = "A minor update is available!";
                    this.updateText.text = "A new minor update (V" + newest + ") is available with minor features and bugfixes. You have version " + currentVer + ". Download the new update with minor features.";
				} else if (newest.Build > currentVer.Build && newest.Minor == currentVer.Minor && newest.Major == currentVer.Major)
				{
                    this.dialog_shown = true;
                    this.updateDialog.SetBool("Shown", true);
                    this.updateTitle.text = "A update is available!";
                    this.updateText.text = "A new patch is now available (V" + newest + "). You have version " + currentVer + ". If you experienced any bugs, download the new patch now!";
				} else if (newest.Major < currentVer.Major || newest.Minor < currentVer.Minor || newest.Build < currentVer.Build)
				{
					ShowDialog("Beta Testing V" + currentVer,
					"You are currently playing the FINAL beta version of Baldi's Basics The Ultra Decompile V3! Please report any bugs and broken features. The latest release version was v" + newest);
				}
			}
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            ShowDialog("Update Connection Failed", "Update Check Failed: " + ex.Message);
        }
		while (dialog_shown) yield return null;
    }
	
	/// <summary>
	/// Spawns a copy of _eventScreenGameObject that survives scene loads and fills its EventMessage
	/// with the text, timer value, optional button callback and label. It then starts the message
	/// and returns the component so callers can adjust it further.
	/// </summary>
	public EventMessage DisplayEvent(string message, float timer = 3, Action<EventMessage> ButtonAction = null, string ButtonText = "OK")
	{
		GameObject eventGame = Instantiate(_eventScreenGameObject);
        DontDestroyOnLoad(eventGame);
        EventMessage currenteventScreen = eventGame.GetComponent<EventMessage>();
		currenteventScreen.Message = message;
		currenteventScreen.disappearMessageTimer = timer;
		currenteventScreen.ButtonAction = ButtonAction;
		currenteventScreen.Button = ButtonText;
		currenteventScreen.StartLogMessage();
		currenteventScreen.StartTimer = true;
		return currenteventScreen;
	}
	
	/// <summary>
	/// Validates the stored session with the site. On success it stores the returned username and
	/// passes it with the session to AccountManager, then waits for the profile download. It
	/// returns at once, without the profile step, when offline or when no session exists. With a
	/// session but no Account key, it skips validation and only downloads the profile.
	/// </summary>
	private IEnumerator AccountChecking()
	{
        if (ApplicationConfigure.IsOffline || !Settings.HasKey("AccountSession")) yield break;
		if (Settings.HasKey("Account") & Settings.HasKey("AccountSession"))
		{
			string sessionId;
			UnityWebRequest webRequest;
			RequestResponse3 response;
			while (true)
			{
				this.loadingText.text = "Connecting to your account";
				sessionId = Settings.GetString("AccountSession", "");
				string previousUser = Settings.GetString("Account", "");
    			// Both keys are deleted before the request, so a failure leaves the player logged
    			// out unless a branch below writes them back. A busy server, a connection error or
    			// an unreadable reply restores them; a reply that rejects the session does not.
    			Settings.DeleteKey("Account");
				Settings.DeleteKey("AccountSession");
				webRequest = UnityWebRequest.Get(InputManager.siteRequestUrl + "validateSession?id=" + sessionId + "&gjinfo=1");
				yield return webRequest.SendWebRequest();
				// Any exception here, including the one thrown for a null parse result, becomes an
				// invalid response with the error "Server connection failed". The branch below
				// treats that as a connection problem.
				try
				{
					response = JsonUtility.FromJson<RequestResponse3>(webRequest.downloadHandler.text);
					if (response == null)
						throw new Exception("Non-type JSON response received: " + webRequest.downloadHandler.text.Substring(0, 30));
				}
				catch (Exception)
				{
					response = new RequestResponse3();
					response.valid = false;
					response.error = "Server connection failed";
				}
				if (!response.valid)
				{
					Debug.LogError(response.error);
					if (response.error == "Servers are too busy!")
					{
						// AccountChecking_Attempts only ever increases, so a busy server allows at
						// most three requests in total. Attempt 0 shows "Re-attempting to
						// connect", attempt 1 shows "Re-attempting one more time", and at 2 the
						// check gives up with the credentials restored.
						if (AccountChecking_Attempts >= 2)
						{
							Settings.SetString("Account", previousUser);
							Settings.SetString("AccountSession", sessionId);
							float busyCountdown = 3f;
							while (busyCountdown > 0f)
							{
								busyCountdown -= Time.unscaledDeltaTime;
								this.loadingText.text = "Servers too busy, login later (" + busyCountdown.ToString("0") + ")";
								yield return null;
							}
							yield break;
						}
						float retryCountdown = 3f;
						string message = AccountChecking_Attempts == 1 ? "Re-attempting one more time" : "Re-attempting to connect";
						while (retryCountdown > 0f)
						{
							retryCountdown -= Time.unscaledDeltaTime;
							this.loadingText.text = message + " (" + retryCountdown.ToString("0") + ")";
							yield return null;
						}
						AccountChecking_Attempts += 1;
						Settings.SetString("Account", previousUser);
						Settings.SetString("AccountSession", sessionId);
						continue;
					}
					if (webRequest.result == UnityWebRequest.Result.ConnectionError || response.error == "Server connection failed") { Settings.SetString("Account", previousUser); Settings.SetString("AccountSession", sessionId); }
					float countdown = 3f;
					while (countdown > 0f)
					{
						countdown -= Time.unscaledDeltaTime;
						this.loadingText.text = "Login failed (" + countdown.ToString("0") + ")";
						yield return null;
					}
					yield break;
				}
				break;
			}
			// Even after a valid reply, a transport-level connection error ends the check here,
			// without storing the account or downloading the profile.
			if (webRequest.result == UnityWebRequest.Result.ConnectionError)
			{
				float countdown = 3f;
				while (countdown > 0f)
				{
					countdown -= Time.unscaledDeltaTime;
					this.loadingText.text = "Connection failed (" + countdown.ToString("0") + ")";
					yield return null;
				}
				yield break;
			}
			// The username comes from the server reply, not from the value stored before; the
			// session id is written back unchanged.
			Settings.SetString("Account", response.username);
			Settings.SetString("AccountSession", sessionId);
			if (!string.IsNullOrEmpty(response.gamejolt))
				GameJoltManager.Create(response.gamejolt);


			AccountManager.SetData_LoadingManager(response.username, sessionId);

		}
		loadingText.text = "Downloading profile";
		yield return AccountManager.WaitGetProfile();
	}

    /// <summary>
    /// Logs the platform, labels the loading text with the operating system and pauses briefly
    /// unless InstantLoad is set. The editor returns early because its RuntimePlatform values would
    /// otherwise fall into the unsupported branch.
    /// </summary>
    private IEnumerator DeviceChecker()
    {
        ConsoleLogger.Log("Starting input system on " + CurrentDevice.currentPlatform);
        if (Application.isEditor)
        {
			if (!InstantLoad)
				yield return new WaitForSecondsRealtime(0.09f);
            yield break;
        }
		switch (Application.platform)
		{
            case RuntimePlatform.WindowsPlayer:
				loadingText.text = "Device: Windows";
				break;
            case RuntimePlatform.OSXPlayer:
				loadingText.text = "Device: MacOSX";
				break;
            case RuntimePlatform.LinuxPlayer:
				loadingText.text = "Device: Linux";
				break;
            case RuntimePlatform.WebGLPlayer:
	            loadingText.text = "Device: WebGL";
				break;
			case RuntimePlatform.Android:
				loadingText.text = "Device: Android";
				break;
			// Any other player platform gets a dialog that must be dismissed before the close
			// request and the exception.
			default:
				loadingText.text = "Unsupported Device";
				ShowDialog("Unsupported Device", "You are currently on a unsupported device (" + Application.platform
				+ "). Supported devices of PELRETOR are Windows, Mac OSX, Android, and WebGL. You can not play this game on a unsupported device.");
				while (dialog_shown) yield return null;
			    ApplicationConfigure.closeApplication();
				throw new NotSupportedException("Current Device is not supported. Cannot continue.");
		}
		if (!InstantLoad)
			yield return new WaitForSecondsRealtime(0.09f);
    }

    /// <summary>
    /// Reads a launch link from Application.absoluteURL after InputManager.URLRemoveUnneeded has
    /// processed it. A join or spectate prefix redirects to "MM_Connect" and fills
    /// InputManager.MPID and MPLobby. Both branches parse the same way, and a join link returns
    /// before the spectate check.
    /// </summary>
    public void CheckAnyActivatedURLs()
    {
        string url = InputManager.URLRemoveUnneeded(Application.absoluteURL);
        if (url.StartsWith("_discord/join?secret=join-"))
        {
            AccountScript.LOAD_TO_SCENE = "MM_Connect";
            InputManager.MPID = url.Substring("_discord/join?secret=join-".Length);
            // For example, the remainder "abc-def-x_coop" gives the suffix "x_coop", lobby type
            // "coop" so MPLobby 1, and MPID trimmed to "abc-def". Without an underscore MPLobby is
            // -1; a type other than "coop" or "comp" leaves MPLobby unchanged.
            string lobbySuffix = InputManager.MPID.Substring(InputManager.MPID.LastIndexOf("-") + 1);
            if (!lobbySuffix.Contains("_"))
                InputManager.MPLobby = -1;
            else
            {
                string lobbyType = lobbySuffix.Split('_')[1];
                lobbySuffix = lobbySuffix.Split("_")[0];
                if (lobbyType == "coop")
                    InputManager.MPLobby = 1;
                else if (lobbyType == "comp")
                    InputManager.MPLobby = 2;
            }
            InputManager.MPID = InputManager.MPID.Substring(0, InputManager.MPID.LastIndexOf("-"));
            return;
        }
        if (url.StartsWith("_discord/join?secret=spectate-"))
        {
            AccountScript.LOAD_TO_SCENE = "MM_Connect";
            InputManager.MPID = url.Substring("_discord/join?secret=spectate-".Length);
            string lobbySuffix = InputManager.MPID.Substring(InputManager.MPID.LastIndexOf("-") + 1);
            if (!lobbySuffix.Contains("_"))
                InputManager.MPLobby = -1;
            else
            {
                string lobbyType = lobbySuffix.Split('_')[1];
                lobbySuffix = lobbySuffix.Split("_")[0];
                if (lobbyType == "coop")
                    InputManager.MPLobby = 1;
                else if (lobbyType == "comp")
                    InputManager.MPLobby = 2;
            }
            InputManager.MPID = InputManager.MPID.Substring(0, InputManager.MPID.LastIndexOf("-"));
        }
    }
	
	/// <summary>
	/// Opens the general dialog and raises dialog_shown, which every wait loop in this class polls;
	/// OK_Button lowers it again.
	/// </summary>
	public void ShowDialog(string title, string text)
	{
		this.dialog.SetBool("Shown", true);
		this.dialog_shown = true;
		this.dialogTitle.text = title;
		this.dialogText.text = text;
	}
	
	public void OK_Button()
	{
		this.dialog.SetBool("Shown", false);
		this.dialog_shown = false;
	}
    /// <summary>
    /// Closes the update dialog, which releases CheckForUpdates, and opens the download page in the
    /// system browser.
    /// </summary>
    public void GoToUpdate()
    {
        UpdateOK_Button();
        Application.OpenURL("https://downloads.example/site/tud-download?rtm=update");
    }

    public void NoticeOK_Button()
    {
        noticeDialog.SetBool("Shown", false);
        dialog_shown = false;
    }
    /// <summary>
    /// Redirects to "Logon". Only launch links change LOAD_TO_SCENE after this point, so the choice
    /// normally holds.
    /// </summary>
    public void NoticeYes_Button()
    {
        NoticeOK_Button();
        AccountScript.LOAD_TO_SCENE = "Logon";
    }
    public void UpdateOK_Button()
    {
        updateDialog.SetBool("Shown", false);
        dialog_shown = false;
    }

	
	public GameObject _eventScreenGameObject;
	
	private int AccountChecking_Attempts = 0;
	
	/// <summary>
	/// This field is serialized, but Awake overwrites it from the SkipUpdatesAndGaps setting, which
	/// defaults to false.
	/// </summary>
	public bool InstantLoad = false;
}
