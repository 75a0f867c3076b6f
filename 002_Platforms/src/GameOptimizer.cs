/*
 * Switches between three floor objects by the height of the CameraScript object, so that only the
 * floor for the current height band stays active. This runs only when the "Optimize" setting is
 * on, and that setting defaults to OptimizationDefault. Awake reads the setting, finds the
 * CameraScript transform and runs Update once; Update then rechecks every frame, and ForceUpdate
 * applies the same rules to a height passed in. The floor field remembers the last chosen band, so
 * a band's SetActive calls run once on entering it rather than every frame. While a BirthdayBash
 * instance exists, the banding is skipped and floors one and two are kept on.
 */
using UnityEngine;
using System;

#pragma warning disable 0649

public class GameOptimizer : MonoBehaviour
{   
    public GameObject Floor1, Floor2, Floor3;

    private int floor = 1;

    public static int CameraOptimizationDefault => 3;

    /// <summary>
    /// True when any one of three checks holds: the platform is iOS or Android, a known battery
    /// level is at or below 20% but above zero, or the memory and OS test below flags the machine.
    /// </summary>
    public static bool OptimizationDefault
    {
        get
        {
            // Optimize = MobileDevice(iOS or Android)? TRUE : FALSE;

            bool mobileDevice =
                 Platforms.CurrentDevice.currentPlatform == Platforms.PFPlatform.Ios
                || Platforms.CurrentDevice.currentPlatform == Platforms.PFPlatform.Android;

            // Battery saver

            var batteryALow = false;

            // When the battery status is unknown, the level is not read and batteryALow stays
            // false.
            if (SystemInfo.batteryStatus != BatteryStatus.Unknown)
            {
                // Optimize = BatterylessThan20% AND BatteryValueMoreThanZero? TRUE : FALSE;
                batteryALow = SystemInfo.batteryLevel <= 0.2f && SystemInfo.batteryLevel > 0f;
            }

            var needOptimization = false;

            // systemMemorySize is in megabytes, so 10000 or less flags the device; an exception
            // thrown here is swallowed and leaves needOptimization false.
            try
            {
                if (SystemInfo.systemMemorySize <= 10000)
                {
                    needOptimization = true;
                }
                else if (!SystemInfo.operatingSystem.Contains("X"))
                {
                    needOptimization = true;
                }
            }
            catch (Exception) { }

            // If any match, optimize.

            return needOptimization || batteryALow || mobileDevice;
        }
    }

    Transform player;

    /// <summary>
    /// player must be assigned before the direct Update call, because Update reads player.position.
    /// floor is then set to 99 so the floor-2 and floor-1 branches both see a change; for example,
    /// a start height of 10 fails the floor-3 test, is below 20, and 99 is above 1, so floor 1 is
    /// enabled.
    /// </summary>
    void Awake()
    {
        // Destroy the game optimizer if disabled.

        if (!Settings.GetBool("Optimize", OptimizationDefault))
        {
            // Only this component is removed, so Update never runs and the three floors keep
            // whatever active state the scene gave them.
            DestroyImmediate(this);
            return;
        }

        // Get the transform (player).

        player = FindObjectOfType<CameraScript>().transform;

        // Set the floor.
        
        floor = 99;

        // Start optimization.

        Update();
    }

    /// <summary>
    /// Uses the same banding as Update, but for a height supplied by the caller: below 20 is floor
    /// 1, from 20 up to 40 is floor 2, and 40 or above is floor 3.
    /// </summary>
    public void ForceUpdate(float Y)
    {
        if (BirthdayBash.Instance == null) {
            // The floor < 3 guard makes floor 3's SetActive calls run once; moving down from floor
            // 3 is handled by the later branches.
            if (Y >= 40f && floor < 3)
            {
                floor = 3;

                Floor1.SetActive(false);
                Floor2.SetActive(false);
                Floor3.SetActive(true);
            }
            else if (Y >= 20f && Y < 40f)
            {
                if (floor == 2)
                    return;

                floor = 2;

                Floor1.SetActive(false);
                Floor2.SetActive(true);
                Floor3.SetActive(false);
            }
            else if (floor > 1 && Y < 20f)
            {
                floor = 1;

                Floor1.SetActive(true);
                Floor2.SetActive(false);
                Floor3.SetActive(false);
            }
        } else {
            // While the event exists these states are reapplied on every call and floor is left
            // unchanged, so banding resumes from the stored floor once Instance is null again.
            Floor1.SetActive(true);
            Floor2.SetActive(true);
            Floor3.SetActive(BirthdayBash.Instance.glitchActive);
        }
    }

    void Update()
    {
        // Applies the same rules as ForceUpdate each frame, using the current height of the
        // CameraScript transform.
        if (BirthdayBash.Instance == null) {
            if (player.position.y >= 40f && floor < 3)
            {
                floor = 3;

                Floor1.SetActive(false);
                Floor2.SetActive(false);
                Floor3.SetActive(true);
            }
            else if (player.position.y >= 20f && player.position.y < 40f)
            {
                if (floor == 2)
                    return;

                floor = 2;

                Floor1.SetActive(false);
                Floor2.SetActive(true);
                Floor3.SetActive(false);
            }
            else if (floor > 1 && player.position.y < 20f)
            {
                floor = 1;

                Floor1.SetActive(true);
                Floor2.SetActive(false);
                Floor3.SetActive(false);
            }
        } else {
            Floor1.SetActive(true);
            Floor2.SetActive(true);
            Floor3.SetActive(BirthdayBash.Instance.glitchActive);
        }
    }
}
