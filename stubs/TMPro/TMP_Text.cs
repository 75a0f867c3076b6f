// Stand-in for TextMesh Pro's TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro: hold their text and style, draw nothing.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        public string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMin { get; set; }
        public float fontSizeMax { get; set; }
        public bool enableAutoSizing { get; set; }
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; }
        public bool isRightToLeftText { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_FontAsset : UnityEngine.Object
    {
    }

    public enum FontStyles { Normal = 0, Underline = 4 }
    /// <summary>
    /// TextMesh Pro gives Top and Center the values 258 and 514; here they are 0 and 1.
    /// </summary>
    public enum TextAlignmentOptions { Top, Center }
}
