// Stand-in for Unity's UnityEngine.Canvas, RenderMode and CanvasGroup: they hold their values and draw nothing.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
