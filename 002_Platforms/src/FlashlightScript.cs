/*
 * Toggles the attached light with the Flashlight Toggle button when the game is not paused and not
 * in multiplayer, playing an on or off clip. The light starts off and is forced to vertex lighting
 * when the Optimize setting is on.
 */
using UnityEngine;

public class FlashlightScript : MonoBehaviour
{
    Light flashLight;
    public bool on;

    public AudioClip aud_on;
    public AudioClip aud_off;

    Platforms.PlatPlayer input;

    void Start()
    {
        input = Platforms.PlatTools.GetPlatformPlayer();
        flashLight = GetComponent<Light>();
        flashLight.enabled = false;
        if (Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault))
        {
            flashLight.renderMode = LightRenderMode.ForceVertex;
        }
    }

    void Update()
    {
        if (input.GetButtonDown("Flashlight Toggle") & Time.timeScale != 0 & !MultiplayerManager.isActive)
        {
            flashLight.enabled = !flashLight.enabled;
            on = flashLight.enabled;

            AudioClip clip;
            if (flashLight.enabled)
                clip = aud_on;
            else
                clip = aud_off;

            // A temporary AudioSource is added for each toggle and destroyed after the clip's
            // length, so sounds from quick toggles can overlap.
            AudioSource device = this.gameObject.AddComponent<AudioSource>();
            device.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ASFX : null;
            device.PlayOneShot(clip, 1f);
            Destroy(device, clip.length);
        }
    }
}
