/*
 * The NULL boss music. While it plays, each beat makes the school's glitch (SchoolRhythm) jump and turn
 * the other way; Drums plays the drum track over a hit and holds the glitch at full strength meanwhile.
 */
using PitStop;
using UnityEngine;

public class NullMusic : MonoBehaviour
{
    public NullRotationManager SchoolRhythm;
    [SerializeField] AudioSource drums;
    [SerializeField] float bpm = 120f;
    float beat, drumTime;

    void Update()
    {
        if (drumTime > 0f)
        {
            drumTime -= Time.unscaledDeltaTime;
            SchoolRhythm.Intensity = 1f;
            if (drumTime <= 0f) drums.Stop();
            return;
        }
        beat += Time.deltaTime * bpm / 60f;
        if (beat >= 1f)
        {
            beat--;
            SchoolRhythm.Intensity = 1f;
            SchoolRhythm.NegativeVal = -SchoolRhythm.NegativeVal;
        }
    }

    public void Drums(float duration)
    {
        drumTime = duration;
        drums.Play();
    }
}
