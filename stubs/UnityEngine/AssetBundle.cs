// Stand-in for Unity's UnityEngine.AssetBundle: a bundle is just the file's bytes; loading finishes at once,
// a missing file, or one whose CRC-32 is not the crc given (0 checks none), gives a null assetBundle.
using System.IO;
using System.IO.Hashing;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal byte[] bytes;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc)
        {
            var request = new AssetBundleCreateRequest();
            byte[] bytes = File.Exists(path) ? File.ReadAllBytes(path) : null;
            if (bytes != null && (crc == 0 || Crc32.HashToUInt32(bytes) == crc)) request.assetBundle = new AssetBundle { bytes = bytes, name = Path.GetFileNameWithoutExtension(path) };
            request.Complete();
            return request;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
