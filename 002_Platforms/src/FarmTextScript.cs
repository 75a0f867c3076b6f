/*
 * Shows a saved float setting under a title, rounded to whole seconds, once at start; by default
 * this is the farm best time.
 */
using UnityEngine;
using TMPro;

public class FarmTextScript : MonoBehaviour
{
    public TMP_Text text;
    public string playerPrefName = "FarmBestTime";
    public string title = "Best Time";

    void Start()
    {
        var n = Settings.GetFloat(playerPrefName, 0f);
        text.text = $"{title}:\n{n:0}";
    }

    void Update()
    {
        
    }
}
