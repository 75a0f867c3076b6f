// Stand-in for Unity's UnityEngine.UI.ScrollRect: holds its content and scrolls nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }
}
