// Stand-in for Unity's UnityEngine.Texture: holds its size and filter mode and draws nothing (a blank texture is 64x64).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
}
