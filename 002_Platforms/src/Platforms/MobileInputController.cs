using UnityEngine;

namespace Platforms
{
  /// <summary> Mobile input controller. </summary>
  public class MobileInputController : MonoBehaviour
  {
    /// <summary> Sets a positive axis. </summary>
    /// <param name="name">	The name.</param>
    public void SetPositiveAxis(string name) => MobileInput.SetAxis(name, 1f);
    
    /// <summary> Sets a negative axis. </summary>
    /// <param name="name">	The name.</param>
    public void SetNegativeAxis(string name) => MobileInput.SetAxis(name, -1f);
  }
}
