/*
 * Each frame it makes the attached Selectable non-interactable unless the active scene is
 * OptionsMenu or MainMenu, and it never re-enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsEnabler : MonoBehaviour
{
    Selectable interact;
    // Update is called once per frame
    void Update()
    {
        interact = GetComponent<Selectable>();
        if (SceneManager.GetActiveScene().name != "OptionsMenu")
        {
            if (SceneManager.GetActiveScene().name != "MainMenu")
            {
                interact.interactable = false;
            }
        }
    }
}
