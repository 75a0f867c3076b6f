/*
 * Opens the wall once the four buttons read 1, 2, 6, 3 in array order, and plays WOW through the
 * game controller's audio source.
 */
using UnityEngine;

public class BB_ButtonManager : MonoBehaviour
{
    public GameObject Wall; //congratulations!!

    public AudioClip WOW; //cool!!!

    public BB_Button[] Buttons;

    void Update()
    {
        if (Wall.activeSelf && Buttons[0].Num == 1 && Buttons[1].Num == 2 && Buttons[2].Num == 6 && Buttons[3].Num == 3) 
        {
            FindObjectOfType<GameControllerScript>().audioDevice.PlayOneShot(WOW);
            Wall.SetActive(false);
        }
    }
}
