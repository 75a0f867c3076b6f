/*
 * Shows childGameObject only while InputManager reports controller input, checking every frame.
 */
using UnityEngine;

public class ControllerButtonDetail : MonoBehaviour
{
    public GameObject childGameObject;
    void Start()
    {
        // The child starts hidden until the first Update has checked the input mode.
        childGameObject.SetActive(false);
    }

    void Update()
    {
        if (InputManager.isUsingController) childGameObject.SetActive(true);
        else childGameObject.SetActive(false);
    }
}
