// Stand-in for Unity's UnityEngine.QualitySettings: holds the settings chosen.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int level = 5;
        public static int vSyncCount { get; set; } = 1;
        public static void SetQualityLevel(int index) => level = index;
    }
}
