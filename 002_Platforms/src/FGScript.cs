/*
 * While enabled, this paints every camera's background solid red and moves the player to a fixed
 * far-off spot. When disabled, it restores skybox clearing, puts the player back, brings back the
 * school music and random events, and sets a white skybox.
 */
using UnityEngine;

public class FGScript : MonoBehaviour
{
    public GameObject player;
    private Vector3 regularPosition;
    public Material whiteSkybox;

    void Start()
    {
    }

    void Update()
    {

    }

    void OnEnable()
    {
        
        foreach(Camera cam in FindObjectsOfType<Camera>())
        {
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.backgroundColor = Color.red;
        }

        // The position is saved here so OnDisable can return the player to the spot where the
        // enable happened.
        regularPosition = player.transform.position;
        player.transform.position = new Vector3(10018.53f, 4f, 10002.09f);
    }

    void OnDisable()
    {
        foreach (Camera cam in FindObjectsOfType<Camera>())
        {
            cam.clearFlags = CameraClearFlags.Skybox;
            cam.backgroundColor = Color.black;
        }

        player.transform.position = regularPosition;
        FindObjectOfType<RandomEvent>().FadeMusicUp(FindObjectOfType<RandomEvent>().gameController.schoolMusic);
        FindObjectOfType<RandomEvent>().ResumeRandomEvents();
        RenderSettings.skybox = whiteSkybox;
    }
}
