// Stand-in for Unity's UnityEngine.ParticleSystem: holds its main settings and whether it plays; emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool loop = true, playing;
        float duration = 5f;
        Color startColor = Color.white;

        public MainModule main => new MainModule(this);
        public void Play() => playing = true;
        public void Stop() => playing = false;

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public bool loop { get => system.loop; set => system.loop = value; }
            /// <summary>
            /// Unity refuses a new duration while the system plays; this stub sets it at any time.
            /// </summary>
            public float duration { get => system.duration; set => system.duration = value; }
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
