/*
 * Switches a TextMeshPro label between underline, red and its starting colour, and reverts it when
 * the component is disabled.
 */
using UnityEngine;
using TMPro;


public class TextSelectHover : MonoBehaviour
{
  public TMP_Text text;
  Color regularColor;

  void Start()
  {
    if (text != null) regularColor = text.color;
  }

  public void Underline()
  {
    text.fontStyle = FontStyles.Underline;
  }

  public void Normal()
  {
    text.color = regularColor;
    text.fontStyle = FontStyles.Normal;
  }

  public void RedColor()
  {
    text.color = Color.red;
  }

  private void OnDisable()
  {
    if (text != null)
    {
      // Skips reverting when the saved colour is clear, which is its default value when Start
      // found no text.
      if (regularColor != Color.clear) Normal();
    }

  }
}
