/*
 * LoadBack returns from the options scene: if it is the active scene, it shows the main menu
 * loader; otherwise it unloads that scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadBackOptions : MonoBehaviour
{
    public GameObject mainMenuLoader;

    public string scenename = "OptionsMenu";

    public void LoadBack()
    {
        if (SceneManager.GetActiveScene().name == scenename)
        {
            mainMenuLoader.SetActive(true);
            return;
        }
        SceneManager.UnloadSceneAsync(scenename);
    }
}
