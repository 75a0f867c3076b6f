/*
 * Thin wrappers over Unity's global RenderSettings fog color, on/off state and density, so every
 * caller reads and writes the same scene-wide fog.
 */
using UnityEngine;

public class FogControllerScript : MonoBehaviour
{
    public void ChangeFogColor(Color color)
    {
        RenderSettings.fogColor = color;
    }

    public void EnableFog(bool enabled)
    {
        RenderSettings.fog = enabled;
    }

    public bool FogEnabled(bool enabled)
    {
        return RenderSettings.fog;
    }

    public void FogDensity(float value)
    {
        RenderSettings.fogDensity = value;
    }
    /// <summary>
    /// Returns the current density inside the game.
    /// </summary>
    /// <returns></returns>
    public float CurrentDensity()
    {
        return RenderSettings.fogDensity;
    }
}
