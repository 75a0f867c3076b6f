// Stand-in for Unity's UnityEngine.AudioSource: plays nothing, but keeps the play position, so isPlaying and time
// follow the clip's length scaled by pitch. Audio runs on unscaled time, as in Unity (Time.timeScale 0 does not
// stop it); AudioListener.pause and Pause hold it.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        bool playing, paused;
        float pitchValue = 1f, startPos, pos0, at0, pausedAt, pausedFor, oneShotEnd = float.NegativeInfinity;

        float Clock => ignoreListenerPause ? Time.realtimeSinceStartup : AudioListener.Clock;
        float Now => (paused ? pausedAt : Clock) - pausedFor;
        float Length => clip != null ? clip.length : 0f;
        /// <summary>
        /// A negative pitch advances the position here as its absolute value would, while Unity
        /// plays the clip backwards.
        /// </summary>
        float Position => pos0 + (Now - at0) * Mathf.Abs(pitchValue);
        bool Running => playing && (loop || Position < Length);

        public float pitch
        {
            get => pitchValue;
            set { if (playing) { pos0 = Position; at0 = Now; } pitchValue = value; }
        }

        public float time
        {
            get => !Running ? startPos : Mathf.Max(0f, loop && Length > 0f ? Position % Length : Position);
            set { if (Running) { pos0 = value; at0 = Now; } else startPos = value; }
        }

        public bool isPlaying => !paused && (Running || Now < oneShotEnd);

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            UnPause();
            playing = clip != null;
            pos0 = startPos; at0 = Now + delay; startPos = 0f;
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored here, since nothing is heard; in Unity it scales this one shot's
        /// volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            oneShotEnd = Mathf.Max(oneShotEnd, Now + clip.length / Mathf.Abs(pitchValue));
        }
        public void Stop() { UnPause(); playing = false; startPos = 0f; oneShotEnd = float.NegativeInfinity; }
        public void Pause() { if (!paused) { pausedAt = Clock; paused = true; } }
        public void UnPause() { if (paused) { pausedFor += Clock - pausedAt; paused = false; } }

        private void OnEnable() { if (playOnAwake && clip != null) Play(); }
        private void OnDisable() => Stop();
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
}
