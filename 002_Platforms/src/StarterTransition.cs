/*
 * Fades the screen out and loads the Starter scene. Awake starts an async load held before
 * activation and freezes game time. Two coroutines run on unscaled time: one fades every audio
 * source to silence, the other fades in the background, allows activation, then fades in the
 * loading panel and updates the progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StarterTransition : MonoBehaviour
{
    public CanvasGroup BG;
    public CanvasGroup LoadingBG;
    public Slider _Slider;
    public TMP_Text Progress;
    AsyncOperation Operation;
    public float TransitionTime;

    private void Awake()
    {
        // With SkipUpdatesAndGaps on, Starter loads at once with no fade.
        if (Settings.GetBool("SkipUpdatesAndGaps", false)) { SceneManager.LoadScene("Starter"); return; }
        Operation = SceneManager.LoadSceneAsync("Starter");
        Operation.allowSceneActivation = false;
        // Time is frozen, so every wait below uses unscaled or realtime timing.
        Time.timeScale = 0;
        StartCoroutine(FadeAllAudioDown());
        StartCoroutine(FadeBGToRed());
    }

    IEnumerator FadeBGToRed()
    {
        float time = 0;
        while (time < TransitionTime)
        {
            time += Time.unscaledDeltaTime;
            if (time >= TransitionTime)
            {
                time = TransitionTime;
            }

            BG.alpha = Mathf.InverseLerp(0, TransitionTime, time);

            yield return null;
        }
        yield return new WaitForSecondsRealtime(0.2f);
        // Activation is allowed 0.2 s after the background is fully opaque, when the audio fade
        // also reaches zero.
        Operation.allowSceneActivation = true;
        yield return new WaitForSecondsRealtime(3);
        time = 0;
        // Progress is divided by 0.9 because an async load holds at 0.9 until activation; for
        // example, 0.45 shows as 50%.
        UpdateProgress(Mathf.Clamp01(Operation.progress / 0.9f));
        while (time < TransitionTime)
        {
            time += Time.unscaledDeltaTime;
            UpdateProgress(Mathf.Clamp01(Operation.progress / 0.9f));
            if (time >= TransitionTime)
            {
                time = TransitionTime;
            }

            LoadingBG.alpha = Mathf.InverseLerp(0, TransitionTime, time);

            yield return null;
        }

        while (Operation.progress < 0.9f)
        {
            UpdateProgress(Mathf.Clamp01(Operation.progress / 0.9f));
            yield return null;
        }
    }

    public void UpdateProgress(float progress)
    {
        _Slider.value = progress;
        // "0" rounds to a whole percent, so 0.456 shows "46%".
        Progress.text = (progress * 100f).ToString("0") + "%";
    }

    IEnumerator FadeAllAudioDown()
    {
        var sources = FindObjectsOfType<AudioSource>();
        // Starting at TransitionTime + 0.2, InverseLerp clamps to 1, so volumes stay full for 0.2
        // s; with TransitionTime 1 they reach 0 at 1.2 s. Only sources present at start are faded.
        float time = TransitionTime + 0.2f;
        while (time > 0)
        {
            time -= Time.unscaledDeltaTime;
            if (time <= 0)
            {
                time = 0;
            }
            foreach (var source in sources)
            {
                source.volume = Mathf.InverseLerp(0, TransitionTime, time);
            }

            yield return null;
        }
    }
}
