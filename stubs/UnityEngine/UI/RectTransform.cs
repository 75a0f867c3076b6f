// Stand-in for Unity's UnityEngine.RectTransform: a Transform with a rectangle. The size follows the parent's rect
// (when the parent is a RectTransform) between the anchors plus sizeDelta; anchoredPosition is the local position of
// the (centre) pivot from the anchors' reference point.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }

        public Rect rect
        {
            get
            {
                Rect p = parent is RectTransform r ? r.rect : default;
                float w = p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-0.5f * w, -0.5f * h, w, h);
            }
        }

        Vector2 AnchorReference()
        {
            Rect p = parent is RectTransform r ? r.rect : default;
            return new Vector2(p.x + p.width * (anchorMin.x + anchorMax.x) * 0.5f, p.y + p.height * (anchorMin.y + anchorMax.y) * 0.5f);
        }

        public Vector2 anchoredPosition
        {
            get { Vector2 a = AnchorReference(); return new Vector2(localPosition.x - a.x, localPosition.y - a.y); }
            set { Vector2 a = AnchorReference(); localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
        }

        public enum Axis { Horizontal, Vertical }

        // The size along the axis becomes the given one, the anchors staying where they are.
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect p = parent is RectTransform r ? r.rect : default;
            sizeDelta = axis == Axis.Horizontal
                ? new Vector2(size - p.width * (anchorMax.x - anchorMin.x), sizeDelta.y)
                : new Vector2(sizeDelta.x, size - p.height * (anchorMax.y - anchorMin.y));
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }
    }
}
