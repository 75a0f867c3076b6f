using UnityEngine;

public static class ReticleScript
{
    public static Vector2 Position()
    {
        var num = Screen.width / 2;
        var num2 = Screen.height / 2;
        return new Vector3(num, num2, 0f);

    }
}
