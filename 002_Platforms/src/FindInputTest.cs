/*
 * Records the key code of the latest keyboard event seen in OnGUI into the public key field.
 */
using UnityEngine;

public class FindInputTest : MonoBehaviour
{
    Event keyEvent;
    public KeyCode key;

    void OnGUI()
    {

        keyEvent = Event.current;

        if (keyEvent.isKey)
        {
            key = keyEvent.keyCode;
        }
    }
}
