/*
 * Runs the error screen. It types out a message built from the static code and text in timed
 * steps, and closes the application two minutes after the text is complete. Half the time it swaps
 * in the alternate image, sound and music. While the log console is shown, the buttons are made
 * non-interactable, and the relaunch and quit handlers return early.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameAbortedScript : MonoBehaviour
{
    /// <summary>
    /// Because these are static, they keep any value assigned before this scene loads. The defaults
    /// describe opening the scene directly.
    /// </summary>
    public static string errorCode = "SCENE_MANUAL_LOAD";
    public static string errorMsg = "The scene has been manually loaded. No problems have been found.";
    public static GameAbortedScript instance;
    public CanvasGroup buttons;
    public GameObject button;
    public TMP_Text err_text;

    [Header("Remastered")]
    public GameObject Boink;
    public GameObject Music;
    public Sprite RemasteredImage;
    private void Start()
    {
        instance = this;
        InputManager.StopDisplayingMessages();
        StartCoroutine(ErrorLogging());

        Cursor.lockState = CursorLockMode.Confined;


        if (Random.Range(0.0f, 1.0f) <= 0.5f) // 50% chance of showing the remastered variant
        {
            GameObject.Find("ErrorImage").GetComponent<UnityEngine.UI.Image>().sprite = RemasteredImage;
            Boink.SetActive(true);
            Music.SetActive(true);
            // Disabling this object's own AudioSource stops it playing over the alternate music.
            GetComponent<AudioSource>().enabled = false;
        }
    }
    public IEnumerator ErrorLogging()
    {
        err_text.text = $"ERROR: The application has detected major problems ";
        // Realtime waits keep the text appearing even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.05f);
        err_text.text += $"and the game's process has been abondoned to prevent fatal errors.\n\n";
        yield return new WaitForSecondsRealtime(0.25f);
        err_text.text += $"{errorCode}";
        yield return new WaitForSecondsRealtime(0.16f);
        err_text.text += $"\n\n{errorMsg}";
        yield return new WaitForSecondsRealtime(0.35f);
        err_text.text += $"\n\nIf you see this screen several times, try re-downloading the game. If this happens aga";
        yield return new WaitForSecondsRealtime(0.03f);
        err_text.text += "in, contact LORMEFEN about this issue.";
        yield return new WaitForSecondsRealtime(2);
        err_text.text += " This game will automatically cl";
        yield return new WaitForSecondsRealtime(0.03f);
        err_text.text += "ose in 2 minutes.";
        // Loading another scene first destroys this object, which ends the coroutine before the
        // close.
        yield return new WaitForSecondsRealtime(120);
        ApplicationConfigure.closeApplication();
    }
    void Update()
    {
        // Looks up the console every frame and mirrors its visibility onto the buttons'
        // interactability.
        if (FindObjectOfType<ConsoleTraceInGame>().show)
        {
            buttons.interactable = false;
        }
        else
        {
            buttons.interactable = true;
        }
        // Setting this every frame keeps the cursor visible even if other code hides it.
        Cursor.visible = true;
    }
    public void ShowLog()
    {
        FindObjectOfType<ConsoleTraceInGame>().RefreshWindowSize();
        FindObjectOfType<ConsoleTraceInGame>().show = true;
    }
    public void RelaunchApplication()
    {
        // Guards against clicks while the log window is open, matching the disabled buttons.
        if (FindObjectOfType<ConsoleTraceInGame>().show)
        {
            return;
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameRestarter");
    }
    public void QuitApplication()
    {
        if (FindObjectOfType<ConsoleTraceInGame>().show)
        {
            return;
        }
        ApplicationConfigure.closeApplication();
    }
}
