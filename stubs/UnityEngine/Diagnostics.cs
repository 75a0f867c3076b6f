// Stand-in for Unity's UnityEngine.Diagnostics: a forced crash ends the process at once, as a crash would.
namespace UnityEngine.Diagnostics
{
    public enum ForcedCrashCategory { AccessViolation }

    public static class Utils
    {
        public static void ForceCrash(ForcedCrashCategory crashCategory)
        {
            System.Console.WriteLine("[Crash] " + crashCategory);
            System.Environment.Exit(1);
        }
    }
}
