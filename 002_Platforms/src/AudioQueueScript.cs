/*
 * Plays queued clips one after another on the attached AudioSource; audioInQueue counts the clips
 * still waiting.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clips wait here in arrival order, and Update plays the next one only when the source has gone
/// silent.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioQueueScript : MonoBehaviour
{
    private AudioSource audioDevice;
    private readonly Queue<AudioClip> clips = new Queue<AudioClip>();
    public int audioInQueue;

    private void Awake()
    {
        audioDevice = GetComponent<AudioSource>();
    }

    private void Update()
    {
        // Playback is gated by audioInQueue rather than by clips.Count, so the two must stay
        // equal. Queue and ClearQueue update both together.
        if (!audioDevice.isPlaying && audioInQueue > 0)
        {
            audioDevice.PlayOneShot(clips.Dequeue());
            audioInQueue--;
        }
    }

    public void Queue(AudioClip clip)
    {
        clips.Enqueue(clip);
        audioInQueue++;
    }

    public void ClearQueue()
    {
        clips.Clear();
        audioInQueue = 0;
        audioDevice.Stop();
    }
}
