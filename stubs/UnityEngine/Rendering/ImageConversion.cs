// Stand-in for Unity's UnityEngine.ImageConversion: LoadImage reads a PNG's or JPEG's size (no pixels are decoded);
// EncodeToPNG gives back the PNG loaded, or a blank (transparent) PNG of the texture's size.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (!ImageSize(data, out int w, out int h)) return false;
            tex.width = w; tex.height = h;
            // A JPEG keeps no bytes here, so EncodeToPNG later gives a blank PNG of its size,
            // where Unity would encode the decoded pixels.
            tex.png = data[0] == 0x89 ? data : null;
            return true;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            if (tex.png != null) return tex.png;
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(new byte[(tex.width * 4 + 1) * tex.height]);
            var header = BigEndian(tex.width).Concat(BigEndian(tex.height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray();
            return new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10 }.Concat(Chunk("IHDR", header)).Concat(Chunk("IDAT", z.ToArray())).Concat(Chunk("IEND", new byte[0])).ToArray();
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G') { w = Int(d, 16, 4); h = Int(d, 20, 4); return true; }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length && d[i] == 0xFF; i += 2 + Int(d, i + 2, 2))
            {
                byte m = d[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = Int(d, i + 5, 2); w = Int(d, i + 7, 2); return true; }
            }
            return false;
        }

        static int Int(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | d[at + i]; return v; }
        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static byte[] Chunk(string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint c = 0xFFFFFFFF;
            foreach (byte b in body) { c ^= b; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (0u - (c & 1))); }
            return BigEndian(data.Length).Concat(body).Concat(BigEndian((int)~c)).ToArray();
        }
    }
}
