/*
 * Shows the result of a hide-and-seek round. The static fields are filled by HideAndSeekGame
 * before this scene loads. Start unlocks the cursor, deletes the stored role so the next round
 * rolls a new one, shows the text and swaps to the Continue button after the final round. Each
 * button handler closes the animator, waits 2 seconds through DelayFunction, and then either loads
 * a scene or shows the win or lose screen.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class RoundResults : MonoBehaviour
{
    public static string textToInput;
    public static bool playerWin;
    public static bool roundMaxed;
    public TMP_Text screenText;
    public Animator anim;
    public GameObject WinScreen;
    public GameObject LoseScreen;
    public TMP_Text PleaseWait;
    public GameObject NextRoundButtons;
    public GameObject ContinueButton;
    void Start() {
        CursorControllerScript.UnlockCursor();
        PlayerPrefs.DeleteKey("HAS_HOS");
        anim.SetBool("o",true);
        screenText.text = textToInput;
        if (roundMaxed) {
            NextRoundButtons.SetActive(false);
            ContinueButton.SetActive(true);
        }
    }
    public void MainMenu() {
        anim.SetBool("o",false);
        StartCoroutine(DelayFunction(delegate() {
        StartCoroutine(LoadScene("Starter"));
        PleaseWait.gameObject.SetActive(true);
        }));
    }

    public void NextRound() {
        anim.SetBool("o",false);
        StartCoroutine(DelayFunction(delegate() {
        // Reloads whichever mode is stored under "ModeSelected", falling back to "School".
        StartCoroutine(LoadScene(Settings.GetString("ModeSelected", "School")));
        PleaseWait.gameObject.SetActive(true);
        }));
    }
    public void Continue() {
        anim.SetBool("o",false);
        StartCoroutine(DelayFunction(delegate() {
        WinScreen.SetActive(playerWin);
        LoseScreen.SetActive(playerWin == false);
        }));
    }
    public IEnumerator DelayFunction(UnityAction action)
    {
        yield return new WaitForSeconds(2f);
        action();
    }
    /// <summary>
    /// Unless "SkipUpdatesAndGaps" is set, this adds short real-time pauses and holds scene
    /// activation. While activation is held, Unity's progress stops at 0.9, so dividing by 0.9 maps
    /// that point to 100%: for example, 0.45 shows 50%. Activation is released only after the final
    /// text.
    /// </summary>
    public IEnumerator LoadScene(string sceneName)
    {
        PleaseWait.text = "Please Wait";
        if (!Settings.GetBool("SkipUpdatesAndGaps", false))
        {
            yield return new WaitForSecondsRealtime(1f);
        }
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        if (!Settings.GetBool("SkipUpdatesAndGaps", false))
        {
            operation.allowSceneActivation = false;
        }
        float progress = Mathf.Clamp01(operation.progress / 0.9f);
        PleaseWait.text = "Loading (" + progress.ToString() + "%)";
        while (progress < 1)
        {
            progress = Mathf.Clamp01(operation.progress / 0.9f);
            PleaseWait.text = "Loading (" + Mathf.CeilToInt(progress * 100).ToString() + "%)";
            yield return null;
        }
        if (!Settings.GetBool("SkipUpdatesAndGaps", false))
        {
            yield return new WaitForSecondsRealtime(0.07f);
        }
        PleaseWait.text = SceneLoader.GetRandomText();
        if (!Settings.GetBool("SkipUpdatesAndGaps", false))
        {
            yield return new WaitForSecondsRealtime(0.08f);
        }
        operation.allowSceneActivation = true;
    }
}
