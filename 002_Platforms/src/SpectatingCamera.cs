/*
 * Positions the camera for a spectator, following whichever object SpectatingHud has focused,
 * which must sit on the same GameObject. In first person it turns the Cinemachine free-look rig
 * off and places the main camera at the target's eyes with the target's rotation. In third person
 * it turns the rig back on and moves a helper "Spectating Object" that the rig follows, setting
 * the orbit angle from the HUD. Normal camera input is suppressed while spectating and restored on
 * disable.
 */
using Cinemachine;
using Photon.Pun;
using UnityEngine;

public class SpectatingCamera : MonoBehaviour
{
	private void Start()
	{
		this.spectatingHud = base.GetComponent<SpectatingHud>();
		this.ps = Object.FindObjectOfType<PlayerScript>();
		this.MainCamera = Object.FindObjectOfType<CameraScript>().GetComponent<Camera>();
		Object.FindObjectOfType<CameraScript>().IgnoreCameraInputs = true;
		// This empty object is the rig's follow and look-at target; LateUpdate moves it onto the
		// spectated object.
		this.MainObject = new GameObject("Spectating Object");
		this.MainCameraMovement.enabled = true;
		this.Cam.gameObject.SetActive(true);
		this.Cam.Follow = this.MainObject.transform;
		this.Cam.LookAt = this.MainObject.transform;
		// Touch axes are zeroed so leftover swipe input does not spin the orbit on the first
		// frame.
		MobileTouchScript.XAxis = 0f;
		MobileTouchScript.YAxis = 0f;
	}

	private void OnDisable()
	{
		// Returns early when the rig references are already destroyed, such as during scene
		// teardown.
		if (this.MainCameraMovement == null || this.Cam == null)
		{
			return;
		}
		this.MainCameraMovement.enabled = false;
		this.Cam.gameObject.SetActive(false);
		this.MainCamera.fieldOfView = 60f;
		this.ps.cameraScript.IgnoreCameraInputs = false;
	}

	private void Disable3DCamera()
	{
		this.MainCameraMovement.enabled = false;
		this.MainCamera.fieldOfView = 60f;
		this.Cam.gameObject.SetActive(false);
	}

	private void Enable3DCamera()
	{
		this.MainCameraMovement.enabled = true;
		this.Cam.gameObject.SetActive(true);
	}

	private void Update()
	{
		// The mouse stays unlocked every frame while spectating, so the HUD buttons can be
		// clicked.
		if (this.gc.mouseLocked)
		{
			this.gc.mouseLocked = false;
			this.gc.UnlockMouse();
		}
		if (!this.spectatingHud.FirstPerson)
		{
			// The orbit angle accumulates horizontal touch motion scaled by the player's mouse
			// sensitivity.
			this.spectatingHud.SetAngle(this.spectatingHud.SpectatingAngle + MobileTouchScript.XAxis * this.ps.mouseSensitivity);
		}
	}

	/// <summary>
	/// Runs in LateUpdate so the camera reads the target's position after it has moved this frame.
	/// </summary>
	private void LateUpdate()
	{
		if (this.spectatingHud.FocusedGameObject != null)
		{
			if (this.spectatingHud.FirstPerson)
			{
				this.MainCamera.nearClipPlane = 0.3f;
				// Eye height is 0.8 above the pivot; for Baldi it becomes 4.8, or 0.6 while
				// FlattenDuration is positive.
				Vector3 eyeOffset = new Vector3(0f, 0.8f, 0f);
				if (this.spectatingHud.FocusedGameObject.name == "Baldi")
				{
					eyeOffset.y += ((this.gc.baldiScrpt.FlattenDuration > 0f) ? -0.2f : 4f);
				}
				if (this.Cam.isActiveAndEnabled)
				{
					this.Disable3DCamera();
				}
				this.MainCamera.transform.position = this.spectatingHud.FocusedGameObject.transform.position + eyeOffset;
				this.MainCamera.transform.rotation = this.spectatingHud.FocusedGameObject.transform.rotation;
				return;
			}
			this.MainCamera.nearClipPlane = 1f;
			// The orbit target sits 1 unit up; for Baldi that is 5, or 0.8 while flattened.
			float followHeight = 1f;
			if (this.spectatingHud.FocusedGameObject.name == "Baldi")
			{
				followHeight += ((this.gc.baldiScrpt.FlattenDuration > 0f) ? -0.2f : 4f);
			}
			if (!this.Cam.isActiveAndEnabled)
			{
				this.Enable3DCamera();
			}
			this.MainObject.transform.position = this.spectatingHud.FocusedGameObject.transform.position + new Vector3(0f, followHeight, 0f);
			this.Cam.m_XAxis.Value = this.spectatingHud.SpectatingAngle;
		}
	}

	private Camera MainCamera;

	private SpectatingHud spectatingHud;

	private GameObject MainObject;

	public GameControllerScript gc;

	private PlayerScript ps;

	public CinemachineFreeLook Cam;

	public CinemachineBrain MainCameraMovement;
}
