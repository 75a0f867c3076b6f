/*
 * Clears the developer console whenever F3 is pressed.
 */
using UnityEngine;

public class RelocateCursor : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F3))
        {
            Debug.ClearDeveloperConsole();
        }
    }
}
