/*
 * Sets up the normal ending and returns to the title scene when the player walks into its exit
 * collider. Start places the player at a fixed spot facing 180 degrees and hides the HUD. It turns
 * off characters, exit mode, noclip, game audio and fog, hides the Environment object, and calls
 * LoseItem for slots 0 to 5. Each frame keeps the player's stamina and speeds fixed, and enables
 * the exit collider once the door reports open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NormalEndingScript : MonoBehaviour
{
    public AudioSource audioDevice;
    public DoorScript door;

    private PlayerScript player;
    public Collider collide;

    private GameControllerScript gc;
    private void Start()
    {
        FindObjectOfType<Daylight>().Stop();

        Camera.main.fieldOfView = 60f;

        player = GameObject.Find("Player").GetComponent<PlayerScript>(); //get the player object
        player.transform.position = new Vector3(-784f, 4f, -55f);
        player.SetPosition(new Vector3(-784f, 4f, -55f));
        player.SetRotation(Quaternion.Euler(new Vector3(0f, 180f, 0f)));
        player.SetHudOff();

        gc = FindObjectOfType<GameControllerScript>();
        gc.SetAllCharacters(false);
        gc.EnableExitMode(false);
        gc.SetNoclip(false);
        gc.GetComponent<AudioSource>().mute = true;
        gc.GetComponent<AudioSource>().Stop();
        gc.StopNoise();
        gc.GetComponent<FogScript>().stopFog = true;

        RenderSettings.fog = false;
        RenderSettings.fogDensity = 0f;

        if (audioDevice == null)
        {
            // Without an assigned source, one is added here, routed to the ambience mixer group
            // only when an InputManager instance exists.
            audioDevice = base.gameObject.AddComponent<AudioSource>();
            audioDevice.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.AAmbience : null;
        }

        audioDevice.PlayOneShot(gc.aud_Switch, 1f);

        GameObject.Find("Environment").SetActive(false); //disable the environment mesh

        for (int i = 0; i < 6; i++)
        {
            gc.LoseItem(i);
        }
    }
    private void Update()
    {
        player.stamina = 100f;
        player.walkSpeed = 10f;
        player.runSpeed = 16f;

        if (door.bDoorOpen) //if the door is open
        {
            collide.enabled = true;
        }
    }
    private void LateUpdate()
    {
        // Item use is blocked only while the selected item index is 13.
        gc.Can_UseItems = !(gc.itemSelected == 13); //the player can't use the item if he has item
    }

    //when touching the collider
    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            SceneManager.LoadScene("Starter"); //go to the title
        }
    }
}
