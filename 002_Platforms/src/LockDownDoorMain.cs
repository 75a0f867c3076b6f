/*
 * Drives the lockdown doors and a blackout "malfunction" with timed coroutines. TestCodeRed closes
 * the doors for a set time, then waits until doors[6] is no longer busy before reopening them.
 * RealCodeRed runs the malfunction routine beside its own timer. That routine darkens the scene,
 * instantly shuts three random doors and silences the elevator music. When the timer runs out or
 * end is set, it restores the lighting, opens the doors and clears systemShutdown. Both timers
 * share the end flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LockDownDoorMain : MonoBehaviour
{
    private void Update()
    {
        
    }

    /// <summary>
    /// The loops use indices 0 to maxiumDoors - 1, and the methods also read indices 6 and 9
    /// directly, so the array needs at least ten entries.
    /// </summary>
    public LockDownDoor[] doors;

    public int maxiumDoors;

    public GameObject[] ElevatorMusics;

    /// <summary>
    /// Set true from outside to end the running timer early; each timer clears it after its wait
    /// loop, and both start methods clear it before starting.
    /// </summary>
    public bool end = false;

    /// <summary>
    /// True from when the malfunction effects apply until RealCodeRed's timer finishes.
    /// </summary>
    public bool systemShutdown = false;

    public void TestCodeRed(float t)
    {
        end = false;
        StartCoroutine(doorTimer(t));
    }

    private IEnumerator doorTimer(float time)
    {
        lockDownDoorAll(false);
        float t = time;
        // Counts down in scaled time, so while timeScale is 0 the doors stay shut.
        while (t > 0f && !end)
        {
            t -= Time.deltaTime;
            yield return null;
        }
        end = false;
        // Reopening does not begin while the door at index 6 reports busy.
        while (doors[6].busy)
        {
            yield return null;
        }
        lockDownDoorAll(true);
        yield break;
    }
    
    
    public void RealCodeRed(float t)
    {
        end = false;
        StartCoroutine(doorTimerr(t));
    }
    
    private IEnumerator doorTimerr(float expectedTime)
    {
        Coroutine malfunction = StartCoroutine(SYSTEMMALFUNCTION());
        float t = expectedTime;
        while (t > 0f && !end)
        {
            t -= Time.deltaTime;
            yield return null;
        }
        end = false;
        // If the timer ends while the malfunction is still waiting on the TV broadcast, stopping
        // it skips the darkening, but the restore below still runs.
        if (malfunction != null)
            StopCoroutine(malfunction);
        if(!GameObject.Find("GameController").GetComponent<GameControllerScript>().finaleMode)
        {
            GameObject.Find("GameController").GetComponent<GameControllerScript>().SetTextBlack();
        }
       
        RenderSettings.fogColor = Color.white;
        RenderSettings.ambientLight = Color.white;
        RenderSettings.fogDensity = 0f;
        RenderSettings.fog = false;
        lockDownDoorAll(true);
        systemShutdown = false;
        foreach(GameObject music in ElevatorMusics) {
            music.SetActive(true);
        }
        yield break;
    }

    private IEnumerator SYSTEMMALFUNCTION()
    {
        GameControllerScript gc = GameObject.Find("GameController").GetComponent<GameControllerScript>();
        // Lets a running TV broadcast finish before the outage, then clears captions so the two
        // don't overlap.
        if (gc.TV.isActiveAndEnabled)
            yield return new WaitWhile(() => gc.TV.IsBroadcasting);
        if (gc.CM && gc.CM.isActiveAndEnabled)
            gc.CM.DestroyAllCaptions(false);
        gc.audioDevice.PlayOneShotWC(gc.aud_Outage);
        FindObjectOfType<RandomEvent>().StartCoroutine(FindObjectOfType<RandomEvent>().BoardScreen_LockdownTimer());
        RenderSettings.fogColor = Color.black;
        RenderSettings.ambientLight = Color.black;
        gc.SetTextWhite();
        RenderSettings.fogDensity = 0.008f;
        RenderSettings.fog = true;
        lockDownDoorShutRandom();
        systemShutdown = true;
        foreach(GameObject music in ElevatorMusics) {
            music.SetActive(false);
        }

        // The TV path has already waited, so the tip shows at once; otherwise it appears after a
        // fixed five seconds.
        if (gc.TV.isActiveAndEnabled)
            FindObjectOfType<HudScreenTextScript>().ShowHudText(5f, "Tip:\nPress " + (InputManager.usingTouch ? "the Flashlight Button" : "F") + " to toggle the flashlight.");
        else
        {
            yield return new WaitForSeconds(5f);
            FindObjectOfType<HudScreenTextScript>().ShowHudText(5f, "Tip:\nPress " + (InputManager.usingTouch ? "the Flashlight Button" : "F") + " to toggle the flashlight.");
        }
        yield break;
    }

    public void lockDownDoorAll(bool open)
    {
        if(open)
        {
            for (int i = 0; i < maxiumDoors; i = i + 1)
            {
                doors[i].Open();
            }
            // After the loop, index 9 gets another call only if it still reports closed; the early
            // return leaves the method the same way the final return would.
            if (doors[9].closed)
            {
                doors[9].Open();
                return;
            }
        }
        else
        {
            for (int i = 0; i < maxiumDoors; i = i + 1)
            {
                doors[i].Close();
            }
            if (doors[9].opened)
            {
                doors[9].Close();
            }
        }
        return;
    }
    
    public void lockDownDoorInstantAll(bool open)
    {
        if (open)
        {
            for (int i = 0; i < maxiumDoors; i = i + 1)
            {
                doors[i].InstantOpen();
            }
            if (doors[9].closed)
            {
                doors[9].InstantOpen();
                return;
            }
        }
        else
        {
            for (int i = 0; i < maxiumDoors; i = i + 1)
            {
                doors[i].InstantShut();
            }
            if (doors[9].opened)
            {
                doors[9].InstantShut();
            }
        }
        return;
    }

    public void lockDownDoorShutRandom()
    {
        int doorChosenRandomly;
        int shuttedDoors = 0;
        int nah = 0;

        // Picks random indices until three shuts are made. A pick counts only if that door reports
        // opened, but after more than 100 misses in a row the current pick is shut anyway. The
        // miss count resets after every shut, and the same door can be counted twice.
        while (shuttedDoors < 3)
        {
            doorChosenRandomly = Random.Range(0, maxiumDoors);
            if (doors[doorChosenRandomly].opened || nah > 100)
            {
                doors[doorChosenRandomly].InstantShut();
                shuttedDoors++;
                nah = 0;
            }
            else
            {
                nah++;
            }
        }
        return;
    }
}
