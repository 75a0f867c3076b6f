/*
 * Binds the options screen controls to persisted Settings keys. Start loads each stored value into
 * its control and registers a listener that writes changes back. Update keeps the vibration
 * toggle's interactability and listener in step with the current input mode, ties the door caption
 * toggle to the main caption toggle, and closes the overlaid options scene on Escape. DeleteData
 * logs out, removes local coin data and all preferences, then loads the restart scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class SettingsManager : MonoBehaviour
{
    private float timeToVibrate;
    /// <summary>
    /// Cached copy of the persisted VibrateSetupTimes flag: 0 until vibration has been switched on
    /// automatically once, then 1.
    /// </summary>
    private int Times;
    [SerializeField] 
    private Toggle vibrationToggle;

    [SerializeField]
    private Toggle threeDToggle;

    [SerializeField]
    private Toggle optimizer;

    [SerializeField]
    private Toggle debug;

    [SerializeField]
    private Toggle NoYCTP;

    [SerializeField]
    private Toggle IRLTimeDaylight;

    [SerializeField]
    private TMP_Dropdown Distance;

    [SerializeField]
    private Toggle MainCaption;

    [SerializeField]
    private Toggle DoorCaption;
    private void Start()
    {
        // On Distance, optimizer and debug the listener is added before the stored value is
        // loaded. A loaded value that differs from the control's current state fires the listener
        // and is written back, which stores the default on first run.
        if (Distance != null)
        {
            Distance.onValueChanged.AddListener((value) =>
            {
                Settings.SetInt("Distance", value);
            });
            Distance.value = Settings.GetInt("Distance", GameOptimizer.CameraOptimizationDefault);
        }

        optimizer.onValueChanged.AddListener((value) =>
        {
            Settings.SetBool("Optimize", value);
        });
        optimizer.isOn = Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault);

        debug.onValueChanged.AddListener((value) =>
        {
            Settings.SetBool("Debug", value);
        });
        debug.isOn = Settings.GetBool("Debug", false);

        if (NoYCTP != null)
        {
            // In multiplayer with a positive YCTPUsage the session decides. Usage 1 or 2 shows the
            // toggle on, 2 also recolours its graphic, and the toggle is locked with no listener.
            if (MultiplayerManager.isActive && MultiplayerManager.instance.CurrentSettings.YCTPUsage > 0)
            {
                NoYCTP.isOn = MultiplayerManager.instance.CurrentSettings.YCTPUsage >= 1 &&
                              MultiplayerManager.instance.CurrentSettings.YCTPUsage <= 2;

                if (MultiplayerManager.instance.CurrentSettings.YCTPUsage == 2)
                {
                    NoYCTP.graphic.color = new Color(0.2983713f, 0.3320849f, 0.4245283f, 1);
                }

                NoYCTP.interactable = false;
            }
            else
            {
                // Endless mode in a scene whose name starts with School shows the stored choice
                // but locks the toggle.
                if (Settings.GetString("CurrentMode") == "endless" && SceneManager.GetActiveScene().name.StartsWith("School"))
                {
                    NoYCTP.isOn = !Settings.GetBool("NoYCTP", false);
                    NoYCTP.interactable = false;
                }
                else
                {
                    // The toggle is the inverse of the stored NoYCTP key: on means NoYCTP is
                    // false.
                    NoYCTP.isOn = !Settings.GetBool("NoYCTP", false);

                    NoYCTP.onValueChanged.AddListener((value) =>
                    {
                        Settings.SetBool("NoYCTP", !value);
                    });
                }
            }
            
        }
        
        if (IRLTimeDaylight != null)
        {
            // The value is set before the listener is added, so loading it does not write back.
            IRLTimeDaylight.isOn = Settings.GetBool("IRLDaylight", true);
            IRLTimeDaylight.onValueChanged.AddListener((value) =>
            {
                Settings.SetBool("IRLDaylight", value);
            });
        }

        Times = Settings.GetInt("VibrateSetupTimes", 0);

        if (vibrationToggle.gameObject.activeSelf)
        {
            vibrationToggle.onValueChanged.AddListener((value) =>
            {
                Settings.SetBool("Vibrate", value);
            });

            // On first use with a controller, with touch, or with the pad platform disabled,
            // vibration is switched on. The listener is already attached, so true is saved, and
            // VibrateSetupTimes becomes 1 so this happens only once.
            if (Times == 0 && (InputManager.isUsingController || !Platforms.Controller.isEnabled || InputManager.usingTouch))
            {
                Settings.SetInt("VibrateSetupTimes", 1);
                Times = 1;
                vibrationToggle.isOn = true;
                
            }
            else if (InputManager.isUsingController || !Platforms.Controller.isEnabled || InputManager.usingTouch)
            {
                vibrationToggle.isOn = Settings.GetBool("Vibrate", false);
            }
        }

        threeDToggle.isOn = Settings.GetBool("3d movement", false);
        threeDToggle.onValueChanged.AddListener((value) =>
        {
            Settings.SetBool("3d movement", value);
        });
    }

    void Update()
    {
        // Escape unloads the options scene only when it sits on top of another active scene, not
        // when it or the main menu is active.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(SceneManager.GetActiveScene().name != "OptionsMenu")
            {
                if (SceneManager.GetActiveScene().name != "MainMenu")
                {
                    SceneManager.UnloadSceneAsync("OptionsMenu");
                }
            }
        }

        if (DoorCaption != null)
        {
            // Door captions can be changed only while main captions are on; MainCaption must be
            // assigned whenever DoorCaption is.
            DoorCaption.interactable = MainCaption.isOn;
        }

        if (vibrationToggle.gameObject.activeSelf)
        {
            // With neither controller nor touch, runtime listeners are removed while the toggle is
            // still interactable, so this runs once per switch. Forcing it off afterwards is
            // therefore not saved.
            if (!InputManager.isUsingController && !InputManager.usingTouch)
            {
                if (vibrationToggle.interactable)
                {
                    vibrationToggle.onValueChanged.RemoveAllListeners();
                }

                vibrationToggle.interactable = false;

                if (Times == 0)
                {
                    vibrationToggle.isOn = false;
                }
            }
            else
            {
                // In this branch a controller or touch is in use, so only Times decides between
                // the two cases below.
                if (Times == 0 && (InputManager.isUsingController || !Platforms.Controller.isEnabled || InputManager.usingTouch))
                {
                    Settings.SetInt("VibrateSetupTimes", 1);
                    Times = 1;
                    // A listener is re-added only when leaving the locked state, which keeps it to
                    // one registration. On first setup it is added before isOn is set, so the true
                    // is stored.
                    if (!vibrationToggle.interactable)
                    {
                        vibrationToggle.onValueChanged.AddListener((value) =>
                        {
                            Settings.SetBool("Vibrate", value);
                        });
                    }
                    vibrationToggle.isOn = true;

                }
                else if (InputManager.isUsingController || !Platforms.Controller.isEnabled || InputManager.usingTouch)
                {
                    if (!vibrationToggle.interactable)
                    {
                        // The stored value is restored before the listener is attached, so
                        // restoring does not write back.
                        vibrationToggle.isOn = Settings.GetBool("Vibrate", false);
                        vibrationToggle.onValueChanged.AddListener((value) =>
                        {
                            Settings.SetBool("Vibrate", value);
                        });
                    }
                }

                vibrationToggle.interactable = true;
            }
        }
    }

    public void DeleteData() {
        Debug.Log("[Data] The data deletion was confirmed by the user.");

        if (AccountManager.hasInstance() && !string.IsNullOrEmpty(AccountManager.getSessionId())) AccountManager.LogoutSession();
        // Blocks the calling thread for 3000 ms before anything is deleted.
        System.Threading.Thread.Sleep(3000);

        try
        {
            // A failure to delete the coin file is logged and the deletion continues.
            if (System.IO.File.Exists(Application.persistentDataPath + "/Data/CoinData.bin"))
            {
                System.IO.File.Delete(Application.persistentDataPath + "/Data/CoinData.bin");
            }
        }
        catch (System.Exception ex)
        { Debug.LogError("Couldn't delete local coin data: " + ex); }

        PlayerPrefs.DeleteAll();
        // Clearing the cache after DeleteAll keeps Settings.HasKey from reporting deleted keys.
        Settings.Clear();

        Debug.Log("[Data] Data has been deleted.");
        SceneManager.LoadScene("GameRestarter");
    }

    public void VibrateTest(float time)
    {
        timeToVibrate = time;
    }

    public void ConnectPad() {
        Platforms.Controller.EnablePad();
    }
}
