// Stand-in for Unity's UnityEngine.Random (static class): only the members the game calls.
namespace UnityEngine
{
    /// <summary>
    /// Unity's Random also has value, state, insideUnitSphere, onUnitSphere and rotation, which are
    /// absent from this stub.
    /// </summary>
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// Unity seeds its own xorshift generator. System.Random gives other numbers for the same
        /// seed, so seeded sequences differ from Unity's.
        /// </summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        static float Value01() => rng.Next(0x1000001) / (float)0x1000000;

        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min > max ? rng.Next(max + 1, min + 1) : min;
        public static float Range(float min, float max) => min + (max - min) * Value01();

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax,
            float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, Value01());
            float s = Mathf.Lerp(saturationMin, saturationMax, Value01());
            float v = Mathf.Lerp(valueMin, valueMax, Value01());
            float h6 = (h - Mathf.Floor(h)) * 6f;
            int sector = (int)h6 % 6;
            float f = h6 - Mathf.Floor(h6);
            float p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
            Color c = sector switch
            {
                0 => new Color(v, t, p),
                1 => new Color(q, v, p),
                2 => new Color(p, v, t),
                3 => new Color(p, q, v),
                4 => new Color(t, p, v),
                _ => new Color(v, p, q),
            };
            c.a = Mathf.Lerp(alphaMin, alphaMax, Value01());
            return c;
        }
    }
}
