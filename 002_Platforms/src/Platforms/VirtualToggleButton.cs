using UnityEngine;
using UnityEngine.EventSystems;

namespace Platforms
{
  /// <summary> A virtual toggle button. </summary>
  public class VirtualToggleButton : MonoBehaviour, IPointerDownHandler
  {

    /// <summary> Name of the button. </summary>
    public string buttonName;
    [HideInInspector]
    /// <summary>
    /// True if is toggled, false if not.
    /// </summary>
    public bool isToggled;

    void Start()
    {
    }

    public virtual void OnPointerDown (PointerEventData data)
      {
        isToggled = !isToggled;
        MobileInput.SetTriggerButton(buttonName, isToggled);
      }
  }
}
