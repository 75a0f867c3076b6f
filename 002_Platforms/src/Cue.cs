/*
 * Plays a cutscene cue when its object wakes: it can play the AudioSource, set an Animator trigger
 * and set a prize's motor pitch. On each enable it can also show a HUD message.
 */
using TMPro;
using System.Text.RegularExpressions;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Cue : MonoBehaviour
{
    public bool IsAnimation;
    public bool IsAudio;
    public AudioSource aud;
    public Animator Anim;
    public string Trigger;

    [Header("Message Cue")]
    public bool IsMessage;
    public string Message;

    [Header("Set Pitch")]
    public bool SetPitch;
    public float Pitch;
    public CutscenePrizeScript Prize;

    public float Duration = 5f;

    private void Awake()
    {
        if (aud == null)
        {
            aud = GetComponent<AudioSource>();
        }
        if (IsAudio)
        {
            aud.Play();
        }
        if (IsAnimation)
        {
            Anim.SetTrigger(Trigger);
        }
        if (SetPitch)
        {
            // CutscenePrizeScript adds 1 back, so the motor pitch ends equal to Pitch. Pitch 1.5
            // gives Magnitude 0.5 and then pitch 1.5.
            Prize.Magnitude = Pitch - 1f;
        }
    }

    private void OnEnable()
    {
        if (IsMessage)
        {
            HudScreenTextScript hudScreenTextScript = FindObjectOfType<HudScreenTextScript>();
            // Regex.Unescape turns escapes typed in the inspector, such as \n, into real
            // characters.
            hudScreenTextScript.ShowHudText(Duration, Regex.Unescape(Message));
            hudScreenTextScript.hudText.alignment = TextAlignmentOptions.Top;
        }
    }
}
