/*
 * Fades the master mixer volume out while the Player is inside this trigger and back in after they
 * leave. Audio is a linear 0 to 1 level that moves 2.5 per second, so a full fade takes 0.4
 * seconds, and it is converted to decibels. At full silence it turns off CM's intensive audio
 * checking and clears captions. Leaving turns the checking back on unless the game is over.
 */
using UnityEngine;
using UnityEngine.Audio;

public class LibraryTrigger : MonoBehaviour
{
    private bool InsideLibrary;

    [SerializeField]
    private AudioMixer MainAudio;

    private float Audio;

    [SerializeField] public GameControllerScript GameController;

    private void Start()
    {
        Audio = 1f;
    }

    private void Update()
    {
        if (InsideLibrary)
        {
            if (Audio > 0f)
            {
                Audio -= Time.deltaTime * 2.5f;
                if (Audio <= 0f)
                {
                    Audio = 0f;
                    GameController.CM.ActivateIntensiveAudioSourceChecking = false;
                    if (GameController.CM.isActiveAndEnabled)
                    {
                        GameController.CM.DestroyAllCaptions(false);
                    }
                }
                // Lerp starts at 0.0001 so Log10 stays finite: level 1 gives 0 dB, and level 0
                // gives 0.0001, which is -80 dB.
                MainAudio.SetFloat("MasterVolume", Mathf.Log10(Mathf.Lerp(0.0001f, 1f, Audio)) * 20f);
            }
        }
        else if (Audio < 1f)
        {
            Audio += Time.deltaTime * 2.5f;
            if (Audio > 1f)
            {
                Audio = 1f;
            }
            MainAudio.SetFloat("MasterVolume", Mathf.Log10(Mathf.Lerp(0.0001f, 1f, Audio)) * 20f);
        }
    }

    /// <summary>
    /// The object is matched by the name "Player", and the flag is set again on each physics step
    /// it stays inside.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.name == "Player")
        {
            InsideLibrary = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            InsideLibrary = false;
            if (!GameController.player.gameOver)
            {
                GameController.CM.ActivateIntensiveAudioSourceChecking = true;
            }
        }
    }

    /// <summary>
    /// Restores full volume (0 dB) at once so the mixer is not left muted when this component turns
    /// off mid-fade.
    /// </summary>
    private void OnDisable()
    {
        Audio = 1f;
        MainAudio.SetFloat("MasterVolume", 0f);
        if (GameController != null && !GameController.player.gameOver)
        {
            if (GameController.CM != null)
            {
                GameController.CM.ActivateIntensiveAudioSourceChecking = true;
            }
        }
    }
}
