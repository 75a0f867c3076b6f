using UnityEngine;
using UnityEngine.EventSystems;

namespace Platforms
{
  /// <summary> A virtual button. </summary>
  public class VirtualButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
  {

    public string buttonName;
    [HideInInspector]
    /// <summary>
    /// True if is pressed, false if not.
    /// </summary>
    public bool isPressed;

    void Start()
    {
    }

    public virtual void OnPointerDown (PointerEventData data)
      {
        MobileInput.SetTriggerButton(buttonName, true);
        isPressed = true;
      }

    public virtual void OnPointerUp (PointerEventData data)
      {
        MobileInput.SetTriggerButton(buttonName, false);
        isPressed = false;
      }
  }
}
