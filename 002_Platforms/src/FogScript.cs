/*
 * Drives the scene fog through three modes: a timed fog event, the underwater fog used while the
 * camera is below the flood, and a black blinding fog. StartFading sets the duration and fades the
 * density up. When Update's countdown runs out, it fades the density back down. LateUpdate
 * switches to cyan underwater fog whenever the flood is active and the camera is low enough, and
 * it publishes FloodFog for the flood script. Otherwise it keeps the fog and particle colors
 * matched to the exit-mode cheat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FogScript : MonoBehaviour
{
    public GameControllerScript gc;
    public RandomEvent events;
    public FogControllerScript fog;
    public ParticleSystem fogParticle;
    public Color normalColor;
    public AudioSource fogDevice;
    public AudioClip aud_fogStopped;
    public NotebookScript[] OrderOfNotebooks;
    public GameObject[] OrderOfCharacters;
    bool started;
    bool blinding;
    public float timer;
    public bool stopFog;
    public bool FloodFog;

    void Start()
    {
        fogParticle.Stop();
        fog.ChangeFogColor(normalColor);
    }

    void Update()
    {
        // The stop branch runs once per event, because it clears started.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else if (started)
        {
            started = false;
            timer = 0;
            var main = fogParticle.main;
            // Turning off looping lets the existing particles finish instead of cutting them off.
            main.loop = false;
            fogDevice.Stop();
            fogDevice.PlayOneShot(aud_fogStopped);
            StartCoroutine(FadeFogOut());
        }

    }

    private void LateUpdate()
    {
        // The camera counts as underwater below the flood's height plus 22.66377. For example, a
        // flood at y = -20 gives a threshold of 2.66377.
        if (events.floodScript != null && events.floodScript.isActiveAndEnabled && gc.cameraTransform.position.y < events.floodScript.transform.position.y + 22.66377f)
        {
            // Cyan fog is applied only on the frame the camera goes under, not on every frame.
            if (!FloodFog)
            {
                fog.EnableFog(true);
                fog.ChangeFogColor(Color.cyan);
                fog.FogDensity(0.1f);
            }
            FloodFog = true;
        }
        else
        {
            if (FloodFog)
            {
                FloodFog = false;
                // On leaving the water, fog turns off, or it returns to black at density 0.12 if a
                // blind is active.
                if (!blinding)
                {
                    fog.EnableFog(false);
                    fog.FogDensity(0);
                }
                else if (blinding)
                {
                    fog.FogDensity(0.12f);
                    fog.ChangeFogColor(Color.black);
                }
            }
            // Runs every frame while above water, so switching the cheat on or off recolors the
            // fog at once. The particle color has its alpha forced to 1.
            if (!events.codeRed && !stopFog && !blinding)
            {
                var main = fogParticle.main;

                if (gc.exitModeCheatActive)
                {
                    fog.ChangeFogColor(gc.redColor);
                    Color c = gc.redColor;
                    c.a = 1;
                    main.startColor = c;
                }
                else
                {
                    fog.ChangeFogColor(normalColor);
                    Color c = normalColor;
                    c.a = 1;
                    main.startColor = c;
                }
            }
        }

    }

    public void StartFading(float time)
    {
        var main = fogParticle.main;
        timer = time;
        started = true;
        // Looping keeps particles emitting until Update clears it when the timer expires.
        main.loop = true;
        fogParticle.Play();
        fogDevice.Play();
        StartCoroutine(FadeFogIn());
    }

    /// <summary>
    /// Blinds the player with dense black fog.
    /// </summary>
    public void TheTest_BlindPlayer()
    {
        blinding = true;
        fog.EnableFog(true);
        fog.ChangeFogColor(Color.black);
        fog.FogDensity(0.2f);
    }

    /// <summary>
    /// Stops the blinding and disables the fog.
    /// </summary>
    public void TheTest_StopBlinding()
    {
        blinding = false;
        fog.EnableFog(false);
    }

    IEnumerator FadeFogIn()
    {
        float fogDensity = 0.05f;
        float density = 0.0f;
        fog.FogDensity(0);
        fog.EnableFog(true);
        // Density rises 0.008 per second, so reaching 0.05 takes about 6.25 seconds. The final
        // call removes any overshoot.
        while (fog.CurrentDensity() < fogDensity)
        {
            density += 0.008f * Time.deltaTime;
            fog.FogDensity(density);
            yield return null;
        }
        fog.FogDensity(0.05f);
    }
    IEnumerator FadeFogOut()
    {
        float fogDensity = 0.0f;
        float density = 0.05f;
        fog.FogDensity(0.05f);
        // This mirrors the fade-in: about 6.25 seconds down to zero, after which fog is switched
        // off.
        while (fog.CurrentDensity() > fogDensity)
        {
            density -= 0.008f * Time.deltaTime;
            fog.FogDensity(density);
            yield return null;
        }
        fog.FogDensity(0);
        fog.EnableFog(false);
    }
}
