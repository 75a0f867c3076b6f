// Stand-in for Unity's UnityEngine.UI.Selectable: interactable, colours, and the pressed/highlighted state that the
// pointer handlers keep. It is usable when active, interactable and no CanvasGroup above it blocks interaction.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        bool pointerDown, pointerInside;
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f), selectedColor = new Color(0.96f, 0.96f, 0.96f),
        };

        public virtual void OnPointerDown(PointerEventData eventData) => pointerDown = true;
        public virtual void OnPointerUp(PointerEventData eventData) => pointerDown = false;
        public virtual void OnPointerEnter(PointerEventData eventData) => pointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => pointerInside = false;
        protected virtual void OnDisable() => pointerDown = pointerInside = false;

        protected bool IsHighlighted() => Usable() && pointerInside && !pointerDown;
        protected bool IsPressed() => Usable() && pointerDown;
        internal bool Usable()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
    }
}
