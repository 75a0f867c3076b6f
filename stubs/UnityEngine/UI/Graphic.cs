// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: the base of the drawn UI parts; holds its colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
