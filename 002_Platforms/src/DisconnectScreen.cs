/*
 * Shows why the connection ended and offers a way back. Start frees the cursor, and each physics
 * step keeps the message matched to the offline flag until loading shows. The button then hides
 * itself and loads the main menu when offline, or the connect scene when online.
 */
using UnityEngine;
using TMPro;

public class DisconnectScreen : MonoBehaviour
{
    public GameObject LoadingObject;
    public GameObject button;
    public TMP_Text Text;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        if (ApplicationConfigure.IsOffline)
        {
            Text.text = "No internet connection";
        }
    }
    private void FixedUpdate()
    {
        if (!LoadingObject.activeSelf)
        {
            Text.text = ApplicationConfigure.IsOffline ? "No internet connection" : "Disconnected from server";
        }
    }
    public void LoadMainMenu()
    {
        LoadingObject.SetActive(true);
        button.SetActive(false);
        FindObjectOfType<SceneLoader>().LoadSceneAsync(ApplicationConfigure.IsOffline ? "MainMenu" : "MM_Connect");
    }
}
