/*
 * Treats objectToActivate as a signal: when other code activates it, this hides it again, plays
 * toPlay once and runs a short slap sprite swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioWhenActive : MonoBehaviour
{
    public GameObject objectToActivate;
    public AudioClip toPlay;
    public Sprite normal;
    public Sprite slappedMode;
    private bool isPlayed;

    void Awake()
    {
        objectToActivate.SetActive(false);
    }

    void Update()
    {
        if (objectToActivate.activeSelf & !isPlayed)
        {
            isPlayed = true;
            objectToActivate.SetActive(false);
            GetComponent<AudioSource>().PlayOneShot(toPlay);
            RulerSlap();
        }
        else if (!objectToActivate.activeSelf)
        {
            // The object is hidden in the same frame it is seen active, so the next frame clears
            // isPlayed and a later activation plays again.
            isPlayed = false;
        }
    }

    public void RulerSlap()
    {
        // Repeated slaps restart from the normal sprite; the waits use real time, so timeScale
        // does not affect them.
        StopAllCoroutines();
        StartCoroutine(slap());
    }

    IEnumerator slap()
    {
        GetComponent<SpriteRenderer>().sprite = normal;
        yield return new WaitForSecondsRealtime(0.05f);
        GetComponent<SpriteRenderer>().sprite = slappedMode;
        yield return new WaitForSecondsRealtime(0.5f);
        GetComponent<SpriteRenderer>().sprite = normal;
    }
}
