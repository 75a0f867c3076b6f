// Stand-in for Unity's UnityEngine.UI.Text: holds its text and draws nothing.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
