/*
 * Each frame, shows the touch controls object or the PC controls object depending on
 * InputManager.usingTouch, with the other one hidden.
 */
using UnityEngine;

public class ControlsScript : MonoBehaviour
{
    public GameObject pc;
    public GameObject mobile;
    void Awake()
    {
        // Setting this in Awake gives the right layout before the first frame is drawn.
        if (InputManager.usingTouch)
        {
            mobile.SetActive(true);
            pc.SetActive(false);
        } else
        {
            pc.SetActive(true);
            mobile.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (InputManager.usingTouch)
        {
            mobile.SetActive(true);
            pc.SetActive(false);
        }
        else
        {
            pc.SetActive(true);
            mobile.SetActive(false);
        }
    }

    private void OnDisable()
    {
        // The null check covers a pc object that has already been destroyed during teardown.
        if (pc != null) pc.SetActive(false);
    }
}
