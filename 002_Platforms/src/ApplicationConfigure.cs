/*
 * Static helpers for quitting and connectivity. CanQuit records whether a quit was requested
 * through this class; closeApplication sets it before calling Application.Quit so that CanQuitApp
 * reads true during shutdown.
 */
using UnityEngine;
using Platforms;
using UnityEngine.Networking;

public class ApplicationConfigure : MonoBehaviour
{
    /// <summary>
    /// So the Program can't quit unnoted.
    /// </summary>
    static bool CanQuit = false;

    public static bool CanQuitApp()
    {
        return CanQuit;
    }

    public static bool IsOffline
    {
        get
        {
            // Reports offline only when Unity sees no network reachability at all; it does not
            // test a specific server.
            return Application.internetReachability == NetworkReachability.NotReachable;
        }
    }

    public void openUrlTo(string url)
    {
        Application.OpenURL(url);
        console.log("Opened URL: " + url);
    }

    /// <summary>
    /// Instance wrapper so the static quit can be bound to a UI event.
    /// </summary>
    public void closeProgram()
    {
        closeApplication();
    }

    public static void closeApplication()
    {
        CanQuit = true;
        Application.Quit();
        if (CurrentDevice.currentPlatform == PFPlatform.standalone)
        {
            CurrentDevice.StopVibrateController();
        }
        console.log("Application quitted.");
    }

    public static void SetCanQuit(bool value)
    {
        CanQuit = value;
    }
}
