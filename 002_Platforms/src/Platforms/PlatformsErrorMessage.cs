using UnityEngine;
using UnityEngine.UI;

namespace Platforms
{
  /// <summary> Platforms error message. </summary>
  public class PlatformsErrorMessage : MonoBehaviour
  {
    /// <summary> The text. </summary>
    Text text;
    
    /// <summary> The delete timer. </summary>
    private float deleteTimer;
    
    /// <summary> True if this object is active. </summary>
    private bool isActive;

    /// <summary> Starts the work. </summary>
    /// <param name="message">	The message.</param>
    /// <param name="time">   	(Optional) The time.</param>
    public void StartWork(string message, float time = 15)
    {
      text.text = message;
      deleteTimer = time;
      isActive = true;
    }

    /// <summary> Awakes this object. </summary>
    void Awake(){
      text = transform.GetChild(2).GetComponent<Text>();
    }

    /// <summary> Updates this object. </summary>
    void Update()
    {
      if (!isActive)
        return;
      if (deleteTimer > 0)
        deleteTimer -= Time.unscaledDeltaTime;
      else {
        DestroyImmediate(transform.parent.parent.gameObject);
      }
    }

    /// <summary> Exits this object. </summary>
    public void Exit() => DestroyImmediate(transform.parent.parent.gameObject);
  }
}
