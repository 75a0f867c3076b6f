/*
 * Keeps a smoothed frame time from the unscaled delta and writes the matching frames per second,
 * rounded to a whole number, into a text label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FPScript : MonoBehaviour
{
    float deltaTime = 0.0f;
    public TMP_Text fpsText;

    void Update()
    {
        // Each frame moves the estimate 10% of the way toward the newest frame time.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{1:0.}", msec, fps);
        string t = "FPS: " + text;
        fpsText.text = t;
    }
}
