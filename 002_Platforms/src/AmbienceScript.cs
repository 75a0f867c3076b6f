/*
 * Plays one random background clip from the AI's last known position, with a small chance on each
 * call.
 */
using UnityEngine;

public class AmbienceScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// The last seen location of the AI.
    /// </summary>
    public Transform aiLocation;


    /// <summary>
    /// An array of all the sounds available to play in the background.
    /// </summary>
    public AudioClip[] sounds;


    /// <summary>
    /// The audio device where the audio will emenate from.
    /// </summary>
    public AudioSource audioDevice;

    /// <summary>
    /// Play a sound?
    /// </summary>
    public void PlayAudio()
    {
        // In multiplayer only the main player rolls, so clients do not each trigger sounds.
        if (MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer) return;
        // RoundToInt gives 0 only for values below 0.5 out of 0 to 49, about a 1% chance per call.
        // Nothing plays while a clip is still running.
        int newValue = Mathf.RoundToInt(Random.Range(0f, 49f));
        if (!audioDevice.isPlaying & newValue == 0)
        {
            // Moving this object onto the AI puts the sound's source there.
            this.transform.position = aiLocation.position;
            int soundIndex = Mathf.RoundToInt(Random.Range(0f, sounds.Length - 1));
            audioDevice.PlayOneShot(sounds[soundIndex]);
        }
    }
}
