using UnityEngine;

namespace Platforms
{
  /// <summary> Touchpad axis script. </summary>
  public class TouchpadAxisScript : MonoBehaviour
  {
#if PLATFORMS_MOBILE_INPUT
    /// <summary>
    /// The pad.
    /// </summary>
    TouchControlsKit.TCKTouchpad pad;

    /// <summary>
    /// Name of the axis based on your platforms input manager.
    /// </summary>
    [Tooltip("Axis name is based on your platforms input manager.")]
    public string xAxisName;
    
    /// <summary>
    /// Name of the axis based on your platforms input manager.
    /// </summary>
    [Tooltip("Axis name is based on your platforms input manager.")]
    public string yAxisName;

    /// <summary> Starts this object. </summary>
    void Start()
    {
      if (GetComponent<TouchControlsKit.TCKTouchpad>() == null) {
        gameObject.AddComponent<TouchControlsKit.TCKTouchpad>();
        GetComponent<TouchControlsKit.TCKTouchpad>().sensitivity = 1.0f;
      }
      pad = GetComponent<TouchControlsKit.TCKTouchpad>();
    }

    /// <summary> Updates this object. </summary>
    void Update()
    {
      MobileInput.SetAxis(xAxisName, pad.axisX.value);
      MobileInput.SetAxis(yAxisName, pad.axisY.value);
    }
#endif
  }
}
