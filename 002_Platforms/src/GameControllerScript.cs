using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameControllerScript : MonoBehaviour
{
    public PlayerScript player;
    public Transform playerTransform, cameraTransform, baldiTransform;
    public Collider playerColider;
    public CameraScript cameraScript;
    public BaldiScript baldiScrpt;
    public PrincipalScript principalNPC;
    public Pomp MrsPompNPC;
    public DrReflex DoctorReflex;
    public CheatScript cheatingConsole;
    public HideAndSeekGame HASManager;
    public BaldiTV TV;
    public CaptionsManager CM;
    public FlashlightScript flashlight;
    public GrapplingHook HookManager;

    public GameObject baldi, baldiTutor, crafters, bully, beans, gottaSweep, firstPrize, fifthPrize, playtime, principal, mrsPomp, quarter, bsodaSpray;
    public GameObject hud, map, reticle, cheatConsole, pauseText, exitsR, SpectatingDisplay, MultiplayerEvents, HammerReflex;
    public GameObject bEnding, challengeEnding, cheatedEnding, gEnding, goodEnding, badEnding;
    public GameObject[] itemsActive;
    public NotebookScript[] notebooksActive;

    public AudioSource audioDevice, schoolMusic, learnMusic, tutorBaldi;
    public AudioClip aud_Switch, aud_Whistle, aud_Outage, aud_Hang, aud_Soda, aud_AllNotebooks, aud_NotebookCollect, Crunch, HammerSound_TempVariable;

    public Sprite[] itemSprites;
    public Texture[] itemTextures;
    public RawImage[] itemSlot;
    public TMP_Text itemText, notebookCount, exitCount;
    public TMP_Text[] enableTexts;
    public TMP_Text warning;
    public Animator NotebookIcon, ExitIcon;
    public Gradient colored;
    public Material WhiteWall;
    public Color redColor;

    public int notebooks, maxNotebooks, failedNotebooks, exitsReached, itemSelected, CurrentHammerSlot, Clouds;
    public int[] item = new int[6];
    public bool spoopMode, finaleMode, gamePaused, learningActive, mouseLocked, noclipEnabled, debugMode, infiniteItems;
    public bool Can_UseItems = true, Can_SwitchItemSlots = true, cheatConsoleActive, exitModeCheatActive, lostConnection;
    public float ItemCooldownDuration, TestDuration;
    public string scene, mode, HudVersion;

    public void UpdateNotebookCount() { }
    public void UpdateExitCount() { }
    public void ExitReached() { }
    public void EnableExitMode() { EnableExitMode(true); }
    public void EnableExitMode(bool b) { }
    public void ActivateFinaleMode() { }
    public void ActivateSpoopMode() { }
    public void GetItem(int slot, int item) { }
    public void CollectItem(int item, Vector3 pos) { }
    public void LoseItem(int slot) { }
    public string[] GetItemNames() { return null; }
    public void UseApple() { }
    public void UsePass() { }
    public void BootsOff() { }
    public bool HasHammer() { return false; }
    public void TakeAwayHammer() { }
    public void MagicallyTeleportTheHammerBack() { }
    public void CreateCloud(Vector3 pos) { }
    public void SetAllCharacters(bool state) { }
    public void SetNoclip(bool state) { }
    public void StopNoise() { }
    public void LockMouse() { }
    public void UnlockMouse() { }
    public void PauseGame() { }
    public void UnpauseGame() { }
    public void restartga() { }
    public void ActivateLearningGame() { }
    public void DeactivateLearningGame(GameObject subject) { }
    public void SetLearnMusicStage(int stage) { }
    public AudioClip GetRandomBuzz(bool loud) { return null; }
    public void SetBuzzClip(AudioClip clip) { }
    public void SetGameOverDelay(float delay) { }
    public void Fliparoo() { }
    public void Ban() { }
    public void MoveSlider() { }
    public void SetTextBlack() { }
    public void SetTextWhite() { }
}
