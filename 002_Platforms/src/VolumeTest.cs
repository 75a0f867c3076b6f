/*
 * Makes the button on this object play `audioToPlay` through an added `AudioSource` routed to
 * `AudioGroup`. While the clip plays, the button is disabled and its child TMP label reads
 * "Playing audio.". A child TMP text is required.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public class VolumeTest : MonoBehaviour
{
	private void Start()
	{
		this.audioPlayer = base.gameObject.AddComponent<AudioSource>();
		base.gameObject.AddComponent<AudioSourceSpeed>();
		this.audioPlayer.clip = this.audioToPlay;
		this.audioPlayer.playOnAwake = false;
		this.buttonToPress = base.GetComponent<Button>();
		this.buttonToPress.onClick.AddListener(new UnityAction(this.TestAudio));
		this.audioPlayer.outputAudioMixerGroup = this.AudioGroup;
	}

	private void Update()
	{
		this.buttonToPress.interactable = !this.audioPlayer.isPlaying;
		this.buttonToPress.GetComponentInChildren<TMP_Text>().text = ((!this.audioPlayer.isPlaying) ? "Test Audio" : "Playing audio.");
	}

	public void TestAudio()
	{
		this.audioPlayer.Play();
	}

	public AudioClip audioToPlay;

	private AudioSource audioPlayer;

	private Button buttonToPress;

	public AudioMixerGroup AudioGroup;
}
