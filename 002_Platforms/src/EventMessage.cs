/*
 * Drives an event pop-up with text, an optional button and a slider. With a finite
 * disappearMessageTimer, the slider and label count down in real time and the disappear animation
 * plays at zero. With an infinite timer, the label shows how long the pop-up has been busy, and
 * the slider shows SetProgress values or sweeps back and forth. StartLogMessage must run first,
 * since it looks up the slider and label, and nothing ticks until StartTimer is set.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EventMessage : MonoBehaviour
{
  public bool IsDestroying { get; private set; }
  public float disappearMessageTimer = float.PositiveInfinity;
  /// <summary>
  /// Position of the back-and-forth sweep, moving between 0 and 1.
  /// </summary>
  private float InfiniteTimer;
	private float DurationTimer;
	private float Progress = float.PositiveInfinity;
  public string Message;
  /// <summary>
  /// Seconds the disappear animation gets before the object is destroyed.
  /// </summary>
  private float destroyTimer = 2f;
	public string Button = "OK";
  public Action<EventMessage> ButtonAction;
	private Slider slider;
	private TMP_Text TimerText;
	public bool StartTimer;
	private bool INF_Forward = true;

	public void SetProgress(float progress)
	{
		Progress = progress;
		this.slider.direction = Slider.Direction.LeftToRight;
		this.slider.normalizedValue = Progress;
	}

	public void SetText(string text)
	{
		this.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = text;
	}

	public void StartLogMessage()
	{
    Transform message = transform.GetChild(0);
		message.GetChild(0).GetComponent<TMP_Text>().text = Message ?? "No message was provided.";
		slider = message.GetChild(1).GetComponent<Slider>();
		TimerText = message.GetChild(2).GetComponent<TMP_Text>();
		// The countdown label appears only for timers of 45 seconds or more; an infinite timer
		// passes this test.
		TimerText.gameObject.SetActive(disappearMessageTimer >= 45);
		// An infinite timer has no length to count from, so the slider range becomes 0 to 1 for
		// the sweep or for progress.
		slider.maxValue = !float.IsInfinity(disappearMessageTimer) ? disappearMessageTimer : 1;
		if (this.ButtonAction != null)
		{
			message.GetChild(3).GetComponentInChildren<TMP_Text>().text = Button;
			message.GetChild(3).GetComponent<Button>().onClick.AddListener(
				() =>
				{
					ButtonAction(this);
				});
			return;
		}
		message.GetChild(3).gameObject.SetActive(false);
	}

	private void Update()
	{
		if (IsDestroying)
		{
			destroyTimer -= Time.unscaledDeltaTime;
			if (destroyTimer <= 0)
				Destroy(gameObject);
			return;
		}
		if (!StartTimer)
		{
			return;
		}
		// Sweep example: InfiniteTimer starts at 0, so the first frame pushes it below 0 and it
		// turns around. It then climbs to 1, turns again and falls back, and the slider direction
		// flips with each turn.
		if (float.IsInfinity(disappearMessageTimer))
		{
			this.DurationTimer += Time.unscaledDeltaTime;
			this.TimerText.gameObject.SetActive(this.DurationTimer >= 10f);
			this.TimerText.text = "Busy for " + this.GetTimerText(this.DurationTimer);
			if (float.IsInfinity(this.Progress))
			{
				slider.direction = this.INF_Forward ? Slider.Direction.LeftToRight : Slider.Direction.RightToLeft;
				if (this.INF_Forward)
				{
					this.InfiniteTimer -= Time.unscaledDeltaTime;
					if (this.InfiniteTimer <= 0f)
					{
						this.INF_Forward = false;
					}
				}
				else
				{
					this.InfiniteTimer += Time.unscaledDeltaTime;
					if (this.InfiniteTimer >= 1f)
					{
						this.INF_Forward = true;
					}
				}
				this.slider.value = this.InfiniteTimer;
				return;
			}
			return;
		}
		this.disappearMessageTimer -= Time.unscaledDeltaTime;
		if (this.disappearMessageTimer <= 0f)
		{
			this.Disappear();
			return;
		}
		this.slider.value = this.disappearMessageTimer;
		this.TimerText.text = this.GetTimerText(this.disappearMessageTimer);
	}

	public void Disappear()
	{
		IsDestroying = true;
    GetComponent<Animator>().SetTrigger("disappear");
	}

	/// <summary>
	/// Examples: 45 gives "45s", 125 gives "2:05", and 3725 gives "1:02:05".
	/// </summary>
	private string GetTimerText(float timer)
	{
		if (timer <= 60)
		{
			return timer.ToString("0") + "s";
		}
		TimeSpan timeSpan = TimeSpan.FromSeconds((double)timer);
		if (timer < 3600)
		{
			return timeSpan.Minutes.ToString() + ":" + timeSpan.Seconds.ToString("00");
		}
		return string.Concat(new string[]
		{
			Math.Floor(timeSpan.TotalHours).ToString("0"),
			":",
			timeSpan.Minutes.ToString("00"),
			":",
			timeSpan.Seconds.ToString("00")
		});
	}
}
