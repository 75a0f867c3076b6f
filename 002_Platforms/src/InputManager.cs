using System.Linq;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Networking;
using System;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Platforms;
#if PLATFORM_ANDROID || UNITY_ANDROID
using UnityEngine.Android;
#endif

public class InputManager : MonoBehaviour
{
	#region Fields
	public static InputManager instance;

	/// <summary>
	/// Should we enable mobile controls?
	/// </summary>
	public static bool usingTouch
	{
		get => TouchControls.Detected || (instance != null && instance.touchTest);
	}

	/// <summary>
	/// Are we using a controller?
	/// </summary>
	public static bool isUsingController
	{
		get
		{
			if (CurrentDevice.currentPlatform != PFPlatform.Desktop)
				return false;

			return GamePadController.isAnyGamepadConnected && Controller.isEnabled;
		}
	}

	public GameObject errorScreenObject;
	public GameObject eventScreenObject;

	[Header("Audio Mixers")]
	public AudioMixer MainAudioMan;
	public AudioMixerGroup AMusic;
	public AudioMixerGroup ASFX;
	public AudioMixerGroup ACharacters;
	public AudioMixerGroup AAmbience;

	[Header("BACK TO IT!")]
	static GameObject errorScreenGameObject;
	static GameObject eventScreenGameObject;

	public Sprite jump;

	public static bool lostControllerSignal;

	public Vector2 MousePosition;
	[Tooltip("Makes usingTouch equals true")]
	public bool touchTest = false;
	static bool disableDisplayingErrorMessages = false;

	static PlatPlayer platPlayer;

	#endregion

	public static string IsSchoolScene()
	{
		return SceneManager.GetActiveScene().name == "School_2" ? "School_2" : "School";
	}

	#region Display Errors/Events

	/// <summary>
	/// Display a regular event message for the player in-game
	/// </summary>
	/// <param name="message"></param>
	public static EventMessage DisplayEvent(string message, float timer = 3f, Action<EventMessage> ButtonAction = null, string ButtonText = "OK")
	{
		if (disableDisplayingErrorMessages)
			return null;
		if (eventScreenGameObject == null)
			return null;

		GameObject screen = UnityEngine.Object.Instantiate(eventScreenGameObject);
		UnityEngine.Object.DontDestroyOnLoad(screen);

		EventMessage script = screen.GetComponent<EventMessage>();
		script.Message = message;
		script.disappearMessageTimer = timer;
		script.ButtonAction = ButtonAction;
		script.Button = ButtonText;

		script.StartLogMessage();
		script.StartTimer = true;
		return script;
	}

	public static EventMessage DisplayEvent(string message, Color Background, float timer = 3f, Action<EventMessage> ButtonAction = null, string ButtonText = "OK")
	{
		if (disableDisplayingErrorMessages)
			return null;
		if (eventScreenGameObject == null)
			return null;

		GameObject screen = UnityEngine.Object.Instantiate(eventScreenGameObject);
		UnityEngine.Object.DontDestroyOnLoad(screen);

		EventMessage script = screen.GetComponent<EventMessage>();
		script.Message = message;
		script.disappearMessageTimer = timer;
		script.ButtonAction = ButtonAction;
		script.Button = ButtonText;

		script.StartLogMessage();
		script.StartTimer = true;
		Image img = script.transform.GetChild(0).GetComponent<Image>();
		Background.a = img.color.a; // I don't know why, but black color as just black will completely disable this.
		img.color = Background;
		return script;
	}


	/// <summary>
	/// Display an exception in-game.
	/// </summary>
	/// <param name="e">Exception to view</param>
	/// <param name="timer">Timer for seeing the exception. (use 1+ for recommended results)</param>
	public static void DisplayException(Exception e, float timer = 15f)
	{
		if (disableDisplayingErrorMessages)
			return;
		if (errorScreenGameObject == null)
			return;

		string fullErrorTrace = "";
		StackTrace stackTrace = new StackTrace(1);
		fullErrorTrace += e.GetType().Name + ": " + e.Message + "\n" + stackTrace;

		GameObject screen = UnityEngine.Object.Instantiate(errorScreenGameObject);
		UnityEngine.Object.DontDestroyOnLoad(screen);

		ErrorMessage script = screen.GetComponent<ErrorMessage>();
		script.errorMessage = e.Message;
		script.fullErrorMessageTrace = fullErrorTrace;

		script.disappearMessageTimer = timer;
		script.countdownTimer = true;
		script.StartLogMessage();
	}

	/// <summary>
	/// Display an event in-game, but instead of system messages, it's your custom message.
	/// </summary>
	/// <param name="e">Exception to view</param>
	/// <param name="timer">Timer for seeing the exception. (use 1+ for recommended results)</param>
	/// <param name="message">The event message onto the error screen object</param>
	public static void DisplayException(Exception e, float timer, string message)
	{
		if (disableDisplayingErrorMessages)
			return;
		if (errorScreenGameObject == null)
			return;

		string fullErrorTrace = "";
		StackTrace stackTrace = new StackTrace(1);
		fullErrorTrace += e.GetType().Name + ": " + e.Message + "\n" + stackTrace;

		GameObject screen = UnityEngine.Object.Instantiate(errorScreenGameObject);
		UnityEngine.Object.DontDestroyOnLoad(screen);

		ErrorMessage script = screen.GetComponent<ErrorMessage>();
		script.errorMessage = message;
		script.fullErrorMessageTrace = fullErrorTrace;

		script.disappearMessageTimer = timer;
		script.countdownTimer = true;
		script.StartLogMessage();
	}

	public static void ClearMessages()
	{
		foreach (ErrorMessage err in FindObjectsOfType<ErrorMessage>())
		{
			err.countdownTimer = true;
			err.disappearMessageTimer = 0;
		}
		foreach (EventMessage evt in FindObjectsOfType<EventMessage>())
		{
			Destroy(evt.gameObject, 0);
		}
	}

	public static void StopDisplayingMessages()
	{
		disableDisplayingErrorMessages = true;
		ClearMessages();
	}

	#endregion

	void Awake()
	{
		if (instanceCreated)
			return;
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instanceCreated = true;
		currentScene = "School_2";
		disableDisplayingErrorMessages = false; 
		platPlayer = PlatTools.GetPlatformPlayer();

		GameObject ConsoleTracePrefab = new GameObject("Screen Logging Trace");
		DontDestroyOnLoad(ConsoleTracePrefab);
		ConsoleTraceInGame consoleTraceInGame = ConsoleTracePrefab.AddComponent<ConsoleTraceInGame>();
		if (consoleTraceInGame == null)
			return;

		consoleTraceInGame.toggleMainKey = KeyCode.F8;

		GameObject discordInstancer = new GameObject("Discord RPC Instance");
		discordInstancer.AddComponent<DiscordInstancer>();

		errorScreenGameObject = errorScreenObject;
		eventScreenGameObject = eventScreenObject;

		SetFrameRate(Settings.GetInt("frames", -1));
		SetVSync(Settings.GetBool("vsync", false));

		if (MPID.Length > 0 && !MPJoin)
			MPJoin = true;

		Application.deepLinkActivated += OnDeepLinkActivated;
	}


	void Start()
	{
		if (instance == this)
		{
			if (MainAudioMan != null)
			{
				string[] Dat = new string[5] { "AmbienceVolume", "CharacterVolume", "SoundVolume", "MasterVolume", "MusicVolume" };
				foreach (string et in Dat)
				{
					float Vol = Settings.GetFloat($"Volume_{et}", 1f);
					if (et == "MasterVolume")
						AudioListener.volume = Vol;
					else
						MainAudioMan.SetFloat(et, Mathf.Log10(Vol) * 20);
				}
			}
		}
	}

	void OnDestroy()
	{
		if (instance == this)
			Application.deepLinkActivated -= OnDeepLinkActivated;
	}

	public static string siteRequestUrl => "https://studio-site.example/site/_functions/";

	public static void SetFrameRate(int frames)
	{
		Application.targetFrameRate = frames;
		Settings.SetInt("frames", frames);
	}

	public static void SetVSync(bool vsync)
	{
		QualitySettings.vSyncCount = vsync ? 1 : 0;
		Settings.SetBool("vsync", vsync);
	}

	public static string URLRemoveUnneeded(string message)
	{
		message = message.Replace("pelretor://", "");
		message = message.Replace("pelretor:", "");
		if (message.StartsWith(" ")) message = message.Substring(1);
		return message;
	}
	
	// Prepend discord to the URL from DiscordInstancer.
	public static void DiscordInteractedJoin(string Code) => OnDeepLinkActivated("_discord/join?secret=" + Code);

	private static void OnDeepLinkActivated(string Text)
	{
		Text = URLRemoveUnneeded(Text);
		if (Text.StartsWith("_discord/join?secret=join-"))
		{
			MPID = Text.Substring("_discord/join?secret=join-".Length);
			HandleMPID();
		}
		
		if (Text.StartsWith("_discord/join?secret=spectate-"))
		{
			MPID = Text.Substring("_discord/join?secret=spectate-".Length);
			HandleMPID();
		}
	}

	private static void HandleMPID()
	{
		string Region = MPID.Substring(MPID.LastIndexOf("-") + 1);
		bool isRealOne = false;
		if (!Region.Contains("_"))
		{
			MPLobby = -1;
		} else {
			string Lobby = Region.Split('_')[1];
			Region = Region.Split("_")[0];
			switch (Lobby)
			{
				case "coop":
					MPLobby = 1;
					isRealOne = true;
					break;
				case "comp":
					MPLobby = 2;
					isRealOne = true;
					break;
			}
		}
		MPID = MPID.Substring(0, MPID.LastIndexOf("-"));
		if (MPID.Length > 6 && !isRealOne) return;
		if (!MPJoin)
		{
			MPJoin = true;
			int region = Mathf.Max(0, Array.FindIndex(Connection.Regions, element => element == Region));
			bool isDiffRegion = region != PlayerPrefs.GetInt("Region", 1);
			if (isDiffRegion)
				PlayerPrefs.SetInt("Region", region);

			if (MultiplayerManager.isActive && MultiplayerManager.instance.client.Started || MultiplayerManager.isActive && isDiffRegion && SceneManager.GetActiveScene().name == "MM_Connect")
			{
				Multiplayer.Client.DisconnectAction = (a, b) => { };
				Photon.Pun.PhotonNetwork.RemoveCallbackTarget(MultiplayerManager.instance);
				DestroyImmediate(MultiplayerManager.instance.gameObject);
				SceneManager.LoadSceneAsync("MM_Connect");
				return;
			}
			if (MultiplayerManager.isActive && SceneManager.GetActiveScene().name == "MM_Connect")
			{
				Connection connection = FindObjectOfType<Connection>();
				if (Photon.Pun.PhotonNetwork.InRoom)
					connection.Cancel();

				if (connection.LoadingScreen.activeSelf && Photon.Pun.PhotonNetwork.IsConnected && Photon.Pun.PhotonNetwork.InRoom)
				{
					MPID = "";
					MPJoin = false;
					MPLobby = -1;
					return;
				}
				connection.ConnectDeepLinkINSCENE(MPID);
			}
			else
			{
				Settings.SetString("ModeType", "Multiplayer");
				Settings.SetString("ModeSelected", "MM_Connect");
				SceneManager.LoadScene("MM_Connect");
			}
		}
	}

	public static string MPID = "";
	public static bool MPJoin = false;
	public static int MPLobby = -1;

	#region Initalize the Controls

	void InitControls()
	{
		
	}
	#endregion

	#region Controls

	/// <summary>
	/// Forward axis for walking forward and backwards
	/// </summary>
	/// <param name="affectsSpeed"></param>
	/// <returns></returns>
	public static float Forward(bool affectsSpeed = false) => ((platPlayer.GetAxisRaw("Forward") + JoystickSetAxis.forward)) * (affectsSpeed ? Time.timeScale : 1f);

	/// <summary>
	/// Strafe axis for moving only on the left and right sides
	/// </summary>
	/// <param name="affectsSpeed"></param>
	/// <returns></returns>
	public static float Strafe(bool affectsSpeed = false) => ((platPlayer.GetAxisRaw("Strafe") + JoystickSetAxis.strafe)) * (affectsSpeed ? Time.timeScale : 1f);

	/// <summary>
	/// X Axis that affects where you're looking.
	/// </summary>
	/// <param name="affectsSpeed"></param>
	/// <returns></returns>
	public static float TurnX(bool affectsSpeed = false)
	{
		float val = 0f;
		if (usingTouch)
			val = MobileTouchScript.XAxis;
		else
			val = platPlayer.GetAxis("Turn X");
		return val * (affectsSpeed ? Time.timeScale : 1f);
	}

	/// <summary>
	/// Y Axis that affects where you're looking
	/// </summary>
	/// <param name="affectsSpeed"></param>
	/// <returns></returns>
	public static float TurnY(bool affectsSpeed)
	{
		float val = 0f;
		if (usingTouch)
			val = MobileTouchScript.YAxis;
		else
			val = platPlayer.GetAxis("Turn Y");
		return val * (affectsSpeed ? Time.timeScale : 1f);
	}
	
	public bool isMouseInteractedInThisFrame
	{
		get
		{
			return Input.GetAxis("Mouse X") != 0f || Input.GetAxis("Mouse Y") != 0f || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1);
		}
	}

	#endregion

	#region Assets/Variables
	bool isFullScreen = false;
	float deltaTime = 0.0f;
	float fps = 0f;
	public static string Stats = "";

	#region Variables
	private Vector3 cursorposition;
	private int times = 0;
	private bool onSelect;
	private string sceneNow;
	public static string currentScene;
	#endregion

	#endregion
	public bool instanceCreated;

	public void Update()
	{
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
		float fpsCalc = 1.0f / deltaTime;
		fps = Mathf.Ceil(fpsCalc);
		
		string Doit = "FPS: " + fps.ToString();
		if (Photon.Pun.PhotonNetwork.IsConnected)
			Doit += " | Ping: " + Photon.Pun.PhotonNetwork.GetPing().ToString();
		Stats = Doit;
	}
	
}
