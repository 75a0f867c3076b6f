/*
 * Keeps the display-settings UI in step with the screen and applies the player's choice behind a
 * 15 second confirm-or-revert countdown. The resolution dropdown lists Screen.resolutions plus a
 * final Custom entry, and the FPS dropdown maps indices to frame caps. Save applies the choice
 * through SetScreenResolution, which first records the current screen for RevertScreenChanges.
 * Update runs the countdown until SaveScreenChanges or RevertScreenChanges stops it, and
 * FixedUpdate resyncs the dropdowns whenever the screen changes. Setup is skipped in the MainMenu
 * scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class ApplicationSettings : MonoBehaviour
{
    public GameObject screenWarning;
    public TMP_Text timerText;
    public TMP_Dropdown fullScreenMode;
    public TMP_Dropdown resolulation;

    public TMP_InputField heightField;
    public TMP_InputField widthField;
    public TMP_InputField hzField;
    public TMP_Dropdown FPSDropdown;
    public Toggle VSyncToggle;

    public GameObject customResolution;

    public Resolution[] resolutions;

    int windowX;
    int windowY;
    float revertingTime = 15;
    RefreshRate refreshRate;
    bool warningAppeared = false;
    FullScreenMode lastFullScreenMode;
    int lastScreenWindowX;
    int lastScreenWindowY;
    RefreshRate lastRefreshRate;

    FullScreenMode lastUpdateFullScreenMode = FullScreenMode.FullScreenWindow;
    int lastUpdateHeight = 1280;
    int lastUpdateWidth = 720;
    double lastUpdateHz = 30;

    UnityAction<bool> vsyncListener;
    UnityAction<int> fpsListener;

    private void OnEnable()
    {
        Platforms.CurrentDevice.CheckDevice(true);
        // This table must match the one in GetDropdownValue and the order of the FPS dropdown's
        // options.
        int[] Frames = new int[9] { -1, 30, 60, 90, 120, 144, 240, 360, 480};
        if (this.gameObject.scene.name != "MainMenu")
        {
            // Android gets a fourth mode option; the count check adds it only once, even if
            // OnEnable runs again.
            if(Platforms.CurrentDevice.currentPlatform == Platforms.PFPlatform.android && fullScreenMode.options.Count < 4)
            {
                List<string> resolution = new List<string>() { "Maximized Window" };
                fullScreenMode.AddOptions(resolution);
            }
            RefreshResolutionSettings();
            // With VSync on, the FPS dropdown is locked and captioned VSynced. Turning VSync off
            // restores the caption of the saved frame cap.
            VSyncToggle.onValueChanged.AddListener(vsyncListener = (val) => { InputManager.SetVSync(val); FPSDropdown.interactable = !Settings.GetBool("vsync"); if (Settings.GetBool("vsync")) { FPSDropdown.captionText.text = "VSynced"; } else { FPSDropdown.captionText.text = FPSDropdown.options[GetDropdownValue(Settings.GetInt("frames"))].text; } });
            FPSDropdown.onValueChanged.AddListener(fpsListener = (val) => { InputManager.SetFrameRate(Frames[val]); });
        }
    }

    private void OnDisable()
    {
        if (vsyncListener != null) VSyncToggle.onValueChanged.RemoveListener(vsyncListener);
        if (fpsListener != null) FPSDropdown.onValueChanged.RemoveListener(fpsListener);
        vsyncListener = null;
        fpsListener = null;
    }

    /// <summary>
    /// Finds the index of a frame cap in the table; for example, 144 gives 5, and an unknown value
    /// falls back to 0.
    /// </summary>
    int GetDropdownValue(int frame)
    {
        int[] Frames = new int[9] { -1, 30, 60, 90, 120, 144, 240, 360, 480 };
        int value = 0;
        for (int i = 0; i < Frames.Length; i++)
        {
            if (Frames[i] == frame)
            {
                value = i;
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// Refresh dropdowns on resolution settings.
    /// </summary>
    public void RefreshResolutionSettings()
    {
        if (this.gameObject.scene.name == "MainMenu") return;
        // The WithoutNotify setters update the controls without firing their listeners, so a
        // refresh never writes settings back.
        VSyncToggle.SetIsOnWithoutNotify(Settings.GetBool("vsync"));
        FPSDropdown.SetValueWithoutNotify(GetDropdownValue(Settings.GetInt("frames")));
        FPSDropdown.interactable = !Settings.GetBool("vsync");
        if(Settings.GetBool("vsync"))
        {
            FPSDropdown.captionText.text = "VSynced";
        }

        resolutions = Screen.resolutions;
        resolulation.ClearOptions();
        List<string> options = new List<string>();
        int currentResolutionIndex = 0;
        bool resolutionExist = false;

        for (int i = 0; i < resolutions.Length; i++)
        {
            // The rate is shown to two decimals; for example, 59.94005994 Hz becomes 59.94.
            string val = (Math.Round(resolutions[i].refreshRateRatio.value * 100) / 100).ToString();
            string option = resolutions[i].width.ToString() + " x " + resolutions[i].height.ToString() + " (" + val + " Hz)";
            options.Add(option);
            // Only width and height are compared, and the loop does not stop early, so when one
            // size has several rates the last match is selected.
            if (resolutions[i].width == Screen.width
                && resolutions[i].height == Screen.height)
            {
                currentResolutionIndex = i;
                resolutionExist = true;
            }
        }

        // Custom goes last, so its index equals resolutions.Length; OnResolutionDropdownChange and
        // Save both rely on that.
        options.Add("Custom");

        resolulation.AddOptions(options);

        // A size not in the list selects Custom and fills the fields with the current size and
        // rate.
        if (!resolutionExist)
        {
            resolulation.value = options.Count - 1;

            heightField.text = Screen.height.ToString();
            widthField.text = Screen.width.ToString();
            hzField.text = Screen.currentResolution.refreshRateRatio.value.ToString();
        }
        else
        {
            resolulation.value = currentResolutionIndex;
        }
        resolulation.RefreshShownValue();


        // Mode indices are 0 for fullscreen window or any unlisted mode, 1 exclusive, 2 windowed
        // and 3 maximized. Maximized falls back to 0 when the fourth option was not added.
        switch (Screen.fullScreenMode)
        {
            case FullScreenMode.ExclusiveFullScreen:
                fullScreenMode.value = 1;
                break;
            case FullScreenMode.Windowed:
                fullScreenMode.value = 2;
                break;
            case FullScreenMode.MaximizedWindow:
                fullScreenMode.value = fullScreenMode.options.Count >= 4 ? 3 : 0;
                break;
            default:
                fullScreenMode.value = 0;
                break;
        }
        fullScreenMode.RefreshShownValue();

        // These snapshots let FixedUpdate spot a screen change from any source, including Save or
        // a window resize.
        lastUpdateHeight = Screen.height;
        lastUpdateWidth = Screen.width;
        lastUpdateHz = Screen.currentResolution.refreshRateRatio.value;
        lastUpdateFullScreenMode = Screen.fullScreenMode;
    }

    /// <summary>
    /// Is it custom resolution?
    /// </summary>
    public void OnResolutionDropdownChange()
    {
        if (resolulation.value == resolulation.options.Count - 1)
        {
            customResolution.SetActive(true);
            return;
        }
        customResolution.SetActive(false);
    }

    /// <summary>
    /// Artificially set screen resolution
    /// and with warning option.
    /// </summary>
    /// <param name="x">X coordinates</param>
    /// <param name="y">Y coordinates</param>
    /// <param name="refreshRate">Screen refresh rate</param>
    /// <param name="fullScreenMode">Fullscreen mode</param>
    public void SetScreenResolution(int x, int y, RefreshRate refreshRate, FullScreenMode fullScreenMode)
    {
        // Each call overwrites the saved values with the screen as it is now, before the new
        // resolution applies.
        lastScreenWindowX = Screen.width;
        lastScreenWindowY = Screen.height;
        lastFullScreenMode = Screen.fullScreenMode;
        lastRefreshRate = Screen.currentResolution.refreshRateRatio;

        Screen.SetResolution(x, y, fullScreenMode, refreshRate);

        // The flag starts the countdown in Update; the panel is shown here only when no countdown
        // is already running.
        if (!warningAppeared)
        {
            warningAppeared = true;
            screenWarning.SetActive(true);
        }
    }

    void Update()
    {
        if (warningAppeared) 
        {
            revertingTime -= Time.unscaledDeltaTime;
            // The seconds shown round up; for example, 14.2 left reads 15.
            timerText.text = "Reverting changes in " + Mathf.CeilToInt(revertingTime);
        }
        if (warningAppeared && revertingTime <= 0)
        {
            warningAppeared = false;
            revertingTime = 15;
            RevertScreenChanges();
        }
    }

    private void FixedUpdate()
    {
        // Polled at the physics rate: any change of mode, size or refresh rate rebuilds the
        // dropdowns and the snapshots.
        if(Screen.fullScreenMode != lastUpdateFullScreenMode)
        {
            RefreshResolutionSettings();
        }
        if(Screen.height != lastUpdateHeight || Screen.width != lastUpdateWidth || Screen.currentResolution.refreshRateRatio.value != lastUpdateHz)
        {
            RefreshResolutionSettings();
        }
    }

    /// <summary>
    /// Revert current resolution settings.
    /// </summary>
    public void RevertScreenChanges()
    {
        warningAppeared = false;
        revertingTime = 15;
        screenWarning.SetActive(false);
        // Restores the size, mode and rate recorded before the last change, then resyncs the
        // dropdowns.
        Screen.SetResolution(lastScreenWindowX, lastScreenWindowY, lastFullScreenMode, lastRefreshRate);
        RefreshResolutionSettings();
    }

    /// <summary>
    /// Keep the artificially set screen resolution.
    /// </summary>
    public void SaveScreenChanges()
    {
        warningAppeared = false;
        revertingTime = 15;
        screenWarning.SetActive(false);
        ChangeSettings();
    }

    public void SetResolutionIndex(int index)
    {

    }

    public void Save()
    {
        // Setting the flag here starts the countdown and skips the first-call branch in
        // SetScreenResolution. The panel is therefore shown by the SetActive after that call.
        warningAppeared = true;

        // The last option, Custom, reads the input fields; int.Parse and double.Parse throw on
        // text that is not a number.
        if (resolulation.value == resolutions.Length)
        {
            windowY = int.Parse(heightField.text);
            windowX = int.Parse(widthField.text);
            // The rate becomes a fraction over one million; for example, 59.94 gives
            // 59940000/1000000. Rounding as a decimal keeps the numerator a whole number, and a
            // negative or too-large rate throws OverflowException on the uint cast.
            uint num = (uint)(Math.Round((decimal)double.Parse(hzField.text), 6) * 1000000);
            uint val = 1000000;
            refreshRate = new RefreshRate()
            {
                numerator = num,
                denominator = val
            };
        }
        else
        {
            windowX = resolutions[resolulation.value].width;
            windowY = resolutions[resolulation.value].height;
            refreshRate = resolutions[resolulation.value].refreshRateRatio;
        }

        FullScreenMode fullScreenMode;

        // The mode is chosen by the option's label, not its index, so these strings must match the
        // dropdown texts; any other label gives FullScreenWindow.
        switch (this.fullScreenMode.options[this.fullScreenMode.value].text)
        {
            case "Exclusive Fullscreen":
                fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                break;
            case "Resizeable Window":
                fullScreenMode = FullScreenMode.Windowed;
                break;
            case "Maximized Window":
                // Not recommended for android devices.
                fullScreenMode = FullScreenMode.MaximizedWindow;
                break;
            default:
                fullScreenMode = FullScreenMode.FullScreenWindow;
                break;
        }

        SetScreenResolution(windowX, windowY, refreshRate, fullScreenMode);
        screenWarning.SetActive(true);
    }

    void ChangeSettings()
    {

    }
}
