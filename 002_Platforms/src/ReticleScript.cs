/*
 * Returns the screen centre in pixels by integer division; 1920×1080 gives (960, 540).
 */
using UnityEngine;

public static class ReticleScript
{
    public static Vector2 Position()
    {
        var centerX = Screen.width / 2;
        var centerY = Screen.height / 2;
        return new Vector3(centerX, centerY, 0f);

    }
}
