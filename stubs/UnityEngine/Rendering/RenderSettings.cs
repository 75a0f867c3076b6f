// Stand-in for Unity's UnityEngine.RenderSettings: the scene's fog, ambient light and skybox, with Unity's defaults
// for a new scene (the default skybox is a procedural sky).
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Material skybox { get; set; } = DefaultSkybox();

        static Material DefaultSkybox()
        {
            var m = new Material { name = "Default-Skybox" };
            m.SetColor("_SkyTint", new Color(0.5f, 0.5f, 0.5f, 1f));
            m.SetFloat("_Exposure", 1.3f);
            return m;
        }
    }
}
