/*
 * Runs an ending sequence in three phases. Start strips out the normal game state (characters,
 * items, fog, HUD background) and builds the navmesh at runtime. FixedUpdate begins phase two once
 * the notebook is no longer up, closing the door and making the friend walk. Update starts the
 * ending music when that door is opened again, and when the player passes z -30 it closes the
 * elevator and runs PhaseThree. PhaseThree fixes the camera, shows timed dialogue, awards an
 * achievement and loads Starter.
 */
using System;
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Unity.AI.Navigation;
using Random = UnityEngine.Random;

#pragma warning disable CS0618, CS0108, CS0168, CS0649
public class GoodEndingScript : MonoBehaviour
{
    public AudioSource audioDevice;
    Vector2 hotSpot = Vector2.zero;
    public DoorScript door;
    [SerializeField]
    NotebookScript Notebook;
    [SerializeField]
    EndingFriend Friend;
    bool initEnding;
    [SerializeField]
    AudioSource ElevatorSource;
    [SerializeField]
    AudioClip ElevatorClose;
    [SerializeField]
    Animator Elevator;
    [SerializeField]
    CameraScript Cam;
    [SerializeField]
    GameObject p;
    [SerializeField]
    AudioClip g;
    bool Phase3;

    bool Phase2;
    PlayerScript player;

    public TMP_Text hudText;
    public GameObject hudScreen;

    public NavMeshSurface Surface;

    public void ShowHudText(string text)
    {
        // Text containing 'Bell Event' is top-aligned, and Regex.Unescape turns escape sequences
        // such as a written \n into real characters.
        hudText.alignment = text.Contains("Bell Event") ? TextAlignmentOptions.Top : TextAlignmentOptions.Center;
        hudText.text = System.Text.RegularExpressions.Regex.Unescape(text);
        hudScreen.SetActive(true);
    }

    public void HideHudText()
    {
        hudScreen.SetActive(false);
        hudText.text = string.Empty;
    }

    [SerializeField]
    Texture2D cursor;

    CursorMode cursorMode;

    public GameObject MobileControls;

    void Start()
    {
        hudText.color = Color.gray;

        // Scene Setup

        Camera.main.fieldOfView = 60;
        // The transform and PlayerScript are both set to the same start point, facing 180 degrees.
        GameObject.Find("Player").transform.position = new Vector3(-754, 4, -55);
        player = GameObject.Find("Player").GetComponent<PlayerScript>();
        player.SetPosition(new Vector3(-754, 4, -55));
        player.SetRotation(Quaternion.Euler(new Vector3(0f, 180f, 0f)));
        player.SetHudOff();

        var gc = FindObjectOfType<GameControllerScript>();
        gc.SetAllCharacters(false);
        gc.EnableExitMode(false);
        gc.GetComponent<AudioSource>().mute = true;
        gc.GetComponent<AudioSource>().Stop();
        gc.StopNoise();
        gc.GetComponent<FogScript>().stopFog = true;

        // Clears item slots 0 to 5.
        for (int i = 0; i < 6; i++)
            gc.LoseItem(i);

        // The HUD panel is reparented under Display and its background image is hidden, while its
        // text can still be shown.
        hudScreen.transform.SetParent(GameObject.Find("Display").transform);
        hudScreen.GetComponent<RawImage>().enabled = false;

        RenderSettings.fog = false;

        // Audio Setup
        if (audioDevice == null)
        {
            audioDevice = gameObject.AddComponent<AudioSource>();
            audioDevice.outputAudioMixerGroup = InputManager.instance == null ? null : InputManager.instance.ASFX;
        }

        audioDevice.PlayOneShot(gc.aud_Switch, 1f);

        // Bakes the navmesh at runtime from the surface's current geometry.
        Surface.BuildNavMesh();
    }

    public void PlayHappyMusic()
    {
        audioDevice.Play();
    }

    void Update()
    {
        // Player

        player.stamina = Phase2 ? 100f : 0f;
        // Speeds and stamina are reassigned every frame, which overrides any other change; stamina
        // stays 0 until phase two and is 100 after it.
        player.walkSpeed = 10f;
        player.runSpeed = 16f;

        // Constant ininEnding bool
        if (Phase2 && !initEnding && door.bDoorOpen)
        {
            // Runs once, because InitEnding sets initEnding, and it needs the door to be opened
            // again after FixedUpdate closed it.
            InitEnding();
        }

        // Trigger close door at real end.
        if (initEnding && player.transform.position.z <= -30f && !Phase3)
        {
            // Phase3 is set first, so the elevator close and the coroutine start only once, even
            // though the player stays beyond z -30.
            Phase3 = true;

            Elevator.SetTrigger("close");

            ElevatorSource.pitch = 0.9f;
            ElevatorSource.PlayOneShotWC(ElevatorClose);

            StartCoroutine(PhaseThree());
        }
    }

    void FixedUpdate()
    {
        // Constant 'got notebooks?' variable and pickup friend
        if (!Phase2 && !Notebook.isUp)
        {
            // bDoorOpen is cleared before closing, so Update's InitEnding check waits for the
            // player to open the door again.
            door.bDoorOpen = false;
            door.inside.sharedMaterial = door.closed;
            door.CloseDoor();
            Phase2 = true;
            Friend.ActivateWalking();
        }
    }

    void InitEnding()
    {
        initEnding = true;
        RenderSettings.ambientLight = Color.gray;
        audioDevice.pitch = 0.5f;
        audioDevice.Play();
    }

    IEnumerator PhaseThree()
    {
        yield return new WaitForSeconds(0.4f);

        // Started by name so that StopCoroutine with the same string can end it later.
        StartCoroutine("UnlockCursors");
        RenderSettings.ambientLight = Color.black;

        if (Camera.main.GetComponentInChildren<FlashlightScript>())
        {
            Camera.main.GetComponentInChildren<FlashlightScript>().gameObject.SetActive(false);
        }

        var Pitch = 0.5f;

        // Pitch rises by one per second from 0.5 and is clamped at 2.1, which gives a ramp of
        // about 1.6 seconds.
        while (Pitch < 2.1f)
        {
            Pitch += Time.deltaTime;

            if (Pitch >= 2.1f)
            {
                Pitch = 2.1f;
            }

            audioDevice.pitch = Pitch;

            yield return null;
        }

        Cursor.SetCursor(null, hotSpot, cursorMode);
        yield return new WaitForSeconds(1f);

        // Peak
        MobileControls.SetActive(false);
        Cam.IgnoreCameraInputs = true;
        Camera.main.transform.position = transform.position + new Vector3(0, Camera.main.transform.position.y, -4);
        Camera.main.transform.rotation = Quaternion.identity;

        // The unlock loop is stopped first; otherwise it would unlock the cursor again at the end
        // of every frame after LockCursor.
        StopCoroutine("UnlockCursors");
        CursorControllerScript.LockCursor();

        p.SetActive(true);

        // The dialogue lines are spaced by fixed waits, 41 seconds in total from p appearing to
        // the cursor being released.
        yield return new WaitForSeconds(6f);
        ShowHudText("So you both aren't who I'm looking for.");
        yield return new WaitForSeconds(5f);
        ShowHudText("Well I don't see any reason for keeping you both here but don't think this is the only time you'll see me.");
        yield return new WaitForSeconds(8f);
        ShowHudText("I plan something for the whole world, being happier on what it's supposed to be.");
        yield return new WaitForSeconds(7f);
        ShowHudText("You both are lucky that'll never happen because I searched the entire world for that.");
        yield return new WaitForSeconds(7f);
        ShowHudText("But that's nothing to forget. I'll not hesitate to come back to this world if that's the last thing I need to do.");
        yield return new WaitForSeconds(8f);
        StartCoroutine("UnlockCursors");
        Cursor.SetCursor(cursor, hotSpot, cursorMode);

        // End
        HideHudText();
        p.SetActive(false);
        ElevatorSource.Stop();
        ElevatorSource.pitch = 0.5f;
        ElevatorSource.volume = 0.3f;
        ElevatorSource.PlayOneShot(g);
        yield return new WaitForSeconds(3f);
        // The achievement is skipped when no AchievementManager exists, and the scene loads either
        // way.
        if (AchievementManager.Instance != null)
        {
            AchievementManager.Instance.Earn(Achievements.SecretEnding, true);
        }
        SceneManager.LoadScene("Starter");
    }

    /// <summary>
    /// Unlocks the cursor at the end of every frame until it is stopped by name or this component
    /// is destroyed.
    /// </summary>
    IEnumerator UnlockCursors()
    {
        while (true)
        {
            CursorControllerScript.UnlockCursor();
            yield return new WaitForEndOfFrame();
        }
    }
}
