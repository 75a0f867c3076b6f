/*
 * Sets up a closing sequence on start: it moves the player to a fixed spot, hides the HUD and
 * disables all characters. It also puts the game controller in exit mode and silences its audio,
 * noise and fog.
 */
using UnityEngine;

public class LoggedOnAs : MonoBehaviour
{
    void Start()   // Use this for initialization
    {
        Camera.main.fieldOfView = 60f;
        GameObject.Find("Player").transform.position = new Vector3(-754f, 4f, -55f);
        GameObject.Find("Player").GetComponent<PlayerScript>().SetHudOff();
        Camera.main.fieldOfView = 60f;
        GameObject.Find("GameController").GetComponent<GameControllerScript>().SetAllCharacters(false);
        GameObject.Find("GameController").GetComponent<GameControllerScript>().EnableExitMode();
        GameObject.Find("GameController").GetComponent<AudioSource>().mute = true;
        GameObject.Find("GameController").GetComponent<AudioSource>().Stop();
        GameObject.Find("GameController").GetComponent<GameControllerScript>().StopNoise();
        GameObject.Find("GameController").GetComponent<FogScript>().stopFog = true;
        RenderSettings.fog = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame, pinning stamina at 0 and walk speed at 10 over any other changes.
        GameObject.Find("Player").GetComponent<PlayerScript>().stamina = 0;
        GameObject.Find("Player").GetComponent<PlayerScript>().walkSpeed = 10f;
    }
}
