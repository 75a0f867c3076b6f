// Stand-in for Unity's UnityEngine.AssetBundle: a bundle is just the file's bytes; loading finishes at once,
// a missing file gives a null assetBundle, and the CRC is not checked.
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal byte[] bytes;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc)
        {
            var request = new AssetBundleCreateRequest();
            if (File.Exists(path)) request.assetBundle = new AssetBundle { bytes = File.ReadAllBytes(path), name = Path.GetFileNameWithoutExtension(path) };
            request.Complete();
            return request;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
