/*
 * Shows a random game-over image for five seconds and then loads the next scene. With the rare
 * image, it instead turns the image red, plays the audio and closes the application five seconds
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Rendering;

#pragma warning disable 0649

public class GameOverScript : MonoBehaviour
{
    public Texture[] images = new Texture[10];

    RawImage image;
    float delay;

    public Texture rare;
    float chance;

    AudioSource audioDevice;

    public SceneLoader loader;
    public GameObject loadingScreen;

    void Start()
    {
        Time.timeScale = Settings.GetFloat("TimeSpeed", 1f);
        image = GetComponent<RawImage>();
        audioDevice = GetComponent<AudioSource>();

        delay = 5.0f;

        // The roll is between 1 and 99; below 98 a normal image is picked, and the remaining rolls
        // show the rare one.
        chance = UnityEngine.Random.Range(1.00f, 99.00f);

        if (chance < 98.00f)
        {
            // With the ten-slot default, Range(0, 9) rounded gives an index from 0 to 9.
            var random = Mathf.RoundToInt(UnityEngine.Random.Range(0f, images.Length - 1));

            image.texture = images[random];
        }
        else
        {
            image.texture = rare;
        }

        // At local hour 3 the rare image is forced regardless of the roll, and Update later loads
        // THREEAM instead.
        if (DateTime.Now.Hour == 3)
        {
            image.texture = rare;
            image.transform.localScale = new Vector3(0.6954246f, 2.412767f, 0.534942f);
        }

    }

    void Update()
    {
        delay -= 1f * Time.deltaTime;

        if (delay <= 0f)
        {
            if (DateTime.Now.Hour == 3)
            {
                threeAMJumpscare.PlacefaceJumpscare = true;
                loader.LoadScene("THREEAM");
                return;
            }

            if (chance < 98.00f)
            {
                loader.LoadScene("Starter");
                return;
            }

            image.transform.localScale = new Vector3(3.136597f, 2.412767f, 2.412767f);
            image.color = Color.red;

            if (!audioDevice.isPlaying)
            {
                audioDevice.Play();
            }

            // delay keeps falling past zero, so this fires five seconds after the rare screen
            // begins.
            if (delay <= -5f)
            {
                ApplicationConfigure.closeApplication();
            }
        }
    }
}
