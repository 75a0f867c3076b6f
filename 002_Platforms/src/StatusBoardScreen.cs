/*
 * Draws a status board by putting five stored strings into a fixed rich-text template. Each setter
 * stores a color-tagged value and redraws the text, and ResetStatus restores the green defaults.
 */
using TMPro;
using UnityEngine;

public class StatusBoardScreen : MonoBehaviour
{
    [Header("Board Default Statuses")]
    [SerializeField] string status;
    [SerializeField] string fogMachineStatus;
    [SerializeField] string lightStatus;
    [SerializeField] string wallDoorStatus;
    [SerializeField, TextArea] string informationStatus;

    [Header("Script Elements")]
    public TMP_Text statusText;

    /// <summary>
    /// Each {…} token is replaced by ReloadBoard; &lt;#FFFFFF&gt; sets white label text.
    /// </summary>
    private const string templateStatus =
        "<#FFFFFF>Status: {STATUS}\n" +
        "<#FFFFFF>Fog Machine: {FMSTATUS}\n" +
        "<#FFFFFF>Lights: {LSTATUS}\n" +
        "<#FFFFFF>Wall Doors: {WDSTATUS}\n" +
        "<#FFFFFF>--- Information ---\n" +
        "{ISTATUS}"
        ;

    public string regularTemplate
    {
        get; protected set;
    }

    void Start()
    {
        ReloadBoard();
        // Holds the board as first drawn from the Inspector values, not the raw template.
        regularTemplate = statusText.text;
    }

    public void ResetStatus()
    {
        status = "<#00ff00>OK";
        fogMachineStatus = "<#00ff00>Ready";
        lightStatus = "<#00ff00>ON";
        wallDoorStatus = "<#00ff00>Lifted";
        informationStatus = "<#00ff00>No issues or problems detected in this school.";

        ReloadBoard();
    }

    /// <summary>
    /// Replacements run in order, so a value that itself contains a later token, such as
    /// "{ISTATUS}", is also replaced.
    /// </summary>
    void ReloadBoard()
    {
        var text = templateStatus;
        text = text.Replace("{STATUS}", status);
        text = text.Replace("{FMSTATUS}", fogMachineStatus);
        text = text.Replace("{LSTATUS}", lightStatus);
        text = text.Replace("{WDSTATUS}", wallDoorStatus);
        text = text.Replace("{ISTATUS}", informationStatus);
        statusText.text = text;
    }

    public void SetStatus(string value, Color textColor)
    {
        // ToHtmlStringRGB drops alpha: Color.red gives "<#FF0000>" followed by the value.
        status = "<#" + ColorUtility.ToHtmlStringRGB(textColor) + ">" + value;
        ReloadBoard();
    }

    public void SetFogMachineStatus(string value, Color textColor)
    {
        fogMachineStatus = "<#" + ColorUtility.ToHtmlStringRGB(textColor) + ">" + value;
        ReloadBoard();
    }

    public void SetLightStatus(string value, Color textColor)
    {
        lightStatus = "<#" + ColorUtility.ToHtmlStringRGB(textColor) + ">" + value;
        ReloadBoard();
    }

    public void SetWallDoorStatus(string value, Color textColor)
    {
        wallDoorStatus = "<#" + ColorUtility.ToHtmlStringRGB(textColor) + ">" + value;
        ReloadBoard();
    }

    public void SetInformation(string value, Color textColor)
    {
        informationStatus = "<#" + ColorUtility.ToHtmlStringRGB(textColor) + ">" + value;
        ReloadBoard();
    }
}
