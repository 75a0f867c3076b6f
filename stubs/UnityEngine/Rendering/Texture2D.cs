// Stand-in for Unity's UnityEngine.Texture2D: holds its size and the image file it was loaded from; no pixels.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        internal byte[] png;

        Texture2D() { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }
    }

    public enum TextureFormat { RGBA32 = 4 }
}
