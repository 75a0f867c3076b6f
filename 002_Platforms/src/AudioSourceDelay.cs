/*
 * Plays clip on toPlay at Awake after delay seconds, or after clipLengthDelay's length when that
 * clip is set.
 */
using UnityEngine;

public class AudioSourceDelay : MonoBehaviour
{
	public float delay = 0f;
	public AudioClip clipLengthDelay;
	public AudioClip clip;
	public AudioSource toPlay;
	private void Awake()
	{
		if (clipLengthDelay != null)
			delay = clipLengthDelay.length;
		toPlay.clip = clip;
		toPlay.PlayDelayed(delay);
    }
}
