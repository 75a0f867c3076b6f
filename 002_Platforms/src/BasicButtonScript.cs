/*
 * Makes the Button on this object activate the assigned screen object when clicked; the listener
 * is added in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicButtonScript : MonoBehaviour
{
    Button button;
    public GameObject screen;

    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OpenScreen);
    }

    void OpenScreen()
    {
        screen.SetActive(true);
    }
}
