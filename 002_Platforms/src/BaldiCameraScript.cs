/*
 * Drives a separate camera rig that the main camera follows. Mouse input turns the parent for yaw
 * and turns this object for pitch and look-back. Each frame the main camera copies this pose,
 * except after game over, when this object copies the main camera instead. The audio listener
 * moves here, and the view-distance and occlusion settings apply to BaldiCam at start and on every
 * change.
 */
using UnityEngine;
using Platforms;

public class BaldiCameraScript : MonoBehaviour
{
	private Transform cameraRotation;
	float mouseSensitivity;
	float rotationY;
	public PlayerScript ps;
	public Transform playerCamera;

	private PlatPlayer player;

	public Camera BaldiCam;

	void Start()
	{
		playerCamera = Camera.main.transform;
		player = PlatTools.GetPlatformPlayer();
		cameraRotation = this.transform.parent;

		playerCamera.GetComponent<AudioListener>().enabled = false;
		gameObject.AddComponent<AudioListener>();

		OnDistanceChanged("Distance", Settings.GetInt("Distance", GameOptimizer.CameraOptimizationDefault));
		OnDistanceChanged("OcclusionCulling", Settings.GetBool("OcclusionCulling", GameOptimizer.OptimizationDefault));

		Settings.OnSettingChanged += OnDistanceChanged;
	}
	void OnDistanceChanged(string name, object val)
	{
		if (name == "Distance")
		{
			int[] values = { 100, 200, 500, 10000 };
			// Index 2 gives a far plane of 500 and a near plane of 0.1, while indices 0 and 1 keep
			// the near plane at 1.
			BaldiCam.farClipPlane = values[(int)val];
			BaldiCam.nearClipPlane = (int)val >= 2 ? 0.1f : 1;
		}

		if (name == "OcclusionCulling")
		{
			BaldiCam.useOcclusionCulling = (bool)val;

			// The BB mode type always turns occlusion culling off, whatever the setting says.
			if (Settings.GetString("ModeType", "Normal") == "BB")
				BaldiCam.useOcclusionCulling = false;
		}
	}

	void OnDestroy() => Settings.OnSettingChanged -= OnDistanceChanged;

	// Update is called once per frame
	void Update()
	{
		MouseMove();

		if (ps.gameOver)
		{
			this.transform.position = playerCamera.transform.position;
			transform.rotation = playerCamera.transform.rotation;
		}
		else
		{
			playerCamera.transform.position = transform.position;
			playerCamera.transform.rotation = transform.rotation;
		}
	}

	void MouseMove()
    {
        if (MultiplayerManager.isActive && MultiplayerManager.instance.PauseMovement)
            return;

        // up down
        if (Settings.GetBool("3d movement", false))
        {
            rotationY -= InputManager.TurnY(true) * Settings.GetFloat("TurnSensitivity");
            rotationY = Mathf.Clamp(rotationY, -90f, 90f);
        }
        else
        {
            rotationY = 0;
        }

        //left right
        mouseSensitivity = Settings.GetFloat("TurnSensitivity");

		// Scaling by timeScale stops turning while the game is paused at timeScale zero.
		cameraRotation.eulerAngles += new Vector3(0, InputManager.TurnX(false) * mouseSensitivity * Time.timeScale);
        transform.localEulerAngles = new Vector3(rotationY, player.GetButton("LookBack") || ps.cameraScript.lookBehindButton ? 180f : 0f);
    }
}
