using UnityEngine;

namespace Platforms.Extensions.JSP
{
  /// <summary> Joystick axis script. </summary>
  public class JoystickAxisScript : MonoBehaviour
  {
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

    /// <summary> The joystick. </summary>
    private global::Joystick joystick;

    /// <summary> Starts this object. </summary>
    void Start()
    {
      if (GetComponent<global::Joystick>() == null) {
        gameObject.AddComponent<global::Joystick>();
      }
      joystick = GetComponent<global::Joystick>();
    }

    /// <summary> Updates this object. </summary>
    void Update()
    {
      MobileInput.SetAxis(xAxisName, joystick.Horizontal);
      MobileInput.SetAxis(yAxisName, joystick.Vertical);
    }
  }
}
