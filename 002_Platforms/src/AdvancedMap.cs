/*
 * Drives the minimap camera. Normally it follows 70 units above the main camera, looking straight
 * down and rotating with the player's yaw. In advanced mode the player flies it freely while the
 * world is frozen. Advanced mode is toggled by the AdvancedMap button or, on touch, by MapPressed;
 * in multiplayer it sets the manager's PauseMovement instead of stopping time.
 */
using UnityEngine;
using TMPro;

public class AdvancedMap : MonoBehaviour
{
    bool advancedOn;
    public Transform miniCamera;
    public GameObject m;
    public TMP_Text text;

    Platforms.PlatPlayer platInput;
    // Start is called before the first frame update
    void Start()
    {
        platInput = Platforms.PlatTools.GetPlatformPlayer();
    }

    // Update is called once per frame
    void Update()
    {
        // Opening or closing the map always leaves advanced mode and releases the multiplayer
        // movement pause.
        if (platInput.GetButtonDown("OpenMap"))
        {
            if (advancedOn && !MultiplayerManager.isActive) Time.timeScale = Settings.GetFloat("TimeSpeed", 1f);
            advancedOn = false;
            if (MultiplayerManager.isActive)
            {
                MultiplayerManager.instance.PauseMovement = false;
            }
        }

        if (platInput.GetButtonDown("AdvancedMap"))
        {
            // While PauseMovement is already set (chat, a quiz), advanced mode cannot be turned on.
            if (MultiplayerManager.isActive && MultiplayerManager.instance.PauseMovement && !advancedOn) return;
            advancedOn = !advancedOn;
            if(MultiplayerManager.isActive)
            {
                MultiplayerManager.instance.PauseMovement = advancedOn;
            }
            else if (!advancedOn)
            {
                Time.timeScale = Settings.GetFloat("TimeSpeed", 1f);
            }
        }
        if(advancedOn)
        {
            m.SetActive(true);
            if (InputManager.usingTouch)
            {
                text.text = "You can now move. Press the map to turn off advanced mode.";
            }
            else
            {
                text.text = "You can now move. Press " + platInput.GetKeyName("AdvancedMap") + " to turn off advanced mode.";
            }

            // Single player freezes the world. The movement below is applied per frame rather than
            // scaled by deltaTime, so it still works at time scale 0.
            if (!MultiplayerManager.isActive)
            {
                Time.timeScale = 0;
            }
            Vector3 forward = Vector3.zero;
            Vector3 strafe = Vector3.zero;
            float speed = 1.5f;
            // Each input axis is halved and then scaled by speed: full forward moves 0.75 units
            // per frame, or 2.5 with Run held.
            forward = miniCamera.GetChild(0).forward * InputManager.Forward() * .5f;
            strafe = miniCamera.GetChild(0).right * InputManager.Strafe() * .5f;

            if (platInput.GetButton("Run")) speed = 5;

            miniCamera.position += (forward + strafe) * speed;

            float mouseX = InputManager.TurnX() * 0.8f;
            // The camera points down, so turning is a rotation about its local z axis.
            miniCamera.localEulerAngles += new Vector3(0, 0, -mouseX * Settings.GetFloat("TurnSensitivity", 1f));
        }
        else
        {
            if (InputManager.usingTouch)
            {
                text.text = "Press the map to turn on advanced mode.";
            }
            else
            {
                text.text = "Press " + platInput.GetKeyName("AdvancedMap") + " to turn on advanced mode.";
            }

            miniCamera.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y + 70, Camera.main.transform.position.z);
            // Negating the player's yaw keeps the map turning with the player.
            miniCamera.eulerAngles = new Vector3(90, 0, -Camera.main.transform.eulerAngles.y);
            m.SetActive(false);
        }
    }

    public void MapPressed()
    {
        if (InputManager.usingTouch)
        {
            advancedOn = !advancedOn;
            if (MultiplayerManager.isActive) MultiplayerManager.instance.PauseMovement = advancedOn;
            else if (!advancedOn) Time.timeScale = Settings.GetFloat("TimeSpeed", 1f);
        }
    }
}
