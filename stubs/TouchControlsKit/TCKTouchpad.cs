// Stand-in for the touch controls kit's touchpad: a drag over it moves its two axes by the drag's delta times the
// sensitivity, for the frame of the drag. The Host plays the event system.
using UnityEngine;
using UnityEngine.EventSystems;

namespace TouchControlsKit
{
    public class TCKTouchpad : MonoBehaviour, IDragHandler, IPointerUpHandler
    {
        public class Axis { public float value; }

        public float sensitivity = 1f;
        public Axis axisX = new Axis(), axisY = new Axis();
        private int dragFrame = -1;

        public void OnDrag(PointerEventData eventData)
        {
            axisX.value = eventData.delta.x * sensitivity;
            axisY.value = eventData.delta.y * sensitivity;
            dragFrame = Time.frameCount + 1;
        }

        public void OnPointerUp(PointerEventData eventData) => axisX.value = axisY.value = 0f;

        private void LateUpdate()
        {
            if (Time.frameCount >= dragFrame) axisX.value = axisY.value = 0f;
        }
    }
}
