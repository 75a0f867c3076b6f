/*
 * Runs once when the award scene starts. It moves the player to a fixed spot, hides the HUD, turns
 * off characters, exit mode, controller audio, noise and fog, and grants a random coin reward
 * based on the mode stored in settings. The reward is added to the saved coin total and written
 * into the result text. Update then loads the Starter scene once the award audio source is no
 * longer playing.
 */
using UnityEngine;
using TMPro;

public class ChallengeAwards : MonoBehaviour
{
    public GameObject MobileControls;
    public AudioSource source;
    public TMP_Text Text;
    public GameControllerScript gc;
    private void Start()
    {
        Camera.main.fieldOfView = 60f;
        GameObject.Find("Player").transform.position = new Vector3(-754f, 4f, -55f);
        GameObject.Find("Player").GetComponent<PlayerScript>().SetHudOff();
        Camera.main.fieldOfView = 60f;
        GameObject.Find("GameController").GetComponent<GameControllerScript>().SetAllCharacters(false);
        GameObject.Find("GameController").GetComponent<GameControllerScript>().EnableExitMode(false);
        GameObject.Find("GameController").GetComponent<AudioSource>().mute = true;
        GameObject.Find("GameController").GetComponent<AudioSource>().Stop();
        GameObject.Find("GameController").GetComponent<GameControllerScript>().StopNoise();
        GameObject.Find("GameController").GetComponent<FogScript>().stopFog = true;
        RenderSettings.fog = false;
        MobileControls.SetActive(false);
        // Seconds since this scene loaded, compared against 300 below to decide whether the bonus
        // multiplier applies.
        var time = Time.timeSinceLevelLoad;
        int amount = 0;
        // Each mode draws a base amount, then multiplies it by 1.5–2 when time is at most 300. For
        // example, Grapple rolling 300 with a multiplier of 1.8 gives 540. A mode not listed
        // leaves amount at 0, so the save adds nothing.
        switch (Settings.GetString("ModeType", ""))
        {
            case "Stealthy":
                {
                    var temp = Random.Range(400f, 800f);
                    if (time <= 300)
                    {
                        temp *= Random.Range(1.5f, 2f);
                    }

                    amount = (int)temp;
                }
                break;
            case "Grapple":
                {
                    var temp = Random.Range(200f, 400f);
                    if (time <= 300)
                    {
                        temp *= Random.Range(1.5f, 2f);
                    }

                    amount = (int)temp;
                }
                break;
            case "Speedy":
                {
                    var temp = Random.Range(1200f, 1500f);
                    if (time <= 300)
                    {
                        temp *= Random.Range(1.5f, 2f);
                    }

                    amount = (int)temp;
                }
                break;
        }

        CoinSaveSystem.Save(CoinSaveSystem.Load() + amount, true);
        // Only the literal "+32" substring is replaced, so text without it is left unchanged.
        Text.text = Text.text.Replace("+32", "+" + amount);
    }
    // Update is called once per frame
    void Update()
    {
        // If source never starts playing, this loads Starter on the first frame.
        if (!source.isPlaying)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Starter");
        }
    }
}
