/*
 * Runs the in-level loading screen. OnEnable applies the saved time speed and types out a random
 * tip, and Update cycles the background through a gradient and swaps the tip on a timer.
 * TipTextGeneration reveals the tip character by character with a blinking underscore cursor.
 * delayHints links these steps: each new tip adds its typing time, so a finished tip stays visible
 * for a while before the next one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Platforms;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    private string[] TipTexts = new string[]
    {
	    "There is one type of apple that makes you OVERPOWERED :D",
	    "Save your progress by using the save feature on supported modes.",
	    "You can switch your HUD to classic or remastered in settings.",
	    "This game is intended to expand the classic schoolhouse in a ultra way.",
		"You can disable YCTP problems on settings. Be aware, Baldi may be faster.",
		"School events can be tracked on a faculty room.",
		"Some characters have more features than the original game.",
		"Achievements in this game are fun to get. Try to get them all!",
		"Using collected items can help you win, but it counts as cheating!",
		"If you're on multiplayer, make sure to be fast because time doesn't stop for you.",
		"There is a way to cheat. Beat the game without cheats, cheater!",
		"You are cool if you read this :D",
		"If you're on multiplayer, look around you. Baldi might be hiding.",
		"If you're on multiplayer, some things might be removed or added.",
		"Turning on captions can help you figure out where's the sound coming from.",
		"If you're on multiplayer, you can give items to other players by dropping them."
    };

    private void OnEnable()
    {
		// A stored TimeSpeed of 0 is treated as unset and replaced by 1, so a zero speed is never
		// applied here.
		if (Settings.GetFloat("TimeSpeed", 0f) == 0f)
			Settings.SetFloat("TimeSpeed", 1f);
        Time.timeScale = Settings.GetFloat("TimeSpeed", 0f);
        this.delayHints = 4f;
        GenerateTipText();
    }

    private void GenerateTipText()
    {
        StopAllCoroutines();
        // Rounding a float drawn from 0 to Length-1 gives the first and last tips about half the
        // chance of each other tip. Only half a unit of the range rounds to each of them.
        int tipIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, (float)(TipTexts.Length - 1)));
        string randomText = TipTexts[tipIndex];

        StartCoroutine(TipTextGeneration("<u>TIP: </u>" + randomText));
    }

    IEnumerator TipTextGeneration(string tip)
    {
        int characters = tip.Length;
	    float time = 0f;
	    // Tips are revealed at 60 characters per second, or on Android at the frame limit capped
	    // at 60, which is 30 to 60. A 60-character tip takes 1 second at 60 per second or 2
	    // seconds at 30.
	    float MaxTime = (float)characters / (float)(CurrentDevice.currentPlatform == PFPlatform.Android ? Mathf.Min(60, AndroidFrameLimit) : 60);
        int Stage = 0;
        delayHints += MaxTime;
        bool Stop = false;
        bool StageUnderscore = true;
        while (!Stop)
        {
	        time += Time.deltaTime;
	        int Stage2 = Stage;
	        // The cursor toggles every 0.2 × 60/120 = 0.1 seconds of scaled time.
	        Stage = Mathf.FloorToInt(time / (0.2f * (60f / PreferredFrameLimit)));
	        if (Stage != Stage2)
		        StageUnderscore = !StageUnderscore;
	        // The shown length is round(time × rate); time is capped at MaxTime, where that
	        // product equals the tip length.
	        string text = tip.Substring(0,
		        Mathf.RoundToInt((time >= MaxTime ? MaxTime : time) *
		                         (CurrentDevice.currentPlatform == PFPlatform.Android
			                         ? Mathf.Min(60, AndroidFrameLimit)
			                         : 60)));
	        if (StageUnderscore && time < MaxTime)
		        text += "<color=white>_";
	        tipText.text = text;
	        if (time >= MaxTime)
		        Stop = true;
	        yield return null;
        }
        tipText.text = tip;
    }

    void Update()
    {
        delayHints -= Time.deltaTime;
        delay -= Time.deltaTime;

        // The slider serves only as a clock. It advances one unit per unscaled second and wraps to
        // its minimum at the maximum, and its normalized value picks the gradient colour.
        uselessSlider.value += Time.unscaledDeltaTime * 1f;

        if (uselessSlider.value >= uselessSlider.maxValue)
            uselessSlider.value = uselessSlider.minValue;

        Color col = backgroundColors.Evaluate(uselessSlider.normalizedValue);
        if (secondBackground != null)
        secondBackground.color = col;
        background.color = col;

        if (delayHints <= 0f)
        {
            // The reset to 5 happens before GenerateTipText adds that tip's typing time, so each
            // later tip stays complete for 5 seconds; the first tip, started from OnEnable, stays
            // for 4.
            delayHints = 5f;
            GenerateTipText();
        }

    }
    private int PreferredFrameLimit => 120;

    /// <summary>
    /// A frames setting above 30 is clamped to the range 30 to 160; an unset value, or one of 30 or
    /// lower, gives 30.
    /// </summary>
    private int AndroidFrameLimit =>
	    (Settings.GetInt("frames", -1) > 30) ? Math.Clamp(Settings.GetInt("frames", -1), 30, (160)) : (30);


    public Gradient backgroundColors;
    public RawImage background, secondBackground;
    public float delay;

    [SerializeField] private Slider uselessSlider;

    public float delayHints;
    public TMP_Text tipText;
}
