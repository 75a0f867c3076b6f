// Stand-in for Unity's GUIContent, GUIStyle and GUISkin: hold their values for the immediate-mode GUI.
namespace UnityEngine
{
    public class GUIContent
    {
        public string text { get; set; }
        public string tooltip { get; set; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }

    public class GUIStyle
    {
        public FontStyle fontStyle { get; set; }
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontStyle = other.fontStyle; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
