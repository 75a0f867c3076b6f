/*
 * Runs the main menu. Start clears per-round keys, locks the menu buttons, starts the looping
 * music and uses stored settings to decide whether the mode-select screen must open. Update counts
 * down a short timer: the first time it plays the closing sound and a delayed buzzer, and when the
 * timer ends it either opens mode selection or enables the buttons. Each Choose… method writes
 * ModeSelected, CurrentMode and ModeType to Settings, points sceneLoadAwake at the target scene
 * and hides the screen, and the modeSelected flag makes Update re-enable the buttons once the 0.5
 * s timer runs out. A coroutine asks the server whether multiplayer is offered and puts its answer
 * in the multiplayer hover text.
 */
using System.Collections;
using System.Threading;
using MidiPlayerTK;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using PitStop;

public class StarterScript : MonoBehaviour
{
    public Button mainMenuButton;
    public Button newGameMode;
    public Button playButton;
    public GameObject NULLBG;

    /// <summary>
    /// Set in Start when mode selection must open after the intro; Escape closes the screen only
    /// while it is true.
    /// </summary>
    bool chooseMode = false;
    bool isInteractable;
    bool goingToPlay;
    bool introPlayed;
    /// <summary>
    /// Seconds left before Update acts: 1.2 for the intro, 0.5 after a mode is picked or Escape is
    /// pressed.
    /// </summary>
    float animationTime;
    AudioSource audioDevice = null;
    public AudioClip aud_loop;
    public AudioClip aud_open;
    public AudioClip aud_close;
    public AudioClip aud_buzz;
    public Animator animator;
    public Animator buttonAnim;
    public GameObject mainModes;
    public GameObject eventModes;
    public GameObject SHHModes;
    public GameObject SHHReal;
    [SerializeField] private GameObject SHHAbort;
    /// <summary>
    /// Never reset, so the close and buzzer sounds play only on the first countdown of this
    /// component.
    /// </summary>
    bool elevatorPlayed;
    public SceneLoadAwake sceneLoadAwake;
    public Button multiplayerButton;

    public Button SaveSystem;
    public HoverText hoverText;
    /// <summary>
    /// Static, so it keeps its value when the menu scene loads again in the same run; the abort
    /// screen forces mode selection only the first time.
    /// </summary>
    static bool HasKnowledged;
    [SerializeField] TMP_Text AttemptsText;
    public GameObject ModeSelectScreen;
    bool modeSelected;
    public Animator slider;

    void DeleteKey(string key)
    {
        Settings.DeleteKey(key);
    }

    public void OpenSaves()
    {
        SceneManager.LoadSceneAsync("SaveSystem", LoadSceneMode.Additive); // abre una nueva escena encima de la actual
    }

    public void OnPressButton(Button button)
    {
        button.onClick.Invoke();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (SaveSystem != null)
        {
            SaveSystem.onClick.AddListener(OpenSaves);
        }

        // Multiplayer stays locked until CheckMultiplayerCompatibility gets a 200 reply;
        // hoverText.texts[5] is that button's hover text.
        multiplayerButton.interactable = false;
        hoverText.texts[5] = "Currently checking compatibility";

        if (Settings.HasKey("ModeSelected"))
        {
            sceneLoadAwake.sceneName = Settings.GetString("ModeSelected");
        }

        // These keys are removed on every menu load, so values from the last round never carry
        // into the next.
        DeleteKey("HAS_Rounds");
        DeleteKey("HAS_MRounds");
        DeleteKey("HAS_BWins");
        DeleteKey("HAS_PWins");
        DeleteKey("HAS_KNH");
        DeleteKey("HAS_HOS");
        DeleteKey("Save");
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        mainMenuButton.interactable = false;
        SaveSystem.interactable = false;
        // The saves button is shown only when the Saves folder holds at least one file (see
        // HasSaves).
        SaveSystem.gameObject.SetActive(HasSaves());
        newGameMode.interactable = false;
        if (playButton != null)
        {
            playButton.interactable = false;
        }

        // The music source is added to the parent object and is routed to the music mixer group
        // only when InputManager.instance exists.
        audioDevice = gameObject.transform.parent.gameObject.AddComponent<AudioSource>();
        audioDevice.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.AMusic : null;
        audioDevice.gameObject.AddComponent<AudioSourceSpeed>();
        animationTime = 1.2f;

        if (Settings.GetInt("NULL_FirstTime") > 0)
        {
            if (Settings.GetString("ModeType") != "NULL")
            {
                chooseMode = true;
            }
            mainModes.SetActive(false);
            SHHModes.SetActive(true);
            // With fewer than 3 attempts, the slider is made invisible and ignores clicks and
            // raycasts through a CanvasGroup, even though Update later activates it.
            if (NullScript.Attempts < 3)
            {
                var cg = slider.gameObject.AddComponent<CanvasGroup>();
                cg.alpha = 0f;

                cg.interactable = false;
                cg.blocksRaycasts = false;
            }
            // Abort is offered once the stored flag is set or after 5 attempts; the flag is saved,
            // so the offer remains on later loads.
            if (Settings.GetBool("NULL_AbortAvailable") || NullScript.Attempts >= 5)
            {
                if (!HasKnowledged) { chooseMode = true; HasKnowledged = true; }
                Settings.SetBool("NULL_AbortAvailable", true);
                SHHModes.SetActive(false);
                SHHAbort.SetActive(true);
                AttemptsText.text = NullScript.Attempts.ToString() + " attempts today";
            }
        }
        audioDevice.clip = aud_loop;
        audioDevice.loop = true;
        audioDevice.Play();
        // If no mode was ever confirmed, selection is forced, whatever the branch above decided.
        if (!Settings.GetBool("ModeChoosen"))
        {
            chooseMode = true;
        }
        StartCoroutine(CheckMultiplayerCompatibility());
        if (AchievementManager.Instance != null)
        {
            // SHHReal is shown only when achievement 17 has been earned.
            if (AchievementManager.Instance.HasEarned(17))
            {
                SHHReal.SetActive(true);
            }
        }
    }

    public void AbortNullStyle()
    {
        // Setting NULL_FirstTime to 0 makes Start skip the whole NULL branch on the next load.
        Settings.SetInt("NULL_FirstTime", 0);
        Settings.DeleteKey("NULL_AbortAvailable");
        InputManager.DisplayEvent("NULL Style has been aborted", Color.red, 5, null, "OK");
    }

    /// <summary>
    /// Outcomes: offline → message, no request; connection error → the error text, with its own
    /// message for SSL failures; 404 → fixed message; any other non-200 → server body; 200 → button
    /// enabled and body shown.
    /// </summary>
    IEnumerator CheckMultiplayerCompatibility()
    {
        if (ApplicationConfigure.IsOffline)
        {
            hoverText.texts[5] = "You are currently offline. Could you even play multiplayer while offline?";
            yield break;
        }
        using UnityWebRequest check = UnityWebRequest.Get($"{InputManager.siteRequestUrl}multiplayerCompatible?v={VersionInput.currentVersion}&d={Platforms.CurrentDevice.currentPlatform.ToString().ToLower()}");
        check.SetRequestHeader("Accept", "text/plain");
        yield return check.SendWebRequest();
        // Only connection errors are handled here; other failed requests fall through to the
        // status-code checks.
        if (check.result == UnityWebRequest.Result.ConnectionError)
        {
            if (check.error.Contains("SSL connection", System.StringComparison.OrdinalIgnoreCase))
            {
                hoverText.texts[5] = "Your device may not support our servers. See bit.ly/SSLConnection for details.";
                yield break;
            }
            hoverText.texts[5] = check.error;
            yield break;
        }
        if (check.responseCode == 404)
        {
            hoverText.texts[5] = "Whoa there, something's definitely wrong in our part. Please report this bug in the comments.";
            yield break;
        }
        if (check.responseCode != 200)
        {
            hoverText.texts[5] = check.downloadHandler.text;
            yield break;
        }
        multiplayerButton.interactable = true;
        hoverText.texts[5] = check.downloadHandler.text;
    }

    // Update is called once per frame
    void Update()
    {
        // Escape works like picking a mode, but nothing is written to Settings, so the previous
        // destination stays.
        if (Input.GetKeyDown(KeyCode.Escape) && introPlayed == true && chooseMode == true)
        {
            animator.SetBool("ScreenOpened", false);
            T_Hide();
            animationTime = 0.5f;
            chooseMode = false;
            modeSelected = true;
        }

        if (animationTime > 0)
        {
            animationTime -= Time.deltaTime;

            // Buzzer: a temporary object starts aud_buzz after 0.9 s and is destroyed 0.9 s plus
            // the clip length later, when the clip has finished.
            if (!elevatorPlayed)
            {
                elevatorPlayed = true;


                audioDevice.PlayOneShot(aud_close, 1);

                GameObject adbase = new GameObject("Audio Buzzer");
                ad = adbase.AddComponent<AudioSource>();
                ad.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ASFX : null;
                adbase.AddComponent<AudioSourceSpeed>();
                ad.clip = aud_buzz;
                ad.PlayDelayed(0.9f);
                Destroy(adbase, 0.9f + aud_buzz.length);
            }
        }
        else if (introPlayed == false)
        {
            introPlayed = true;
            if (slider != null)
            {
                slider.gameObject.SetActive(true);
            }
            if (chooseMode)
            {
                ChooseMode();
            }
            else
            {
                SetInteractableButton(true);
            }
        }
        else if (modeSelected)
        {
            modeSelected = false;
            SetInteractableButton(true);
        }
    }
    AudioSource ad;

    void AudDelay()
    {
        ad.Play();
    }

    /// <summary>
    /// Only files directly in Saves count; an empty folder or one with only subfolders gives false.
    /// </summary>
    public bool HasSaves()
    {
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Saves"))
        {
            return false;
        }
        return System.IO.Directory.GetFiles(Application.persistentDataPath + "/Saves").Length != 0;
    }

    public void ClearSavedSlots()
    {
        Settings.DeleteKey("ItemSaved0");
        Settings.DeleteKey("ItemSaved1");
        Settings.DeleteKey("ItemSaved2");
        Settings.DeleteKey("ItemSaved3");
        Settings.DeleteKey("ItemSaved4");
        Settings.DeleteKey("ItemSaved5");
    }

    /// <summary>
    /// Clearing ModeSelected and ModeChoosen means that if the menu reloads before a pick, Start
    /// forces selection again.
    /// </summary>
    public void ChooseMode()
    {
        chooseMode = true;

        Settings.DeleteKey("MazeRandom");
        Settings.DeleteKey("ModeSelected");
        Settings.SetBool("ModeChoosen", false);
        animator.SetBool("ScreenOpened", true);
        T_Show();

        SetInteractableButton(false);
    }

    //@Added to delay the showing of the "ChooseMode" screen

    public void T_Hide()
    {
        if (showRoutine != null) StopCoroutine(showRoutine);
        StartCoroutine(TT_Hide());
    }

    /// <summary>
    /// Alpha falls at 2.5 per second, so a full fade takes about 0.4 s; ModeSelectScreen needs a
    /// CanvasGroup.
    /// </summary>
    IEnumerator TT_Hide()
    {
        float visibility = 1f;

        while (visibility > 0)
        {
            visibility -= Time.deltaTime * 2.5f;
            if (visibility < 0)
            {
                visibility = 0;
            }

            ModeSelectScreen.GetComponent<CanvasGroup>().alpha = visibility;

            yield return null;
        }
        ModeSelectScreen.SetActive(false);
    }

    public void T_Show()
    {
        showRoutine = StartCoroutine(TT_Show());
    }

    Coroutine showRoutine;
    bool ShownFirst;

    /// <summary>
    /// Waits 1.75 s the first time and 1 s after that, then fades in over about 0.4 s.
    /// </summary>
    IEnumerator TT_Show()
    {
        yield return new WaitForSeconds(ShownFirst ? 1f : 1.75f);
        ShownFirst = true;
        ModeSelectScreen.SetActive(true);
        float visibility = 0f;

        while (visibility < 1f)
        {
            visibility += Time.deltaTime * 2.5f;
            if (visibility >= 1)
            {
                visibility = 1;
            }

            ModeSelectScreen.GetComponent<CanvasGroup>().alpha = visibility;

            yield return null;
        }
    }

    /// <summary>
    /// The buttons are always set, but the "up" animation is skipped when enabling while
    /// ModeSelected is empty, so the play button stays down until a destination exists.
    /// </summary>
    public void SetInteractableButton(bool interactable)
    {
        mainMenuButton.interactable = interactable;
        SaveSystem.interactable = interactable;
        newGameMode.interactable = interactable;
        isInteractable = interactable;

        // @fixes null arg str selected
        if (Settings.GetString("ModeSelected") == string.Empty && interactable == true) return;
        buttonAnim.SetBool("up", interactable);
    }

    /// <summary>
    /// Ignored unless the buttons are enabled. The slider plays "s2" when its anchored x is at or
    /// right of 0 and "s1" otherwise.
    /// </summary>
    public void Play()
    {
        if (!isInteractable)
        {
            return;
        }

        if (slider == null)
        {
            slider = GameObject.Find("CollectedItems").GetComponent<Animator>();
        }

        if (slider.GetComponent<RectTransform>().anchoredPosition.x >= 0)
        {
            slider.SetTrigger("s2");
        }
        else
        {
            slider.SetTrigger("s1");
        }

        buttonAnim.SetTrigger("push");
        audioDevice.PlayOneShot(aud_open, 1);


        mainMenuButton.interactable = false;
        SaveSystem.interactable = false;
        newGameMode.interactable = false;
        isInteractable = false;
        animator.SetTrigger("start");
        // A first NULL round gets an extra delayed step 0.7 s after start.
        if (Settings.GetString("ModeType") == "NULL" && Settings.GetInt("NULL_FirstTime") == 1)
        {
            Invoke("StartDelay", 0.7f);
        }
    }

    /// <summary>
    /// Stops the music. It waits 1000 ms only when NULL_Discovery was already set and
    /// SkipUpdatesAndGaps is on; otherwise it waits 10000–14999 ms (the int Range excludes the
    /// top). Invoke calls this on the main thread, so the game holds for that time. It then marks
    /// NULL_FirstTime as 2 and shows NULLBG.
    /// </summary>
    void StartDelay()
    {
        audioDevice.Stop();
        bool FuckTime = Settings.GetBool("NULL_Discovery", false) ? Settings.GetBool("SkipUpdatesAndGaps", false) : false;
        Settings.SetBool("NULL_Discovery", true);
        Thread.Sleep(FuckTime ? 1000 : Random.Range(10000, 15000));
        Settings.SetInt("NULL_FirstTime", 2);
        animator.SetBool("instant", true);
        NULLBG.SetActive(true);
    }

    //Mode Selection

    public void ChooseModeToPlay(string modeScene)
    {
        // Sets the destination directly; CurrentMode and ModeType stay as they were.
        Settings.SetBool("ModeChoosen", true);
        Settings.SetString("ModeSelected", modeScene);
        sceneLoadAwake.sceneName = modeScene;
        animator.SetBool("ScreenOpened", false);
        T_Hide();
        animationTime = 0.5f;
        chooseMode = false;
        modeSelected = true;
    }

    //if seed is random or not
    public void SetRandom(bool value)
    {
        Settings.SetBool("MazeRandom", value);
    }

    public void SelectFarmingMode(string text)
    {
        Settings.SetString("FarmMode", text);
    }

    public void SelectSeed(TMP_InputField field)
    {
    }

    /// <summary>
    /// The default "School" is the standard destination; passing another scene name (for example
    /// "School_2") starts endless mode there.
    /// </summary>
    public void ChooseEndlessModeToPlay(string Scene = "School")
    {
        // @Mod: Now it can play From School to Grand Opening!
        Settings.SetBool("ModeChoosen", true);
        Settings.SetString("ModeSelected", Scene);
        sceneLoadAwake.sceneName = Scene;
        Settings.SetString("CurrentMode", "endless");
        Settings.SetString("ModeType", "Normal");
        animator.SetBool("ScreenOpened", false);
        T_Hide();
        animationTime = 0.5f;
        chooseMode = false;
        modeSelected = true;
    }

    public void ChooseEventMode()
    {
    }

    /// <summary>
    /// "HAS" maps to hideAndSeekGame with type Normal. "Multiplayer" is stored as a story type but
    /// redirects the scene to MM_Connect.
    /// </summary>
    public void ChooseStoryMode(string type)
    {
        Settings.SetBool("ModeChoosen", true);
        Settings.SetString("ModeSelected", "School");
        sceneLoadAwake.sceneName = "School";
        if (type != "HAS")
        {
            Settings.SetString("CurrentMode", "story");
            Settings.SetString("ModeType", type);
        }
        else
        {
            Settings.SetString("CurrentMode", "hideAndSeekGame");
            Settings.SetString("ModeType", "Normal");
        }
        if (type == "Multiplayer")
        {
            sceneLoadAwake.sceneName = "MM_Connect";
            Settings.SetString("ModeSelected", "MM_Connect");
        }
        animator.SetBool("ScreenOpened", false);
        T_Hide();
        animationTime = 0.5f;
        chooseMode = false;
        modeSelected = true;
    }
    /// <summary>
    /// Same as ChooseStoryMode with School_2 as the destination, except it has no multiplayer
    /// redirect.
    /// </summary>
    public void ChooseStoryModeNEW(string type)
    {
        Settings.SetBool("ModeChoosen", true);
        Settings.SetString("ModeSelected", "School_2");
        sceneLoadAwake.sceneName = "School_2";
        if (type != "HAS")
        {
            Settings.SetString("CurrentMode", "story");
            Settings.SetString("ModeType", type);
        }
        else
        {
            Settings.SetString("CurrentMode", "hideAndSeekGame");
            Settings.SetString("ModeType", "Normal");
        }
        animator.SetBool("ScreenOpened", false);
        T_Hide();
        animationTime = 0.5f;
        chooseMode = false;
        modeSelected = true;
    }

    class CompatibilityResponse
    {
        public bool available;
        public string message;
    }
}
