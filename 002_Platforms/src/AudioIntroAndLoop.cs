/*
 * Plays the AudioSource's current clip as an intro, then switches to the Loop clip on repeat and
 * removes itself.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(AudioSource))]
public class AudioIntroAndLoop : MonoBehaviour
{
    public AudioClip Loop;
    AudioSource audioDevice;
    private void Start()
    {
        audioDevice = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Switching two frames early avoids a gap: at 60 fps the loop starts about 0.033 s before
        // the intro ends. A source that is not playing switches at once.
        if (!audioDevice.isPlaying || (audioDevice.time >= audioDevice.clip.length - Time.unscaledDeltaTime * 2))
        {
            audioDevice.clip = Loop;
            audioDevice.loop = true;
            audioDevice.Play();
            Destroy(this);
        }
    }
}
