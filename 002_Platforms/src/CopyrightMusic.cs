using UnityEngine;

public class CopyrightMusic : MonoBehaviour
{
    public bool playOnAwake = true;
    public AudioClip uncopyrightMusic;
    private AudioClip _origin;
    private void Awake()
    {
        // The original clip is saved before any swap, so it can be restored when the setting is
        // turned back on.
        _origin = GetComponent<AudioSource>().clip;
        if (!Settings.GetBool("CopyrightMusic", true)) {
            GetComponent<AudioSource>().clip = uncopyrightMusic;
            if (playOnAwake) GetComponent<AudioSource>().Play();
        }
        Settings.OnSettingChanged += OnCopyrightMusicChange;
    }

    void OnCopyrightMusicChange(string key, object val) {
        if (key == "CopyrightMusic") {
            // The playing state is read before the clip changes, so the music restarts only if it
            // was already playing.
            bool isPlaying = GetComponent<AudioSource>().isPlaying;
            GetComponent<AudioSource>().clip = (bool) val ? _origin : uncopyrightMusic;
            if (isPlaying) GetComponent<AudioSource>().Play();
        }
    }

    private void OnDestroy() {
        // Removes the handler from the static Settings event, so the event does not call a
        // destroyed object.
        Settings.OnSettingChanged -= OnCopyrightMusicChange;
    }
}
