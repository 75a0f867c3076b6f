/*
 * Runs one round of a multi-round hide-and-seek match and carries the round number, the player's
 * role and both scores from one scene load to the next through PlayerPrefs. StartGame must run
 * first: it builds a temporary positional voice source, reads or rolls the role, restores the
 * stored counts and starts the Intro coroutine. Intro, SeekTimer and HiderTimer then run as a
 * chain, and each one starts the next when it finishes. The round ends when HiderTimer's countdown
 * reaches zero or when EndRound is called. Either way the result is written into RoundResults'
 * static fields, the next round's values are saved, and the "HAS Results" scene is loaded.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.SceneManagement;
using System.Collections;

public class HideAndSeekGame : MonoBehaviour
{
    /// <summary>
    /// Holds exactly "Hider" or "Seeker"; every branch below compares against these two strings.
    /// </summary>
    public string hiderOrSeeker;
    public int rounds;
    /// <summary>
    /// This is only the inspector default; StartGame overwrites it with the stored "HAS_MRounds"
    /// value once one has been saved.
    /// </summary>
    public int maxRounds = 3;
    public int playerWins = 0;
    public int baldiWins = 0;
    /// <summary>
    /// Both are seconds counted down by Time.deltaTime: seekTimer for the hiding phase, timer for
    /// the main phase. The defaults give 210 seconds in total.
    /// </summary>
    public float seekTimer = 30, timer = 180;
    public GameControllerScript gc;
    public AudioClip baldiHAS;
    public AudioClip baldiYGLKP;
    public AudioClip baldiWFLKP;
    public AudioClip baldiIGH;
    public AudioClip baldiIGS;
    public AudioClip baldiCountdown;
    public AudioSource audioDevice;
    public TMP_Text text;
    public void StartGame() {
        // Captures the inspector value before maxRounds is overwritten, so it can serve as the
        // fallback when "HAS_MRounds" is read.
        int mRounds = maxRounds;
        text = GameObject.Find("HAS Text").GetComponent<TMP_Text>();
        // The object carrying audioDevice is destroyed 45 seconds after StartGame. The last voice
        // line, the countdown, starts about 5 + (30 − 10) = 25 seconds in with the default timers.
        GameObject Temp = new GameObject("Baldi Temporary Audio");
        Temp.transform.position = gc.baldiTutor.transform.position;
        Destroy(Temp, 45f);
        audioDevice = Temp.AddComponent<AudioSource>();
        Temp.AddComponent<AudioSourceSpeed>();
        audioDevice.spatialBlend = 1f;
        // Copies the tutor source's distance falloff so these lines sound as if they come from
        // that character; doppler is switched off.
        audioDevice.minDistance = gc.tutorBaldi.minDistance;
        audioDevice.maxDistance = gc.tutorBaldi.maxDistance;
        audioDevice.rolloffMode = gc.tutorBaldi.rolloffMode;
        audioDevice.dopplerLevel = 0f;
        audioDevice.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ACharacters : null;

        // Rounding a float in 0–1 yields 0 or 1 with roughly equal odds, and 1 means "Hider". The
        // rolled value is only used when no role is stored.
        string HOS = UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1f)) == 1 ? "Hider" : "Seeker";
        hiderOrSeeker = PlayerPrefs.GetString("HAS_HOS", HOS);
        // Only the first read stores the rolled role. RoundResults deletes "HAS_HOS" on its Start,
        // so each new round rolls again.
        if (!PlayerPrefs.HasKey("HAS_HOS")) {
            PlayerPrefs.SetString("HAS_HOS", HOS);
        }

        gc.tutorBaldi.Stop();
        // These defaults apply to the first round; HiderTimer and EndRound save the next round's
        // values under the same keys.
        rounds = PlayerPrefs.GetInt("HAS_Rounds", 1);
        maxRounds = PlayerPrefs.GetInt("HAS_MRounds", mRounds);
        baldiWins = PlayerPrefs.GetInt("HAS_BWins", 0);
        playerWins = PlayerPrefs.GetInt("HAS_PWins", 0);
        text.text = "Round " + rounds.ToString() + "/" + maxRounds.ToString() + "\nYou're a " + hiderOrSeeker.ToUpper() + ".\nTime Left: -:--\nBaldi: " + baldiWins.ToString() + "   You: " + playerWins.ToString();

        // Turns an apple pickup into a chalk pickup by renaming it and replacing its sprite with
        // itemSprites[23].
        if (GameObject.Find("Pickup_Apple")) {
            GameObject Apple = GameObject.Find("Pickup_Apple");
            Apple.name = "Pickup_Chalk";
            Apple.GetComponentInChildren<SpriteRenderer>().sprite = gc.itemSprites[23];
        }
        StartCoroutine(Intro());
        if (DiscordInstancer.CurrentInstance)
        {
            DiscordInstancer.CurrentInstance.UpdateActivity(null);
        }
    }
    /// <summary>
    /// The "_" marker is stored only after a player win, so the first clip follows a won round.
    /// Otherwise a later round plays baldiWFLKP with a 4-second wait, and the first round plays
    /// baldiHAS with a 5-second wait.
    /// </summary>
    IEnumerator Intro() {
        float WaitTime = 5;
        if (PlayerPrefs.GetString("HAS_KNH", "") == "_") {
            gc.tutorBaldi.clip = baldiYGLKP;
        } else if (rounds > 1) {
            gc.tutorBaldi.clip = baldiWFLKP;
            WaitTime = 4;
        } else {
            gc.tutorBaldi.clip = baldiHAS;
        }
        gc.tutorBaldi.Play();

        yield return new WaitForSeconds(WaitTime);
        StartCoroutine(SeekTimer());
        if (DiscordInstancer.CurrentInstance)
        {
            // Passes the combined length of both phases, 210 with the defaults, cast to long.
            DiscordInstancer.CurrentInstance.UpdateActivity((long)(seekTimer + timer));
        }
    }
    IEnumerator SeekTimer() {
        gc.baldiTutor.SetActive(false);
        gc.baldi.SetActive(true);
        // Swaps the tutor model for the active character, places it at (5, y, 10) and calls
        // GetAngry before either role's setup.
        gc.baldiScrpt.position = new Vector3(5f, gc.baldiTransform.position.y, 10f);
        gc.baldiScrpt.GetAngry(4, true);
        if (gc.CM) {
            gc.CM.DestroyAllCaptions(false);
        }
        bool countDownPlaying = false;

        GameObject SeekWaiting = GameObject.Find("Seek Waiting").transform.GetChild(0).gameObject;

        // As Hider, the character is sent to (-45, 0, 45) while the player hides, and every locker
        // gets time-limited, see-through hiding. As Seeker, the voice becomes 2D (spatialBlend 0)
        // so it is heard anywhere, the waiting overlay appears and the player is held at (-45, 4,
        // 45).
        if (hiderOrSeeker == "Hider") {
            gc.baldiScrpt.SetTarget(new Vector3(-45, 0, 45));
            audioDevice.PlayOneShotWC(baldiIGH);

            ElevatorScript.U(true);

            var lockers = UnityEngine.Object.FindObjectsOfType<HideableLocker>();
            foreach (var lockerScript in lockers) {
                lockerScript.LimitedTime = true;
                lockerScript.AllowCharactersSeeInside = true;
            }
        } else {
            audioDevice.spatialBlend = 0f;
            audioDevice.PlayOneShotWC(baldiIGS);

            SeekWaiting.SetActive(true);
            gc.player.SetPosition(new Vector3(-45, 4, 45));
            gc.player.SetRotation(Quaternion.identity);
        }

        while (seekTimer > 0) {
            // ToString("0") rounds the value, so 29.6 displays as "30".
            SeekWaiting.GetComponentInChildren<TMP_Text>().text = "You're seeking this round.\nTime Till Seek: " + seekTimer.ToString("0");
            text.text = "Round " + rounds.ToString() + "/" + maxRounds.ToString() + "\nYou're a " + hiderOrSeeker.ToUpper() + ".\nTime Till Seek: " + GetTimerText(seekTimer) + "\nBaldi: " + baldiWins.ToString() + "   You: " + playerWins.ToString();
            // countDownPlaying latches, so the countdown clip starts once, on the first frame with
            // 10 seconds or less left. It plays only for a Hider, from the character's current
            // position.
            if (seekTimer <= 10f && !countDownPlaying) {
                countDownPlaying = true;
                if (hiderOrSeeker == "Hider") {
                    audioDevice.transform.position = gc.baldiTransform.position;
                    audioDevice.PlayOneShot(baldiCountdown);
                }
            }
            seekTimer -= Time.deltaTime;
            yield return null;
        }
        // The last decrement can overshoot below zero, so the value is pinned to exactly 0.
        seekTimer = 0;
        if (hiderOrSeeker == "Hider") {
            gc.baldiScrpt.Wander();
        } else {
            // As Seeker, the overlay is hidden and the player is put back at the same start point
            // before the main phase begins.
            SeekWaiting.SetActive(false);
            gc.player.SetPosition(new Vector3(-45, 4, 45));
            gc.player.SetRotation(Quaternion.identity);
        }

        StartCoroutine(HiderTimer());
    }
    IEnumerator HiderTimer() {
        while (timer > 0) {
            text.text = "Round " + rounds.ToString() + "/" + maxRounds.ToString() + "\nYou're a " + hiderOrSeeker.ToUpper() + ".\nTime Left: " + GetTimerText(timer) + "\nBaldi: " + baldiWins.ToString() + "   You: " + playerWins.ToString();
            // The countdown pauses while the player is in game over, so the round cannot time out
            // during that state.
            if (!gc.player.gameOver) {
              timer -= Time.deltaTime;
            }
            yield return null;
        }
        // When time runs out, a Seeker loses and a Hider wins. "HAS_KNH" is cleared after a loss
        // and set to "_" after a win; Intro reads it next round.
        if (hiderOrSeeker == "Seeker") {
            baldiWins++;
            PlayerPrefs.SetString("HAS_KNH", "");
            // roundMaxed is computed before the round number is incremented: round 3 of 3 gives
            // true. playerWin uses >=, so a 1–1 tie counts as a player win.
            RoundResults.roundMaxed = rounds >= maxRounds;
            RoundResults.playerWin = playerWins >= baldiWins;
            // hiderOrSeeker is always "Seeker" in this branch, so the label reads "Baldi (Hider)".
            string winner = "Baldi (" + (hiderOrSeeker == "Seeker" ? "Hider" : "Seeker") + ")";
            RoundResults.textToInput = "Round: " + rounds.ToString() + "/" + maxRounds.ToString() + "\nPlayer Wins: " + playerWins.ToString() + "     Baldi Wins: " + baldiWins.ToString() + "\nWho Won? " + winner + "\nYou were a " + hiderOrSeeker.ToLower() + ".\nTime Remaining: " + GetTimerText(timer);
        } else {
            playerWins++;
            PlayerPrefs.SetString("HAS_KNH", "_");
            RoundResults.roundMaxed = rounds >= maxRounds;
            RoundResults.playerWin = playerWins >= baldiWins;
            string winner = "Player (" + hiderOrSeeker + ")";
            RoundResults.textToInput = "Round: " + rounds.ToString() + "/" + maxRounds.ToString() + "\nPlayer Wins: " + playerWins.ToString() + "     Baldi Wins: " + baldiWins.ToString() + "\nWho Won? " + winner + "\nYou were a " + hiderOrSeeker.ToLower() + ".\nTime Remaining: " + GetTimerText(timer);
        }
        // Saves rounds + 1 so the next StartGame resumes from the following round; loading the
        // scene also ends the coroutine.
        PlayerPrefs.SetInt("HAS_Rounds", rounds + 1);
        PlayerPrefs.SetInt("HAS_MRounds", maxRounds);
        PlayerPrefs.SetInt("HAS_BWins", baldiWins);
        PlayerPrefs.SetInt("HAS_PWins", playerWins);
        SceneManager.LoadScene("HAS Results");
    }
    /// <summary>
    /// Ends the round early. A Hider, or any player when GameOver is true, loses; a Seeker without
    /// GameOver wins. The `|` evaluates both bools, which gives the same result as `||` here. "Time
    /// Remaining" shows whatever is left of timer.
    /// </summary>
    public void EndRound(bool GameOver = false) {
        if (hiderOrSeeker == "Hider" | GameOver) {
            baldiWins++;
            PlayerPrefs.SetString("HAS_KNH", "");
            RoundResults.roundMaxed = rounds >= maxRounds;
            RoundResults.playerWin = playerWins >= baldiWins;
            string winner = "Baldi (" + (hiderOrSeeker == "Seeker" ? "Hider" : "Seeker") + ")";
            RoundResults.textToInput = "Round: " + rounds.ToString() + "/" + maxRounds.ToString() + "\nPlayer Wins: " + playerWins.ToString() + "     Baldi Wins: " + baldiWins.ToString() + "\nWho Won? " + winner + "\nYou were a " + hiderOrSeeker.ToLower() + ".\nTime Remaining: " + GetTimerText(timer);
        } else {
            playerWins++;
            PlayerPrefs.SetString("HAS_KNH", "_");
            RoundResults.roundMaxed = rounds >= maxRounds;
            RoundResults.playerWin = playerWins >= baldiWins;
            string winner = "Player (" + hiderOrSeeker + ")";
            RoundResults.textToInput = "Round: " + rounds.ToString() + "/" + maxRounds.ToString() + "\nPlayer Wins: " + playerWins.ToString() + "     Baldi Wins: " + baldiWins.ToString() + "\nWho Won? " + winner + "\nYou were a " + hiderOrSeeker.ToLower() + ".\nTime Remaining: " + GetTimerText(timer);
        }
        PlayerPrefs.SetInt("HAS_Rounds", rounds + 1);
        PlayerPrefs.SetInt("HAS_MRounds", maxRounds);
        PlayerPrefs.SetInt("HAS_BWins", baldiWins);
        PlayerPrefs.SetInt("HAS_PWins", playerWins);
        SceneManager.LoadScene("HAS Results");
    }
    /// <summary>
    /// The parameter shadows the timer field. For 125.3: minutes = 2, seconds = ceil(5.3) = 6,
    /// giving "2:06". For 59.5: ceil gives 60, which rolls over to "1:00". Any value at or below
    /// zero returns "0:00".
    /// </summary>
    private string GetTimerText(float timer) {
        float minutes = Mathf.Floor(timer / 60f);
        // CeilToInt rounds a partial second up, so 0.2 shows as "0:01" rather than "0:00".
        float seconds = Mathf.CeilToInt(timer % 60f);

        string secondsStr;
        float m = minutes;
        float s = seconds;
        if (timer <= 0) {
            return "0:00";
        } else if (s > 59) {
            s = 0;
            m++;
        }
        string minutesStr = m.ToString();

        // Pads single-digit seconds, so 7 becomes "07".
        if (s < 10) {
            secondsStr = "0" + s.ToString();
        } else {
            secondsStr = s.ToString();
        }
        return minutesStr + ":" + secondsStr;
    }
}
