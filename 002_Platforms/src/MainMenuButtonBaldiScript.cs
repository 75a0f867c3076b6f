/*
 * On the first recorded launch (PlayedTimes below 1), increments the counter, sets AudioVolume to
 * 1 and plays jumpscareAudio; later launches do nothing.
 */
using UnityEngine;

public class MainMenuButtonBaldiScript : MonoBehaviour
{
    public AudioClip jumpscareAudio;

    private AudioSource audioSource;
    private int playingTimes;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        playingTimes = Settings.GetInt("PlayedTimes", 0);
        if (playingTimes < 1)
        {
            Settings.SetInt("PlayedTimes", playingTimes + 1);
            Settings.SetFloat("AudioVolume", 1);
            audioSource.clip = jumpscareAudio;
            audioSource.Play();
        }
    }
}
