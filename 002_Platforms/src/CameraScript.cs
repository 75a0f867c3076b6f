using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public PlayerScript ps;
    public Transform playerPos, gameOverCharacterTarget, gameOverFadeTransform;
    public Vector3 offset;
    public float jumpHeight, GM_PositionHeight;
    public bool lookBehindButton, IgnoreCameraInputs, DenyRotationYMovement, NoFade;

    public void MobilePressed() { }
    public float GetLookBehindValue() { return 1f; }
    public void ChangeCamera(int camera, int state) { }
}
