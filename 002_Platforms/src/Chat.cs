/*
 * Drives the chat box. Start sets the static Manager and routes input submission to SendMsg, which
 * adds the user name and then either sends the filtered text through the multiplayer client or,
 * offline, shows it locally. ToggleChat opens and closes the box and pauses or unpauses the game
 * controller with it. AddMessage filters, logs and appends each line, and shows a popup while the
 * box is closed and popups are enabled.
 */
using TMPro;
using UnityEngine;
using Platforms;
using Photon.Pun;
using System.Text.RegularExpressions;

public class Chat : MonoBehaviour
{
    public TMP_Text chat;
    /// <summary>
    /// Set in Start, so it holds whichever instance started most recently.
    /// </summary>
    public static Chat Manager;
    public TMP_Text popupMessage;
    public GameObject Box;
    public bool isOpened;
    public TMP_InputField InputField;
    public Animator anim;
    private PlatPlayer input;
    [SerializeField] GameObject TouchOff;
    private WordsFilter FilterManager;
    public GameControllerScript gc;

    void Start()
    {
        Manager = this;
        gc = FindObjectOfType<GameControllerScript>();
        input = PlatTools.GetPlatformPlayer();
        FilterManager = new WordsFilter();
        // The hint names the key bound to Chat; with touch input it names the chat button instead.
        string k = "pressing " + input.GetKeyName("Chat", false);
        if (InputManager.usingTouch)
        {
            k = "pressing the chat button";
        }
        InputField.onSubmit.AddListener(SendMsg);

        if (MultiplayerManager.isActive)
        {
            AddMessage("Access to chat anytime by " + k + ".");
        }
        else
        {
            anim.SetTrigger("2");
        }
    }
    /// <summary>
    /// Removes every character outside A–Z and a–z. For example, "b.a d!" becomes "bad", so words
    /// broken up by spaces or punctuation are joined before the filter check.
    /// </summary>
    private string RemoveButLetters(string text)
    {
        text = new Regex("[^a-zA-Z]").Replace(text, "");
        return text;
    }
    public void SendMsg(string message)
    {
        if (string.IsNullOrWhiteSpace(message))
        {
            return;
        }

        // The name is the Photon nickname when connected, otherwise "Player". An account with a
        // non-empty session id overrides both.
        string username = PhotonNetwork.IsConnected ? PhotonNetwork.NickName : "Player";
        if (AccountManager.hasInstance() && !string.IsNullOrEmpty(AccountManager.getSessionId()))
        {
            username = AccountManager.getUsername();
        }

        var fullMessage = $"[{username}] {message}";
        // The field is cleared and refocused before filtering, so a blocked message is also
        // removed from the field.
        InputField.text = string.Empty;
        InputField.ActivateInputField();
        if (MultiplayerManager.isActive)
        {
            var filterMessage = FilterManager.Filter(message);
            // The check runs on text that has already been filtered and stripped to letters. A
            // positive result logs the message locally, shows the red notice and does not send
            // anything.
            bool filtered = FilterManager.CheckIfFiltered(RemoveButLetters(filterMessage));
            if (filtered)
            {
                console.log(fullMessage);
                AddMessage("<color=red>We detected your message is inappropriate or has profanity. It has not been sent.</color>");
                return;
            }
            // Only the filtered message body is passed to MessageSend; the username prefix is not
            // included.
            Multiplayer.ClientSend.MessageSend(FilterManager.Filter(message));
        }
        else
        {
            AddMessage(fullMessage);
        }
    }
    private void Update()
    {
        // The box stays open only while the game is paused, so an unpause from anywhere closes it
        // on the next frame.
        if (isOpened && !gc.gamePaused)
            ToggleChat(false);
        if (input.GetButtonDown("Chat"))
        {
            // The chat key always opens the box, but it closes it only when the input field is not
            // focused, so the key can be typed into the field.
            if (isOpened && !InputField.isFocused || !isOpened)
                ToggleChat(!isOpened);
        }

        if (isOpened)
        {
            TouchOff.SetActive(InputManager.usingTouch);
        }
    }

    public void ToggleChat(bool show)
    {
        // Opening is refused while multiplayer movement is already paused, and any toggle is
        // refused while learning is active.
        if (show && MultiplayerManager.isActive && MultiplayerManager.instance.PauseMovement)
            return;
        if (gc.learningActive)
            return;
        isOpened = show;
        Box.SetActive(show);
        if (show)
        {
            anim.SetTrigger("2");
            // The game is paused only if it is not already paused, and the pause text is hidden
            // while chat is open.
            if (!gc.gamePaused)
            {
                gc.PauseGame();
                gc.pauseText.SetActive(false);
            }
        }
        else
        {
            if (gc.gamePaused)
            {
                gc.UnpauseGame();
            }
        }
        // In multiplayer, PauseMovement follows the open state, and that same flag is what blocks
        // a second opening above.
        if (MultiplayerManager.isActive)
            MultiplayerManager.instance.PauseMovement = show;
    }

    public void Toggle_Mobile()
    {
        ToggleChat(!isOpened);
    }

    public void AddMessage(string text)
    {
        text =  FilterManager.Filter(text);
        console.log(text);
        chat.text += $"{text}\n";
        // A missing ChatPopups setting defaults to "true"; any other stored value turns popups
        // off.
        if(!isOpened && Settings.GetString("ChatPopups", "true") == "true")
        {
            anim.SetTrigger("1");
            popupMessage.text = text;
        }

    }
}
