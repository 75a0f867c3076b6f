/*
 * The first-person camera (on Camera.main). Each LateUpdate it stands at playerPos + offset, raised
 * by jumpHeight while the player is in the jump rope (Jump or the mobile button jumps), and faces
 * the player's way, turned round while LookBack or lookBehindButton is held unless
 * DenyRotationYMovement. It keeps the up-down angle it was given (BaldiCameraScript's rig), and
 * ChangeCamera can turn the view over. After game over it drops to GM_PositionHeight above the
 * player's floor and turns to gameOverCharacterTarget while gameOverFadeTransform closes in, unless
 * NoFade. While IgnoreCameraInputs is set it leaves the camera to others (spectating, cut-scenes).
 */
using Platforms;
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public PlayerScript ps;
    public Transform playerPos, gameOverCharacterTarget, gameOverFadeTransform;
    public Vector3 offset;
    public float jumpHeight, GM_PositionHeight = 5f;
    public bool lookBehindButton, IgnoreCameraInputs, DenyRotationYMovement, NoFade;
    private PlatPlayer input;
    private float velocity;
    private Vector3 turn;

    private void Awake() => input = PlatTools.GetPlatformPlayer();

    private void LateUpdate()
    {
        if (IgnoreCameraInputs) return;
        if (ps.gameOver)
        {
            if (!NoFade)
            {
                gameOverFadeTransform.gameObject.SetActive(true);
                gameOverFadeTransform.localScale = Vector3.Lerp(gameOverFadeTransform.localScale, Vector3.zero, Time.unscaledDeltaTime);
            }
            if (gameOverCharacterTarget == null) return;
            // The player stands 4 units above its floor (PlayerScript keeps it at 4, 24 or 44).
            Vector3 eye = playerPos.position + Vector3.up * (GM_PositionHeight - 4f), face = gameOverCharacterTarget.position;
            face.y = eye.y;
            transform.position = eye;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(face - eye), 10f * Time.unscaledDeltaTime);
            return;
        }
        if (input.GetButtonDown("Jump")) MobilePressed();
        jumpHeight += velocity * Time.deltaTime;
        velocity -= 20f * Time.deltaTime;
        if (jumpHeight <= 0f || !ps.jumpRope) jumpHeight = velocity = 0f;
        Vector3 f = transform.forward;
        transform.position = playerPos.position + offset + Vector3.up * jumpHeight;
        transform.rotation = Quaternion.Euler(-Mathf.Atan2(f.y, new Vector2(f.x, f.z).magnitude) * Mathf.Rad2Deg,
            playerPos.eulerAngles.y + turn.y + (GetLookBehindValue() < 0f ? 180f : 0f), turn.z);
    }

    // A jump in the jump rope, from the ground only.
    public void MobilePressed()
    {
        if (ps.jumpRope && jumpHeight <= 0f) velocity = 8f;
    }

    // -1 while the camera looks behind (things placed or thrown "forward" go the way it looks), else 1.
    public float GetLookBehindValue() => !IgnoreCameraInputs && !DenyRotationYMovement && (lookBehindButton || input.GetButton("LookBack")) ? -1f : 1f;

    // Half turns of the view about its axis (1: upside down, as Fliparoo's ceiling walk) and about the vertical.
    public void ChangeCamera(int camera, int state) => turn = new Vector3(0f, state * 180f, camera * 180f);
}
