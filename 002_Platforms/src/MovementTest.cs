/*
 * Moves a CharacterController and steers the main camera from platform input, for quick movement
 * testing.
 */
using Platforms;
using UnityEngine;

public class MovementTest : MonoBehaviour
{
    private PlatPlayer input;

    private CharacterController cc;

    private float rotationy;

    private void Start()
    {
        // Resets timeScale and locks the cursor so the test starts unpaused with mouse look.
        Time.timeScale = 1f;
        cc = GetComponent<CharacterController>();
        input = PlatTools.GetPlatformPlayer();
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void Update()
    {
        Vector3 strafeMove = transform.right * input.GetAxis("Strafe");
        Vector3 forwardMove = transform.forward * input.GetAxis("Forward");
        // Normalizing the combined direction keeps diagonal movement at the same 10 units per
        // second as straight movement.
        cc.Move((strafeMove + forwardMove).normalized * 10f * Time.deltaTime);
        // Yaw turns the body at up to 350 degrees per second. Pitch is kept separately, clamped to
        // ±90, and applied to the main camera together with the body's yaw.
        transform.eulerAngles += new Vector3(0f, input.GetAxis("Look") * 350f * Time.deltaTime);
        rotationy -= input.GetAxis("LookUp") * 350f * Time.deltaTime;
        rotationy = Mathf.Clamp(rotationy, -90f, 90f);
        Camera.main.transform.eulerAngles = new Vector3(rotationy, transform.eulerAngles.y);
    }
}
