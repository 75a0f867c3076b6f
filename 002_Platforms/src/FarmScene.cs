/*
 * Entering this trigger shows the loading bus, loads a farm scene chosen by the saved FarmMode
 * setting, and hides the mobile controls.
 */
using UnityEngine;

public class FarmScene : MonoBehaviour
{
    public GameObject LoadingBus;
    public LoadingBusScreen Screen;
    void OnTriggerEnter(Collider other)
    {
        LoadingBus.SetActive(true);
        Screen.LoadScene(Settings.GetString("FarmMode", "") == "Barn" ? "Farm" : "FarmScene");
        GameObject.Find("MobileControls").SetActive(false);
    }
}
