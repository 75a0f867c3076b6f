// Stand-in for Unity's UnityEngine.Screen and Cursor: a fixed-size window that draws nothing.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum CursorLockMode { None, Locked, Confined }
}
