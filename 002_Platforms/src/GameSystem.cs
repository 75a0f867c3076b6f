/*
 * Parses developer console commands, passes them to the scene or console handlers, and offers
 * AbortApplication for fatal errors. SendCommand splits a command on single spaces and switches on
 * the first word. It then matches the whole command again, trimmed and lowercased, for the access
 * and set forms; both switches run for every command. shiftString drops the first word, so each
 * handler sees only its own arguments. availableScenes is only printed by 'scene list' and is not
 * checked when a scene is loaded.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class GameSystem
{
    /// <summary>
    /// Entries marked with an asterisk are listed as stable only when added; the asterisk is part
    /// of the printed name.
    /// </summary>
    static string[] availableScenes = new string[] {
        "BusCamping",
        "CampScene",
        "Credits",
        "Farm",
        "FarmCamping",
        "FarmScene",
        "GameOver",
        "GameOver1",
        "GameRestarter",
        "Loading",
        "Logon",
        "MainMenu",
        "MysteryRoom *", // Stable if loaded through this command
        "OptionsMenu",
        "RestartError",
        "SaveSystem *", // Stable if loaded through this command
        "School",
        "School_2",
        "Starter",
        "TestRoom",
        "MM_Connect",
        "MM_Disconnected"
    };

    /// <summary>
    /// Logs a framed error report, then stores the message and code in GameAbortedScript's static
    /// fields so they survive the scene change. Finally it replaces all loaded scenes with
    /// RestartError.
    /// </summary>
    public static void AbortApplication(string message, string errorcode)
    {
        console.error(@"================================================================");
        console.error(@"AN MAJOR ERROR HAS OCCURRED IN THE GAME");
        console.error(@" ");
        console.error(message);
        console.error(@" ");
        console.error(@"This application's process has been abondoned by the error. Please contact support for more info.");
        console.error(@" ");
        console.error(@"ERROR CODE: " + errorcode);
        console.error(@"If this error code continues, please contact support.");
        console.error(@"================================================================");

        GameAbortedScript.errorMsg = message;
        GameAbortedScript.errorCode = errorcode;

        UnityEngine.SceneManagement.SceneManager.LoadScene("RestartError");
    }

    public static void SendCommand(string command)
    {
        // Splitting on a single space keeps empty entries, so doubled spaces produce empty
        // arguments. The result always has at least one element, which keeps shiftString's
        // length-minus-one array valid.
        var splitCommand = command.Split(' ');

        switch (splitCommand[0])
        {
            case "console":
                ConsoleCommand(shiftString(splitCommand));
                break;

            case "scene":
                SceneManage(shiftString(splitCommand));
                break;

            case "window":
            case "screen":
                Debug.Log(string.Format("{0}x{1} {2} Hz (FullScreenMode:{3} IsFullScreen:{4})",
                Screen.width, Screen.height, Screen.currentResolution.refreshRateRatio.value, Screen.fullScreenMode, Screen.fullScreen));
                break;

            // Forces a real access-violation crash of the process through Unity's diagnostics
            // utility.
            case "crash":
                Utils.ForceCrash(ForcedCrashCategory.AccessViolation);
                break;

            case "help":
                Debug.Log("Commands:\n\nconsole - Access to console commands\nscene - Scene Manager");
                break;

            case "easymode":
                Debug.LogError("Easy mode is only available on Android.");
                break;

            // These empty cases only suppress the default error; the second switch below handles
            // these words.
            case "access":
            case "set":
                break;

            default:
                Debug.LogError("The command " + splitCommand[0] + " does not exist. Try typing 'help' for commands.");
                break;
        }

        // Special Cases

        switch (command.Trim().ToLower())
        {
            // The match is against the whole trimmed, lowercased command, so the words must be
            // exact. 'SET MP-PreloadLevels TRUE' matches, but an extra space between words does
            // not.
            case "access register alpha-access":
            case "access register beta-access":
                Debug.LogWarning("There is no beta register access.");
                break;

            case "access unregister beta-access":
            case "access unregister alpha-access":
            case "access unregister":
                // Deletes config.ini under the persistent data path; File.Delete does nothing if
                // the file is absent.
                File.Delete(Application.persistentDataPath + "/config.ini");

                Debug.Log("All beta and alpha access unregistered. Please restart the game to apply changes.");
                break;

            case "set mp-preloadlevels true":
                Settings.SetBool("MP-PreloadLevels", true);

                Debug.Log("Multiplayer levels will be pre-loaded from now on.");
                break;

            case "set mp-preloadlevels false":
                Settings.SetBool("MP-PreloadLevels", false);

                Debug.Log("Multiplayer levels will be loaded at game start from now on.");
                break;
        }
    }

    /// <summary>
    /// Compares by name against every currently loaded scene, not only the active one.
    /// </summary>
    static bool HasSceneLoaded(string scene)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == scene)
                return true;
        }

        return false;
    }

    static void SceneManage(string[] args)
    {
        // Every subcommand, including list and help, is refused while MultiplayerManager reports
        // an active session.
        if (MultiplayerManager.isActive)
        {
            Debug.LogError("Scene Manager isn't available.");
            return;
        }

        // With no arguments the switch gets an empty string and falls through to the default
        // error.
        switch (args.Length > 0 ? args[0] : string.Empty)
        {
            case "load":
                if (args.Length <= 1)
                {
                    Debug.LogError("Please type a scene to load.\n\nExample when unloading all loaded scenes and loading an new scene: 'scene load TestRoom'\nExample when loading an scene when the active scene still loaded: 'scene load OptionsMenu add'");
                    break;
                }

                // Only the second word is used as the scene name, whereas unload joins all
                // remaining words. For example, 'scene load TestRoom add' loads TestRoom
                // additively.
                string sceneName = args[1];

                console.log("Attempting to load scene " + sceneName);

                if (args.Length >= 3 && args[2] == "add")
                {
                    Debug.Log("Loading scene " + sceneName + "...");
                    Debug.Log("Loaded scenes will not unload since you're adding a scene to the scene.");
                    SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                    break;
                }

                Debug.Log("Loading scene " + sceneName + "...");
                Debug.Log("Scene is loading on the background. You can still play the game while the scene is loading.");
                // The default Single mode unloads the current scenes once the new scene has
                // finished loading.
                SceneManager.LoadSceneAsync(sceneName);
                break;

            case "unload":
                if (args.Length <= 1)
                {
                    Debug.LogError("Please type a scene to unload.");
                    break;
                }

                // Joins everything after 'unload', so 'scene unload My Scene' looks for a scene
                // named 'My Scene'.
                string unloadSceneName = string.Join(" ", shiftString(args));

                console.log("Attempting to unload scene " + unloadSceneName);

                // Checked first, so that only loaded scenes reach UnloadSceneAsync.
                if (!HasSceneLoaded(unloadSceneName))
                {
                    Debug.LogWarning("The scene '" + unloadSceneName + "' is not loaded.");
                    break;
                }

                Debug.Log("Unloading scene " + unloadSceneName + "...");

                SceneManager.UnloadSceneAsync(unloadSceneName);

                break;

            case "list":
                Debug.Log("=================== CURRENT LOADED SCENES ===================");

                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    Debug.Log(SceneManager.GetSceneAt(i).name);
                }

                Debug.Log("====================== AVAILABLE SCENES =====================");

                Debug.LogWarning("* Stable only if added a scene");
                
                for (int i = 0; i < availableScenes.Length; i++)
                {
                    Debug.Log(availableScenes[i]);
                }

                break;

            case "help":
                Debug.Log("Scene Commands:");
                Debug.Log("scene list - Lists loaded scenes and available scenes to load.");
                Debug.Log("scene load <scenename> [add]? - Load a scene. add (optional): Adding a scene to the scene instead of unloading all scenes and loading the new scene.");
                Debug.Log("scene unload <loadedscenename> - Unloads a loaded scene.");
                break;

            default:
                Debug.LogError("Unknown scene command. Try typing 'scene help'");
                break;
        }
    }

    /// <summary>
    /// Only 'log' is recognised; any other word, and no words at all, print the usage text.
    /// </summary>
    static void ConsoleCommand(string[] args)
    {
        if (args.Length > 0 && args[0] == "log")
        {
            if (args.Length <= 1)
            {
                Debug.LogError("Please type a message to log to the console. Example: 'console log Hello world!'");
            }

            // Joins the words after 'log' with single spaces, so 'console log Hello world!' logs
            // 'Hello world!'.
            Debug.Log(string.Join(" ", shiftString(args)));
            return;
        }

        Debug.LogError("Console commands currently available are\n\nconsole log <message>");

    }

    /// <summary>
    /// Returns a copy without the first element. An empty input would give a negative array size,
    /// so callers pass arrays with at least one element.
    /// </summary>
    static string[] shiftString(string[] arr)
    {
        string[] newarr = new string[arr.Length - 1];

        for (int i = 0; i < arr.Length - 1; i++)
        {
            newarr[i] = arr[i + 1];
        }

        return newarr;
    }
}
