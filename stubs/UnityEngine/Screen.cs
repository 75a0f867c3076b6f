// Stand-in for Unity's UnityEngine.Screen and Cursor: a window that draws nothing, on a 1920x1080 60 Hz monitor.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen
        {
            get => fullScreenMode != FullScreenMode.Windowed;
            set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }
        static readonly RefreshRate Hz60 = new RefreshRate { numerator = 60, denominator = 1 };
        static RefreshRate rate = Hz60;
        // The monitor's mode: its desktop size, or the game's size in exclusive full screen.
        public static Resolution currentResolution => fullScreenMode == FullScreenMode.ExclusiveFullScreen ? Mode(width, height, rate) : Mode(1920, 1080, rate);
        public static Resolution[] resolutions => new[] { Mode(1280, 720, Hz60), Mode(1366, 768, Hz60), Mode(1600, 900, Hz60), Mode(1920, 1080, Hz60) };
        static Resolution Mode(int w, int h, RefreshRate r) => new Resolution { width = w, height = h, refreshRateRatio = r };
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode) => SetResolution(width, height, fullscreenMode, rate);
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate)
        {
            // The new size applies at once, where Unity applies a resolution change when the
            // current frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
            if (preferredRefreshRate.value > 0) rate = preferredRefreshRate;
        }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        /// <summary>
        /// Ignores its arguments; Unity would change the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }
}
