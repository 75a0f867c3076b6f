/*
 * Runs the pre-game custom settings screen. While its object is active, it pauses the game and
 * audio, marks the run as cheated and turns saving off. Its UI handlers change characters,
 * notebooks, items and Baldi's values. The numeric handlers replace empty or leading "-" text with
 * a default, clamp it where a range exists, parse it and write the result to scene objects. Play
 * deactivates the object, which stops Update from holding timeScale at 0.
 */
using UnityEngine;
using TMPro;
using System.Globalization;

public class CustomSettings : MonoBehaviour
{
    /// <summary>
    /// Eleven flags, one per character index; characters and disableOnLoads must accept the same
    /// indexes.
    /// </summary>
    public bool[] characterActive = new bool[] { true, true, true, true, true, true, true, true, true, true, true };
    public DisableOnLoad[] disableOnLoads = new DisableOnLoad[11];
    public NotebookScript[] notebooks = new NotebookScript[9];

    private PickupScript[] items;

    public GameObject[] characters;

    public AudioSource audioDevice;

    public bool randomEvents = true;

    public TMP_InputField field;
    public TMP_InputField itemField;
    public BaldiScript baldi;

    private void Awake()
    {
        items = new PickupScript[FindObjectsOfType<PickupScript>().Length];
        // Which items SetItemCount keeps depends on the order FindObjectsOfType returns them in.
        items = FindObjectsOfType<PickupScript>();
        itemField.text = FindObjectsOfType<PickupScript>().Length.ToString();
        // All audio pauses except audioDevice, which ignores the pause so the menu can still make
        // sound.
        AudioListener.pause = true;
        audioDevice.ignoreListenerPause = true;
        FindObjectOfType<GameControllerScript>().cheatConsoleActive = true;
        FindObjectOfType<GameControllerScript>().gameObject.AddComponent<DisableSaveSystem>();

        if (FindObjectOfType<RollTrigger>())
        {
            Destroy(FindObjectOfType<RollTrigger>().gameObject, 0f);
        }

        CursorControllerScript.UnlockCursor();
    }

    private void Update()
    {
        if (!MultiplayerManager.isActive)
        {
            // Reapplied every frame while the menu is up; in multiplayer, time keeps running.
            Time.timeScale = 0f;
        }
        CheatScript.cheated = true;


        if (InputManager.usingTouch && GameObject.Find("SaveButton"))
        {
            GameObject.Find("SaveButton").SetActive(false);
        }
    }

    public void Play()
    {
        AudioListener.pause = false;
        FindObjectOfType<GameControllerScript>().cheatConsoleActive = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores audio if the object is destroyed before Play has run.
    /// </summary>
    private void OnDestroy()
    {
        if (AudioListener.pause)
        {
            AudioListener.pause = false;
        }
    }
    public void RandomEvents(bool value)
    {
        randomEvents = value;

        if (randomEvents)
        {
            FindObjectOfType<RandomEvent>().ResumeRandomEvents();
        }
        else
        {
            FindObjectOfType<RandomEvent>().PauseRandomEvents();
        }
    }

    public void SetCharacterState(int character)
    {
        characterActive[character] = !characterActive[character];

        if (characterActive[character])
        {
            // Removing the marker lets the character stay active; index 0 is unmarked but not
            // reactivated here.
            Destroy(disableOnLoads[character], 0f);

            if (character != 0)
            {
                characters[character].SetActive(true);
            }
        }
        else
        {
            // DisableOnLoad turns the character off on its next Update. The component is stored so
            // that a later toggle can remove it.
            disableOnLoads[character] = characters[character].AddComponent<DisableOnLoad>();
        }
    }

    public void SetMaxNotebooks(string notebooks)
    {
        if (notebooks == string.Empty)
        {
            notebooks = "7";
        }
        if (notebooks.StartsWith("-"))
        {
            notebooks = "7";
            field.text = notebooks;
        }
        // int.Parse throws on text that is not a whole number.
        int amount = int.Parse(notebooks);
        // The range is 2 to 9, so "1" becomes 2 and "12" becomes 9, and the field is rewritten to
        // match.
        if (amount < 2)
        {
            amount = 2;
            field.text = "2";
        }
        if (amount > 9)
        {
            amount = 9;
            field.text = "9";
        }
        GameControllerScript gameControllerScript = FindObjectOfType<GameControllerScript>();
        gameControllerScript.maxNotebooks = amount;
        gameControllerScript.UpdateNotebookCount();
        for (int i = 0; i < this.notebooks.Length; i++)
        {
            // Keeps the first amount notebooks on: amount 5 activates indexes 0-4 and deactivates
            // 5-8.
            if (amount - 1 >= i)
            {
                this.notebooks[i].gameObject.SetActive(value: true);
            }
            else
            {
                this.notebooks[i].gameObject.SetActive(value: false);
            }
        }
    }

    public void SetBaldiAnger(string text)
    {
        if (text == string.Empty)
        {
            text = "1";
        }
        if (text.StartsWith("-"))
        {
            text = "1";
        }
        // A trailing dot, as in "2.", also falls back to 1. The invariant culture makes "." the
        // decimal separator on every locale.
        if (text.EndsWith("."))
        {
            text = "1";
        }
        float newAnger = float.Parse(text, CultureInfo.InvariantCulture);
        baldi.angerMultiplier = newAnger;
    }

    public void SetTempBaldiAnger(string text)
    {
        if (text == string.Empty)
        {
            text = "0.25";
        }
        if (text.StartsWith("-"))
        {
            text = "0.25";
        }
        if (text.EndsWith("."))
        {
            text = "0.25";
        }
        float newAnger = float.Parse(text, CultureInfo.InvariantCulture);
        // The value is stored relative to 0.25, so an entry of 0.25 gives 1 and an entry of 0.5
        // gives 2.
        baldi.tempAngerMultiplier = newAnger / 0.25f;
    }

    public void SetSpeed(string text)
    {
        if (text == string.Empty)
        {
            text = "70";
        }
        if (text.StartsWith("-"))
        {
            text = "70";
        }
        if (text.EndsWith("."))
        {
            text = "70";
        }
        float newSpeed = float.Parse(text, CultureInfo.InvariantCulture);
        baldi.speed = newSpeed;
    }

    public void SetItemCount(string text)
    {
        if (text == string.Empty)
        {
            // Empty or "-" input keeps every item active.
            text = items.Length.ToString();
        }
        if (text.StartsWith("-"))
        {
            text = items.Length.ToString();
            itemField.text = text;
        }
        int newAmount = int.Parse(text);
        if (newAmount < 0)
        {
            newAmount = items.Length;
            itemField.text = newAmount.ToString();
        }
        // With 10 items, "15" clamps to 10, while "3" keeps items 0-2 and hides the rest.
        if (newAmount > items.Length)
        {
            newAmount = items.Length;
            itemField.text = newAmount.ToString();
        }
        for (int i = 0; i < items.Length; i++)
        {
            if (newAmount - 1 >= i)
            {
                items[i].gameObject.SetActive(true);
            }
            else
            {
                items[i].gameObject.SetActive(false);
            }
        }
    }
}
