// Stand-in for Unity's UnityEngine.Application. The folders come from the GAME_DATA_DIR environment variable
// (default: a folder in the user's local data); the platform is the machine's OS unless the Host or a test sets it, as are
// the network's reachability and the address the game was launched by (a deep link).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        // Unity's runtime still reads and writes BinaryFormatter files (saves); .NET 10 has it only from its package, switched on.
        static Application() => AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static RuntimePlatform platform { get; set; } =
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isConsolePlatform => platform == RuntimePlatform.XboxOne || platform == RuntimePlatform.PS4 || platform == RuntimePlatform.PS5 || platform == RuntimePlatform.Switch;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isPlaying => true;
        public static bool isFocused { get; set; } = true;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string absoluteURL { get; set; } = "";
        public static event Action<string> deepLinkActivated;

        static string Folder(string name)
        {
            string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (string.IsNullOrEmpty(root)) root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
            string dir = Path.Combine(root, name);
            Directory.CreateDirectory(dir);
            return dir;
        }
        public static string persistentDataPath => Folder(Path.Combine(companyName, productName));
        public static string dataPath => Folder("Data");

        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string productName => "Game";
        public static string companyName => "DefaultCompany";
        public static string unityVersion => "2021.3.0f1";

        public static void Quit() => EngineLoop.QuitRequested = true;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32, PS5 = 44
    }
}
