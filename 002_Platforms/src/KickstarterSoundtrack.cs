/*
 * Plays tracks from music back to back in random order through an AudioSource it adds itself in
 * Awake. StartMusic picks the current and next tracks; Update calls PlayNext whenever the source
 * stops, which shifts next into current and draws a new next.
 */
using UnityEngine;

public class KickstarterSoundtrack : MonoBehaviour
{
    public AudioClip[] music;
    public AudioClip previousMusic;
    public AudioClip currentMusic;
    public AudioClip nextMusic;

    private AudioSource audioDevice;

    [SerializeField] private bool playOnAwake;

    private void Awake() {
        audioDevice = gameObject.AddComponent<AudioSource>();

        audioDevice.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.AMusic : null;
        audioDevice.gameObject.AddComponent<AudioSourceSpeed>();

        if (playOnAwake) {
            StartMusic();
        }
    }
    public void StartMusic()
    {
        // A rounded float range makes the end indices half as likely: with 4 tracks, indices 0 and
        // 3 each get 1/6 and 1 and 2 each get 1/3. A track can also repeat.
        currentMusic = music[Mathf.RoundToInt(Random.Range(0f, music.Length - 1f))];
        nextMusic = music[Mathf.RoundToInt(Random.Range(0f, music.Length - 1f))];
        audioDevice.clip = currentMusic;
        audioDevice.Play();
    }
    void Update()
    {
        if (audioDevice.isPlaying == false)
        {
            PlayNext();
        }
    }
    public void PlayNext()
    {
        audioDevice.clip = nextMusic;
        audioDevice.Play();
        previousMusic = currentMusic;
        currentMusic = nextMusic;
        nextMusic = music[Mathf.RoundToInt(Random.Range(0f, music.Length - 1f))];
    }
}
