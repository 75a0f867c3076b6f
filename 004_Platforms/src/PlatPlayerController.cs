using Platforms.Console.Logger;
using Platforms.Internal;
using UnityEngine;
namespace Platforms
{
  /// <summary>
  /// HideInInspector class. For internal use only.
  /// </summary>
  public class PlatPlayerController : MonoBehaviour
  {
    /// <summary>
    /// Custom get button
    /// </summary>
    /// <param name="buttonName"></param>
    /// <returns></returns>
    static public bool GetButton(string buttonName)
    {
      return Input.GetButton(buttonName);
    }
  }
}
