/*
 * Hides Menu every frame while two or more scenes are loaded, and turns it back on once when the
 * count falls below two.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BasicMenu : MonoBehaviour
{
    public GameObject Menu;
    bool IsShown = false;

    // Update is called once per frame
    void Update()
    {
        if (!IsShown && SceneManager.sceneCount >= 2) {
            IsShown = true;
        }
        else if(IsShown && SceneManager.sceneCount < 2)
        {
            IsShown = false;
            Menu.SetActive(true);
        }

        if (IsShown)
        {
            Menu.SetActive(false);
        }
    }
}
