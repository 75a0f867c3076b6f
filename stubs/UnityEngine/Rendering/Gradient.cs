// Stand-in for Unity's UnityEngine.Gradient: blends between its color and alpha keys (white by default).
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keys are blended linearly, as in Unity's default Blend mode; this stub has no other gradient
    /// mode.
    /// </summary>
    [System.Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            GradientColorKey[] ck = colorKeys.OrderBy(k => k.time).ToArray();
            GradientAlphaKey[] ak = alphaKeys.OrderBy(k => k.time).ToArray();
            Span(ck.Select(k => k.time).ToArray(), time, out int a, out int b, out float f);
            Color ca = ck[a].color, cb = ck[b].color;
            Span(ak.Select(k => k.time).ToArray(), time, out int x, out int y, out float g);
            return new Color(ca.r + (cb.r - ca.r) * f, ca.g + (cb.g - ca.g) * f, ca.b + (cb.b - ca.b) * f, ak[x].alpha + (ak[y].alpha - ak[x].alpha) * g);
        }

        static void Span(float[] times, float t, out int a, out int b, out float f)
        {
            b = 0;
            while (b < times.Length && times[b] < t) b++;
            a = Mathf.Max(b - 1, 0);
            b = Mathf.Min(b, times.Length - 1);
            f = times[b] > times[a] ? (t - times[a]) / (times[b] - times[a]) : 0f;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }
}
