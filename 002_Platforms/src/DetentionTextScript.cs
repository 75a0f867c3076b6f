/*
 * Shows a detention countdown from a door's lockTime on this object's text, and clears the text
 * otherwise.
 */
using UnityEngine;
using TMPro;

public class DetentionTextScript : MonoBehaviour
{
    public DoorScript door;
    private TMP_Text text;
    private GameControllerScript gc;

    private void Start()
    {
        gc = FindObjectOfType<GameControllerScript>();
        text = GetComponent<TMP_Text>();
    }

    private void Update()
    {
        // Shown only while gc.scene equals InputManager.IsSchoolScene() and lockTime is above
        // zero.
        if (gc.scene == InputManager.IsSchoolScene() && door.lockTime > 0f)
        {
            // Rounds up, so 4.2 seconds left reads as 5.
            text.text = "You have detention! \n" + Mathf.CeilToInt(door.lockTime) + " seconds remain!";
        }
        else
        {
            if (text != null)
            {
                text.text = string.Empty;
            }
        }
    }
}
