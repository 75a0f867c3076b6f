/*
 * Shows a timed message whose slider drains as the timer runs out, using unscaled time so a paused
 * game does not stop it. When the timer runs out, or Disappear is called, the "disappear"
 * animation trigger fires and the object is destroyed 2 s later. Each frame, the panel width
 * follows the text width.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MiniEventMessage : MonoBehaviour
{
    public string Message;
    /// <summary>
    /// Defaults to infinity, so the message only goes away when Disappear is called directly unless
    /// a finite time is set before Start.
    /// </summary>
    public float disappearMessageTimer = Mathf.Infinity;
    public Slider slider;
    public bool StartTimer = false;

    public RectTransform This;
    public TMP_Text MessageText;
    public RectTransform MessageTextRect;

    public Animator Anim;

    public void StartLogMessage()
    {
        MessageText.text = Message ?? "No message was provided.";
        slider.maxValue = disappearMessageTimer;
    }

    private void Start()
    {
        StartLogMessage();
        StartTimer = true;
    }

    public bool IsDestroying { get; private set; } = false;
    private float destroyTimer = 2f;
    private void Update()
    {
        if (IsDestroying)
        {
            // The 2 s grace period lets the "disappear" animation play before the object is
            // destroyed.
            destroyTimer -= Time.unscaledDeltaTime;
            if (destroyTimer <= 0f)
                Destroy(gameObject, 0f);
            return;
        }

        if (!StartTimer)
            return;

        disappearMessageTimer -= Time.unscaledDeltaTime;
        if (disappearMessageTimer <= 0f)
        {
            Disappear();
            return;
        }

        slider.value = disappearMessageTimer;
        var rected = This.sizeDelta;

        // The panel is kept 11 units wider than the message text.
        rected.x = MessageTextRect.sizeDelta.x + 11f;

        This.sizeDelta = rected;
    }

    public void Disappear()
    {
        IsDestroying = true;
        Anim.SetTrigger("disappear");
    }
}
