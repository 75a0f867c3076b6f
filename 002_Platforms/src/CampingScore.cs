/*
 * This shows the stored best camping score when the object starts.
 */
using UnityEngine;
using TMPro;

public class CampingScore : MonoBehaviour {

    public TMP_Text text;

    void Start()
    {
        text.text = "High Score:\n" + Settings.GetInt("HighCampScore");
    }
}
