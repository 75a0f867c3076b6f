// Stand-in for Unity's UnityEngine.Rendering.SplashScreen: there is no splash to show, so it is finished at once.
namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        public static bool isFinished => true;
        public static void Begin() { }
        public static void Draw() { }
    }
}
