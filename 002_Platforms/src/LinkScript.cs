using UnityEngine;

public class LinkScript : MonoBehaviour
{
    public GameControllerScript gc;
    public GameObject white;
    public ApplicationConfigure app;

    public void Update() { }

    /// <summary>
    /// Opens a fixed web address through app, hides the white object, and resumes the paused game.
    /// </summary>
    public void clickLink()
    {
        app.openUrlTo("https://studio-site.example/site/secretdoor?rf=application%3A%2F%2FBaldi%27s+Basics+TUD.exe");
        white.SetActive(false);
        gc.UnpauseGame();
    }
}
