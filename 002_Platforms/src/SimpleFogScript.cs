/*
 * Each frame removes the skybox, sets ambient light to black and enables white fog, whose density
 * eases from CurrentDensity to ToDensity over the first half second of unscaled time and then
 * holds.
 */
using UnityEngine;

public class SimpleFogScript : MonoBehaviour
{
    public float ToDensity = 0.3f;
    public float CurrentDensity;
    private float CurrentTime;

    void Update()
    {
        CurrentTime += Time.unscaledDeltaTime;
        RenderSettings.skybox = null;
        RenderSettings.ambientLight = Color.black;
        RenderSettings.fog = true;
        RenderSettings.fogColor = Color.white;
        RenderSettings.fogDensity = Mathf.Lerp(CurrentDensity, ToDensity, Mathf.InverseLerp(0, 0.5f, CurrentTime));
    }
}
