/*
 * Tints the skybox from the real local clock. Each frame, Update picks the day or night material
 * and samples timeGradient by time of day, until Stop freezes it. Start calls Stop when the
 * "IRLDaylight" setting is off. OnDisable resets the day material to a fixed grey tint and
 * exposure 1. The tint goes to "_Tint" or "_SkyTint", whichever the current skybox shader has.
 */
using UnityEngine;
using System;

public class Daylight : MonoBehaviour
{
    public Gradient timeGradient;

    private float secondsOfToday;
    private float seconds;

    public Material day;
    public Material night;
    private bool stopLight;

    [SerializeField]
    private bool WeirdSky;

    private void Start()
    {
        if (!Settings.GetBool("IRLDaylight", true))
        {
            Stop();
        }
    }

    private void OnDisable()
    {
        RenderSettings.skybox = day;

        if (RenderSettings.skybox.HasProperty("_Tint"))
        {
            RenderSettings.skybox.SetColor("_Tint", new Color(.502f, .502f, .502f, .502f));
        }
        else if (RenderSettings.skybox.HasProperty("_SkyTint"))
        {
            RenderSettings.skybox.SetColor("_SkyTint", new Color(.502f, .502f, .502f, .502f));
        }

        RenderSettings.skybox.SetFloat("_Exposure", 1f);
    }

    public void Stop()
    {
        RenderSettings.skybox = day;
        // With WeirdSky set, the gradient's first colour is used instead of plain grey.
        if (WeirdSky)
        {
            if (RenderSettings.skybox.HasProperty("_Tint"))
            {
                RenderSettings.skybox.SetColor("_Tint", timeGradient.Evaluate(0));
            }
            else if (RenderSettings.skybox.HasProperty("_SkyTint"))
            {
                RenderSettings.skybox.SetColor("_SkyTint", timeGradient.Evaluate(0));
            }
        }
        else
        {
            if (RenderSettings.skybox.HasProperty("_Tint"))
            {
                RenderSettings.skybox.SetColor("_Tint", new Color(.502f, .502f, .502f, .502f));
            }
            else if (RenderSettings.skybox.HasProperty("_SkyTint"))
            {
                RenderSettings.skybox.SetColor("_SkyTint", new Color(.502f, .502f, .502f, .502f));
            }
        }
        stopLight = true;
        RenderSettings.skybox.SetFloat("_Exposure", 1f);
    }

    void Update()
    {
        if (!stopLight)
        {
            TimeSpan t = DateTime.Now.Subtract(DateTime.Today);
            secondsOfToday = (float)t.TotalSeconds;
            // Morning half: the night skybox shows before 18000 seconds (05:00), and the day
            // skybox from then until noon.
            if (secondsOfToday <= 43200)
            {
                if (secondsOfToday >= 18000)
                {
                    RenderSettings.skybox = day;
                }
                else
                {
                    RenderSettings.skybox = night;
                }
                seconds = secondsOfToday;
            }
            else
            {
                // Afternoon half: the day skybox shows until 75600 seconds (21:00), and the night
                // skybox after.
                if (secondsOfToday < 75600)
                {
                    RenderSettings.skybox = day;
                }
                else
                {
                    RenderSettings.skybox = night;
                }
                // Mirrors the time around noon, so the gradient is sampled only from 0 to 0.5. At
                // 18:00 (64800 seconds) this gives 21600 and t = 0.25, the same value as 06:00.
                seconds = 86400 - secondsOfToday;
            }
            Color color = timeGradient.Evaluate(seconds / 86400);
            if (RenderSettings.skybox.HasProperty("_Tint"))
            {
                RenderSettings.skybox.SetColor("_Tint", color);
            }
            else if (RenderSettings.skybox.HasProperty("_SkyTint"))
            {
                RenderSettings.skybox.SetColor("_SkyTint", color);
            }
        }
        
    }
}
