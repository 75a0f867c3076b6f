/*
 * Drives a creature tied to classroom entry. OnClassroomEntered places and shows it, and from the
 * second notebook onward runs Spawn. Spawn plays the spawn sound, then calls LockDoor(10f) on the
 * entered door, makes the Baldi, Principal and, if angry without wanting the hammer, DrReflex
 * scripts hear its position, and loops a laugh. Exiting before Spawn ends cancels it. After Spawn
 * ends, freedom stays true and later enter or exit calls are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chalkles : MonoBehaviour
{
    public AudioSource aud;
    public Animator anim;
    private bool spawning;
    public AudioClip aud_spawn, aud_laugh;
    public DoorScript doorController;
    private bool freedom;

    void Update()
    {
        // This pause and resume applies only while spawning, so the later laugh is not paused
        // here.
        if (aud.isPlaying && Time.timeScale == 0 & spawning)
        {
            aud.Pause();
        }
        else if (spawning && !aud.isPlaying && Time.timeScale > 0)
        {
            aud.UnPause();
        }
    }

    public void OnClassroomEntered(Vector3 position, Quaternion rotation, DoorScript door)
    {
        if (freedom || !isActiveAndEnabled)
            return;
        transform.position = position;
        anim.SetBool("Visible", true);
        transform.rotation = rotation;
        if (FindObjectOfType<GameControllerScript>().notebooks >= 2)
        {
            spawning = true;
            doorController = door;
            StartCoroutine(Spawn());
        }
    }

    public void OnClassroomExit()
    {
        if (freedom || !isActiveAndEnabled)
            return;
        spawning = false;
        aud.Stop();
        anim.SetBool("Visible", false);
        StopAllCoroutines();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public IEnumerator Spawn()
    {
        aud.PlayOneShotWC(aud_spawn);
        float timer = aud_spawn.length;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        spawning = false;
        freedom = true;
        doorController.LockDoor(10f);
        if (FindObjectOfType<BaldiScript>())
            FindObjectOfType<BaldiScript>().Hear(transform.position, 6f);
        if (FindObjectOfType<PrincipalScript>())
            FindObjectOfType<PrincipalScript>().Hear(transform.position, 6f, false);
        if (FindObjectOfType<DrReflex>() && FindObjectOfType<DrReflex>().Angry && !FindObjectOfType<DrReflex>().WantsTheHammer)
            FindObjectOfType<DrReflex>().Hear(transform.position);
        aud.Stop();
        aud.clip = aud_laugh;
        aud.loop = true;
        aud.PlayDelayed(1f);
        anim.SetTrigger("Spawn");
        // After 15 seconds, loop is turned off, so the laugh finishes its current play and stops.
        yield return new WaitForSeconds(15f);
        aud.loop = false;
    }
}
