/*
 * Replaces the credits text and font with files from a "Credits Data" folder next to the game
 * data, when a config file asks for it. Start is empty, so ReadConfigAndModify runs only when
 * something invokes it, and it relies on Awake having built both paths first. Errors while reading
 * the config keep the scene's original text. Errors while loading the text files close the
 * application.
 */
using System;
using System.IO;
using UnityEngine;

using TMPro;

public class Credits : MonoBehaviour
{
    private string configPath;
    private string dataPath;
    public TMP_Text[] slideshowTexts;
    public TMP_FontAsset[] fonts;
    public TMP_Text fullText;

    private void Awake()
    {
        configPath = Application.dataPath + "/Credits Data/config.ini";
        dataPath = Application.dataPath + "/Credits Data";

        // Passing a null texture gives the default system pointer.
        Cursor.SetCursor(null, new Vector2(0f, 0f), CursorMode.Auto);
    }

    private void Start()
    {
        
    }
    public void ReadConfigAndModify()
    {
        // A missing data folder returns silently, without the log message the missing-config case
        // writes.
        if (!Directory.Exists(dataPath))
        {
            return;
        }
        if (!INIConfigure.INI_Exists(configPath))
        {
            Debug.Log("No config file found! Using original text.");
            return;
        }
        try
        {
            // Only the exact string "true" turns custom credits on.
            if (INIConfigure.GetValue(configPath, "custom_credits") != "true")
            {
                Debug.Log("Config wasn't set to true. Using original text.");
                return;
            }
            try
            {
                TMP_FontAsset newFont = fonts[0];
                string value = INIConfigure.GetValue(configPath, "text_font");
                string fontName = value;
                // An unknown or missing font name falls to the default branch and uses fonts[0].
                // The ARIAL case needs fonts to hold at least three entries.
                switch (fontName)
                {
                    case "COMIC_SANS_ALTAS":
                        newFont = fonts[0];
                        break;
                    case "COMIC":
                        newFont = fonts[1];
                        break;
                    case "ARIAL":
                        newFont = fonts[2];
                        break;
                    default:
                        newFont = fonts[0];
                        break;
                }
                fullText.font = newFont;
                // Any exception from here on, such as a missing file or too few fonts, lands in
                // the inner catch and quits the application.
                fullText.text = File.ReadAllText(dataPath + "/FullCredits.txt");
                for (int i = 0; i < slideshowTexts.Length; i++)
                {
                    int slideNumber = i + 1;
                    slideshowTexts[i].font = newFont;
                    // Slide files use 1-based names, so slideshowTexts[0] reads SlideShow/1.txt.
                    // Every slide text needs a matching file.
                    slideshowTexts[i].text = File.ReadAllText(dataPath + "/SlideShow/" + slideNumber.ToString() + ".txt");
                }
            }
            catch (Exception ex)
            {
                InputManager.DisplayException(new Exception("Quitting game because the files cannot be read probably."), 5f);
                Debug.LogException(ex);
                Debug.Log("An exception was thrown. Quitting game...");
                ApplicationConfigure.closeApplication();
            }
        }
        catch (Exception ex2)
        {
            InputManager.DisplayException(ex2, 5f);
            Debug.LogException(ex2);
            Debug.Log("An exception was thrown. Using original text.");
        }
    }
    public void Quit()
    {
        ApplicationConfigure.closeApplication();
    }
}
