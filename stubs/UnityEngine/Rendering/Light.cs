// Stand-in for Unity's UnityEngine.Light: holds its values and lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public LightRenderMode renderMode { get; set; }
        public float spotAngle { get; set; } = 30f;
    }

    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
}
