/*
 * Shows or hides this object's first child every frame, based on the device's current platform.
 * The anyPlatform flag overrides everything else. Otherwise each enabled per-platform flag is
 * compared with CurrentDevice.currentPlatform, and the first match shows the child. GetChild(0) is
 * called on every path, so the object needs at least one child.
 */
using UnityEngine;
using Platforms;

public class PlatformsVisible : MonoBehaviour
{
    [Header("Visible Buttons")]
    [Tooltip("Visible to all platforms")] public bool anyPlatform = true;

    [Header("Specific Platforms")]
    public bool windows = true;
    public bool macOSX = true;
    public bool linux = true;
    public bool android = true;
    public bool iOS = true;
    public bool xboxOne = true;

    // Update is called once per frame
    void Update()
    {
        if(anyPlatform) { transform.GetChild(0).gameObject.SetActive(true); return; }
        if (windows)
        {
            if (CurrentDevice.currentPlatform == PFPlatform.Windows)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                return;
            }
        }
        if (macOSX)
        {
            if (CurrentDevice.currentPlatform == PFPlatform.MacOSX)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                return;
            }
        }
        if (linux)
        {
            if (CurrentDevice.currentPlatform == PFPlatform.Linux)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                return;
            }
        }
        if (android)
        {
            if (CurrentDevice.currentPlatform == PFPlatform.Android)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                return;
            }
        }
        if (iOS)
        {
            if (CurrentDevice.currentPlatform == PFPlatform.iPhoneOS)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                return;
            }
        }
        if (xboxOne)
        {
            if (CurrentDevice.currentPlatform == PFPlatform.XboxOne)
            {
                transform.GetChild(0).gameObject.SetActive(true);
                return;
            }
        }

        // This line runs when no enabled flag matches, for example with anyPlatform off and
        // android false on an Android device.
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
