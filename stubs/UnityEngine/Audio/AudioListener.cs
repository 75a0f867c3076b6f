// Stand-in for Unity's UnityEngine.AudioListener: the global volume and pause. While paused, the audio clock
// that AudioSource plays by stands still.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        static bool paused;
        static float pausedSince, pausedTotal;

        public static float volume { get; set; } = 1f;
        public static bool pause
        {
            get => paused;
            set
            {
                if (paused == value) return;
                if (value) pausedSince = Time.realtimeSinceStartup; else pausedTotal += Time.realtimeSinceStartup - pausedSince;
                paused = value;
            }
        }

        internal static float Clock => (paused ? pausedSince : Time.realtimeSinceStartup) - pausedTotal;
    }
}
