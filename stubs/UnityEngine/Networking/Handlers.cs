// Stand-in for Unity's download and upload handlers: DownloadHandler(Buffer, File, Texture), UploadHandler(Raw).
// The body is written on the request's background task and handed over on the main thread when the request finishes.
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        MemoryStream buffer;
        internal byte[] bytes;

        /// <summary>
        /// Always decodes as UTF-8 in this stub, whereas Unity takes the charset named in the
        /// response's Content-Type when there is one.
        /// </summary>
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        internal virtual Stream Open() => buffer = new MemoryStream();
        internal virtual bool Finish() { bytes = buffer?.ToArray(); return true; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        internal override Stream Open() => new FileStream(path, FileMode.Create, FileAccess.Write);
        internal override bool Finish() => true;
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override bool Finish()
        {
            base.Finish();
            if (bytes == null || bytes.Length == 0) return true;
            var tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            if (!tex.LoadImage(bytes)) return false;
            texture = tex;
            return true;
        }
    }

    public class UploadHandler
    {
        internal byte[] data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
    }
}
