/*
 * Captures Unity log messages into a list and draws them in a draggable IMGUI window with clear,
 * collapse, close and a command field. OnEnable subscribes HandleLog to
 * Application.logMessageReceived, and HandleLog appends each entry to logs. OnGUI draws the window
 * through ConsoleWindow only while the static shown flag is set. That flag is toggled by
 * toggleMainKey, the Close button or the mobile Open Logs button. Sent commands are echoed into
 * the log and passed to GameSystem.SendCommand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using Multiplayer;
using UnityEngine.Networking;
using Unity.VisualScripting;

public class ConsoleTraceInGame : MonoBehaviour
{
    public KeyCode toggleKey;
    public KeyCode toggleKey1;
    /// <summary>
    /// Static, so it is shared by every instance; the first instance to be enabled sets it.
    /// </summary>
    public static bool instanceOpen = false;
    public KeyCode toggleMainKey = KeyCode.None;

    float textFieldWidth;
    private Vector2 scrollPosition;
    private bool collapse;
    
    // Visual elements:
    
    static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>
	{
		{ LogType.Assert, Color.white },
		{ LogType.Error, Color.red },
		{ LogType.Exception, Color.red },
		{ LogType.Log, Color.white },
		{ LogType.Warning, Color.yellow },
	};

    const int margin = 20;
    Rect windowRect;
    /// <summary>
    /// The 10000 width covers any screen width, so the whole top 20 pixels of the window can be
    /// used to drag it.
    /// </summary>
    Rect titleBarRect = new Rect(0, 0, 10000, 20);

    GUIContent clearLabel     = new GUIContent("Clear", "Clear the contents of the console.");
    GUIContent collapseLabel  = new GUIContent("Collapse", "Hide repeated messages.");
    GUIContent closeLabel     = new GUIContent("Close", "Closes the log details.");
    GUIContent sendLabel      = new GUIContent("Send", "Send command to the console.");

    string commandText = "";

    private void OnEnable()
    {
        // A later copy destroys itself before subscribing, so only the first console receives log
        // messages.
        if (instanceOpen) {
            DestroyImmediate(gameObject);
            return;
        }
        instanceOpen = true;
        ownsInstance = true;
        Application.logMessageReceived += HandleLog;
    }

    private bool ownsInstance;

    private void OnDisable()
    {
        // Unsubscribing stops Unity from calling HandleLog on a disabled or destroyed console.
        Application.logMessageReceived -= HandleLog;
        if (ownsInstance) {
            ownsInstance = false;
            instanceOpen = false;
        }
    }

    void Start()
    {
        if (Debug.isDebugBuild && !Application.isEditor) 
        {
            HandleLog("This is currently a development build. Errors/exceptions are moved to unity debug console on the bottom left. It will only appear once an error was logged.", "Console Window", LogType.Warning);
        }
    }

    public void RefreshWindowSize()
    {
		// For example, on a 1920x1080 screen the field is 1800 wide and the window spans 1880x1040
		// from (20,20); the 120 pixels leave room for the Send button.
		textFieldWidth = Screen.width - 120;
		windowRect = new Rect(margin, margin, Screen.width  - (margin * 2), Screen.height - (margin * 2));
	}

	/// <summary>
	/// Reads and writes the static shown, so the open state is shared by all instances.
	/// </summary>
	public bool show
	{
		get { return shown; }
		set { shown = value; }
	}

	void Update()
    {
        if (Input.GetKeyDown(toggleMainKey)) {
            // The size is recomputed before opening, so the window matches the current resolution.
            RefreshWindowSize();
            show = !show;
        }
    }

    public static bool shown { get; protected set; }
    public static bool EnableMobileLogs = false;
    void OnGUI()
    {
        if (!show) {
            // When hidden, the console can still be opened by this button placed half a screen
            // down, but only if EnableMobileLogs is set.
            if (EnableMobileLogs)
            {
                GUILayout.Space(Screen.height / 2);
                if (GUILayout.Button("Open Logs"))
                {
                    show = true;
                    RefreshWindowSize();
                }
            }
            return;
        }
        // The returned rect is stored back, so dragging moves the window between frames.
        windowRect = GUILayout.Window(123456, windowRect, ConsoleWindow, "Console");
    }

	void ConsoleWindow(int windowID)
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);

        // Iterate through the recorded logs.
        for (int i = 0; i < logs.Count; i++) {
            var log = logs[i];

            // Combine identical messages if collapse option is chosen.
            if (collapse && i > 0 && log.message == logs[i - 1].message) {
                continue;
            }

            // Every LogType value has an entry in logTypeColors, so this lookup does not miss.
            GUI.contentColor = logTypeColors[log.type];
            GUILayout.Label(log.message);
            if (log.type == LogType.Exception) GUILayout.Label("   -> "+log.stackTrace);
        }

        GUILayout.EndScrollView();

        // The color is reset so that the last log's color does not tint the stats and controls
        // below.
        GUI.contentColor = Color.white;

        // Display controller status and input detail
        GUILayout.BeginHorizontal();
        GUIStyle style = new GUIStyle(GUI.skin.label);
        style.fontStyle = FontStyle.Bold;
        GUILayout.Label(InputManager.Stats, style);
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
        commandText = GUILayout.TextField(commandText, 250, GUILayout.Width(textFieldWidth));
        if (GUILayout.Button(sendLabel))
        {
            // The command is logged as an Assert, which shows in white and is not filtered out by
            // HandleLog.
            HandleLog(commandText, "No Stack Trace :)", LogType.Assert);
            GameSystem.SendCommand(commandText);
            commandText = "";
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();

        if (GUILayout.Button(clearLabel)) {
            logs.Clear();
        }

        if (GUILayout.Button(closeLabel)) {
            show = false;
        }

        collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));

        GUILayout.EndHorizontal();

        // Allow the window to be dragged by its title bar.
        GUI.DragWindow(titleBarRect);
    }

    public Version version = new Version(1,0,0);
    public struct Log
	{
		public string message;
		public string stackTrace;
		public LogType type;
	}
	public List<Log> logs = new List<Log>();

	void HandleLog(string message, string stackTrace, LogType type)
    {
        if (Debug.isDebugBuild && !Application.isEditor) 
        {
            // In development builds outside the editor, errors and exceptions are not listed, as
            // the Start warning explains.
            if (type == LogType.Exception || type == LogType.Error) return;
        }
        // The list grows with every message; only the Clear button empties it.
        logs.Add(new Log
		{
			message = message,
            stackTrace = stackTrace,
            type = type
		});
    }
}
