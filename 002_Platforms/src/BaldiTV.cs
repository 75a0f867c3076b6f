/*
 * Slides a HUD TV panel between a hidden anchored position above and a shown one below, and plays
 * a clip through it framed by static. PlayAudioBeforeAscend loops static, then swaps to the clip
 * after a delay. Update notices the clip ending while broadcasting, plays static for 0.25 seconds
 * and slides the panel back up. IsBroadcasting guards the descend calls so a descent cannot start
 * twice.
 */
using System.Collections;
using UnityEngine;

public class BaldiTV : MonoBehaviour
{
	[SerializeField]
	private Animator Anim;

	[SerializeField]
	private RectTransform Base;

	public bool IsBroadcasting;

	public bool IsPlaying;

	public AudioSource Audio;

	[SerializeField]
	private AudioClip Static;

	private void Start()
	{
		if (!IsBroadcasting)
		{
			Base.anchoredPosition = new Vector2(64.29501f, 64.29525f);
			Anim.SetInteger("anim", 3);
		}
		// A TVHud setting of 2 hides the TV entirely; a NullManager instance only stops Update.
		if (Settings.GetInt("TVHud", 0) == 2)
		{
			base.gameObject.SetActive(value: false);
		}
		if (NullManager.Instance != null)
		{
			base.enabled = false;
		}
	}

	private void Update()
	{
		if (IsBroadcasting && IsPlaying && !Audio.isPlaying)
		{
			IsPlaying = false;
			IsBroadcasting = false;
			StartCoroutine(AscendAndStatic());
		}
	}

	public void DescendTV()
	{
		if (!IsBroadcasting)
		{
			Anim.SetInteger("anim", 3);
			StartCoroutine(Descend());
		}
	}

	public void DescendWithAlert(bool Instant)
	{
		if (!IsBroadcasting)
		{
			Anim.SetInteger("anim", 1);
			if (Instant)
			{
				IsBroadcasting = true;
				Base.anchoredPosition = new Vector2(64.29501f, -64.29525f);
			}
			else
			{
				StartCoroutine(Descend());
			}
		}
	}

	public void PlayAudioBeforeAscend(AudioClip clip, float Volume = 1f, float DelayStatic = 0.25f)
	{
		IsPlaying = false;
		Audio.clip = Static;
		Audio.loop = true;
		Audio.Play();
		Anim.SetInteger("anim", 0);
		StartCoroutine(AudioStaticDelay(clip, Volume, DelayStatic));
	}

	private IEnumerator AudioStaticDelay(AudioClip ClipToPlay, float Volume, float Delay)
	{
		while (Delay > 0f)
		{
			Delay -= Time.deltaTime;
			yield return null;
		}
		Anim.SetInteger("anim", 2);
		if (Audio.isPlaying)
		{
			Audio.Stop();
		}
		// Clearing the clip leaves only the one-shot playing, so Audio.isPlaying turns false when
		// it ends and Update can start the ascent.
		Audio.clip = null;
		Audio.PlayOneShot(ClipToPlay, Volume);
		IsPlaying = true;
		CaptionsManager captionsManager = Object.FindObjectOfType<CaptionsManager>();
		if (captionsManager)
		{
			captionsManager.CreateCustomCaption(Audio, ClipToPlay.name, ClipToPlay.length, 0.25f);
		}
	}

	private IEnumerator Descend()
	{
		IsBroadcasting = true;
		float Value = 64.29525f;
		while (Value > -64.29525f)
		{
			// Moving the panel's half-height per second over twice that distance makes the slide
			// take about two seconds; the clamp stops it exactly at the end.
			Value -= Time.deltaTime * 64.29525f * 1f;
			if (Value < -64.29525f)
			{
				Value = -64.29525f;
			}
			Base.anchoredPosition = new Vector2(64.29501f, Value);
			yield return null;
		}
		Base.anchoredPosition = new Vector2(64.29501f, -64.29525f);
	}

	private IEnumerator AscendAndStatic()
	{
		Audio.clip = Static;
		Audio.loop = true;
		Audio.Play();
		Anim.SetInteger("anim", 0);
		yield return new WaitForSeconds(0.25f);
		Audio.Stop();
		Anim.SetInteger("anim", 3);
		StartCoroutine(Ascend());
	}

	private IEnumerator Ascend()
	{
		IsBroadcasting = false;
		float Value = -64.29525f;
		while (Value < 64.29525f)
		{
			Value += Time.deltaTime * 64.29525f * 1f;
			if (Value > 64.29525f)
			{
				Value = 64.29525f;
			}
			Base.anchoredPosition = new Vector2(64.29501f, Value);
			yield return null;
		}
		Base.anchoredPosition = new Vector2(64.29501f, 64.29525f);
	}
}
