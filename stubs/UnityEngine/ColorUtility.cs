// Stand-in for Unity's UnityEngine.ColorUtility: html colour strings (#RGB, #RRGGBB, #RRGGBBAA) to and from colours.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            // Reads hex digits only, with the '#' optional; Unity also accepts colour names such
            // as red or blue.
            string h = htmlString?.TrimStart('#') ?? "";
            if (h.Length == 3 || h.Length == 4) h = string.Concat(System.Linq.Enumerable.Select(h, c => new string(c, 2)));
            if ((h.Length != 6 && h.Length != 8) || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (h.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }

        public static string ToHtmlStringRGB(Color color) =>
            string.Format("{0:X2}{1:X2}{2:X2}", Byte(color.r), Byte(color.g), Byte(color.b));

        static int Byte(float c) => Mathf.RoundToInt(Mathf.Clamp01(c) * 255f);
    }
}
