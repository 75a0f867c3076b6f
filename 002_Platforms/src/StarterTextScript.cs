/*
 * Rebuilds the destination card every frame from Settings. ModeSelected chooses the branch,
 * CurrentMode chooses the big label for School scenes, and fixed texts fill the type and
 * destination lines for the other scenes.
 */
using TMPro;
using UnityEngine;

public class StarterTextScript : MonoBehaviour
{
    public TMP_Text text;
    public TMP_Text seedText;
    public TMP_Text type;
    public SceneLoadAwake sceneLoadAwake;

    // Start is called before the first frame update
    void Awake()
    {
        // Placeholder for the time before the first Update.
        text.text = "---";
    }

    // Update is called once per frame
    void Update()
    {
        string t;
        string s = Settings.GetString("ModeSelected");
        // StartsWith covers both School and School_2.
        if (s.StartsWith("School"))
        {
            if (Settings.GetString("CurrentMode") == "story")
            {
                t = "STORY";
            }
            else if (Settings.GetString("CurrentMode") == "hideAndSeekGame")
            {
                t = "HIDE &\n SEEK";
            }
            else
            {
                t = "ENDLESS";
            }
            type.text = Settings.GetString("ModeType");
            // A NULL ModeType then replaces both the label and the destination with
            // NULL/UNDEFINED.
            seedText.text = s == "School_2" ? "To Grand Opening!" : "To The School!";

            // @fixes and jumpscares null player
            if (type.text == "NULL") { t = "NULL"; seedText.text = "UNDEFINED"; }
        }
        else if (s == "BusCamping")
        {
            t = "CAMPING";
            type.text = "Normal";
            seedText.text = "To The Camp!";
        }
        else if (s == "FarmCamping")
        {
            t = "FARMING";
            type.text = "Normal";
            if (Settings.GetString("FarmMode") == "Barn")
            {
                seedText.text = "To The Barn!";
            }
            else
            {
                seedText.text = "To The Maze!";
            }
        }
        else if (s == "MM_Connect")
        {
            t = "MULTI\nPLAYER";
            type.text = "Normal";
            seedText.text = "To The School!";
        }
        else
        {
            t = "-";
            seedText.text = "-";
            type.text = "-";
        }


        text.text = t;
    }
}
