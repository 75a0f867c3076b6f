/*
 * Drives a music player UI that cycles through six parallel arrays of clips, sprites, titles and
 * authors, all indexed by onSong. PlayCurrentSong is the single place that loads a track,
 * restarting playback and resetting the seek slider. Update keeps the slider and the
 * "elapsed/total" clock in step with the AudioSource. Slider-driven seeking goes through
 * SetPlayTime, which the settingTime flag and the mouse check keep apart from the script's own
 * slider writes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SoundtrackScript : MonoBehaviour
{
	private void Start()
	{
		this.onSong = 0;
	}

	private void Update()
	{
		// The slider follows playback only while the left button is up, so a drag in progress is
		// not overwritten every frame.
		if (!Input.GetMouseButton(0))
		{
			this.timeSlider.value = this.audioSource.time;
		}
		string secondsText;
		// Elapsed time is split into whole minutes and seconds; for example 125.7 s gives 2 and 5,
		// shown as "2:05".
		this.timeMinutes = Mathf.Floor(this.audioSource.time / 60f);
		this.timeSeconds = Mathf.FloorToInt(this.audioSource.time % 60f);
		float minutes = this.timeMinutes;
		float seconds = this.timeSeconds;
		if (seconds > 59f)
		{
			seconds = 0f;
			minutes += 1f;
		}
		if (seconds < 10f)
		{
			secondsText = "0" + seconds.ToString();
		}
		else
		{
			secondsText = seconds.ToString();
		}
		string clock = minutes.ToString() + ":" + secondsText;
		this.timeText.text = clock;
		// The total length uses the same formatting and is appended after a slash; a 200 s clip
		// yields "2:05/3:20" alongside the example above.
		minutes = Mathf.Floor(this.song[this.onSong].length / 60f);
		seconds = Mathf.FloorToInt(this.song[this.onSong].length % 60f);
		if (seconds > 59f)
		{
			seconds = 0f;
			minutes += 1f;
		}
		if (seconds < 10f)
		{
			secondsText = "0" + seconds.ToString();
		}
		else
		{
			secondsText = seconds.ToString();
		}
		clock = minutes.ToString() + ":" + secondsText;
		TMP_Text timeLabel = this.timeText;
		timeLabel.text = timeLabel.text + "/" + clock;
	}

	private void OnEnable()
	{
		this.PlayCurrentSong();
	}

	public void GoForward()
	{
		this.settingTime = true;
		// Indices wrap between 0 and 5, so every array must hold at least six entries.
		if (this.onSong < 5)
		{
			this.onSong++;
		}
		else
		{
			this.onSong = 0;
		}
		this.PlayCurrentSong();
	}

	public void GoBackward()
	{
		this.settingTime = true;
		if (this.onSong > 0)
		{
			this.onSong--;
		}
		else
		{
			this.onSong = 5;
		}
		this.PlayCurrentSong();
	}

	private void PlayCurrentSong()
	{
		// Stopping and zeroing time before swapping the clip makes each track start from the
		// beginning.
		this.audioSource.Stop();
		this.audioSource.time = 0f;
		this.text.text = this.titleTexts[this.onSong];
		this.text1.text = this.authorTexts[this.onSong];
		this.imageSong.sprite = this.songSprite[this.onSong];
		this.audioSource.clip = this.song[this.onSong];
		this.timeSlider.maxValue = this.song[this.onSong].length;
		this.timeSlider.value = 0f;
		this.audioSource.Play();
		this.settingTime = false;
	}

	public void TogglePlayOrPause()
	{
		if (this.audioSource.isPlaying)
		{
			this.audioSource.Pause();
			return;
		}
		this.audioSource.UnPause();
	}

	public void StopSound()
	{
		this.audioSource.Stop();
	}

	/// <summary>
	/// Seeks only while the left button is held and no song switch is running; Update writes the
	/// slider only when the button is up, so those writes never pass this check.
	/// </summary>
	public void SetPlayTime(float time)
	{
		if (Input.GetMouseButton(0) && !this.settingTime)
		{
			this.audioSource.time = time;
		}
	}

	private int onSong;

	public Image imageSong;

	public AudioClip[] song;

	public Sprite[] songSprite;

	public string[] titleTexts;

	public string[] authorTexts;

	public TMP_Text text;

	public TMP_Text text1;

	public AudioSource audioSource;

	public Slider timeSlider;

	public TMP_Text timeText;

	private float timeSeconds;

	private float timeMinutes;

	private bool settingTime;
}
