/*
 * Drives the avatar customization menu. On start it loads five saved hex colors and an accessory
 * index, applies them to a PlayerAvatarApplier, and then spins the model each frame from touch
 * input. The UI calls SetCurrent to pick a part, ActivateColorPicker to open the picker for it,
 * the UpdateCustomAvatarColor overloads to recolor it live, and Done to close the picker and
 * record the model's color in AvatarColors. SaveColors writes the model's current state to
 * Settings.
 */
using UnityEngine;
using TMPro;

public class PlayerAvatarSettings : MonoBehaviour
{
    // It enables and disables the Settings ColorPicker...
    public bool ColorPickerIsVisible;
    public CanvasGroup OtherButtons;
    public GameObject ColorPicker;
    public Gradient ColorPickerGradient;
    public TMP_InputField ColorPickerText;
    public TMP_Text TitleText;

    //colors
    public string[] AvatarColors; //arms, torso, legs, body, hair
    public string CurrentAvatar;

    public PlayerAvatarApplier Avatar;
    private float Senstivity = 15f;

    private string Template;
    public Transform ModelRotation;

    void Start()
    {
        // The title is kept as a template so each opening replaces {NAME} from scratch instead of
        // overwriting a previously substituted name.
        Template = TitleText.text;
        AvatarColors = LoadAvatarColors();
        Avatar.Set(AvatarColors[0], AvatarColors[1], AvatarColors[2], AvatarColors[3], AvatarColors[4]);
        Avatar.SetAccessory(Settings.GetInt("Avatar_Cosmetic", 0));
    }

    // Update is called once per frame
    void Update()
    {
        // For example, an XAxis of 0.2 adds 3 degrees of yaw this frame at the sensitivity of 15.
        ModelRotation.localEulerAngles += new Vector3(0f, MobileTouchScript.XAxis * Senstivity, 0f);
        // model rotating
    }

    //open ColorPicker menu
    public void ActivateColorPicker() //for colorpicker
    {
        OtherButtons.interactable = false;
        OtherButtons.alpha = 0f;
        ColorPicker.SetActive(true); //open menu
        // A part name not in this list falls back to index 1, the torso, which matches the default
        // case of UpdateCustomAvatarColor.
        var ColorRef = new string[] { "Arms", "Torso", "Legs", "Body", "Hair" }; int pos = 1;
        for (int i = 0; i < ColorRef.Length; i++)
        {
            if (CurrentAvatar == ColorRef[i]) { pos = i; break; }
        }
        ColorPickerText.SetTextWithoutNotify(AvatarColors[pos]);
        TitleText.text = Template.Replace("{NAME}", CurrentAvatar);
    }

    public void SetCurrent(string Part) //for colorpicker
    {
        CurrentAvatar = Part;
    }

    //called by Cancel Button or Submit Button
    public void Done()
    {
        if (ColorPicker.activeSelf) //if its active then close it and make buttons interatable again
        {
            ColorPicker.SetActive(false);
            OtherButtons.interactable = true;
            OtherButtons.alpha = 1f;
        }
        var ColorRef = new string[] { "Arms", "Torso", "Legs", "Body", "Hair" }; int pos = 1;
        for (int i = 0; i < ColorRef.Length; i++)
        {
            if (CurrentAvatar == ColorRef[i]) { pos = i; break; }
        }
        // Copies the color now on the model back into the working array, so reopening the picker
        // shows the last applied color for that part. This step runs even when the picker was
        // already closed.
        AvatarColors[pos] = Avatar.Get()[pos];
    }

    public void UpdateCustomAvatarColor(float Val) //called when colorpickergradient is changed
    {
        MeshRenderer[] x;
        switch (CurrentAvatar)
        {
            case "Arms": x = Avatar.Arms; break;
            case "Legs": x = Avatar.Legs; break;
            case "Hair": x = Avatar.Hair; break;
            case "Body": x = Avatar.Body; break;
            default: x = new MeshRenderer[] { Avatar.Torso }; break;
        }
        Avatar.SetColor(ColorPickerGradient.Evaluate(Val), x);
        // SetTextWithoutNotify stops the input field's change event from firing, so handlers for
        // typed text are not re-run with this mirrored hex.
        ColorPickerText.SetTextWithoutNotify("#" + ColorUtility.ToHtmlStringRGB(ColorPickerGradient.Evaluate(Val)));
    }

    public void UpdateCustomAvatarColor(string Val) //called when s custom hex is typed
    {
        MeshRenderer[] x;
        switch (CurrentAvatar)
        {
            case "Arms": x = Avatar.Arms; break;
            case "Legs": x = Avatar.Legs; break;
            case "Hair": x = Avatar.Hair; break;
            case "Body": x = Avatar.Body; break;
            default: x = new MeshRenderer[] { Avatar.Torso }; break;
        }
        Color color;
        // Incomplete or invalid text typed so far is ignored, and the part keeps its current
        // color.
        if(ColorUtility.TryParseHtmlString(Val, out color))
        {
            Avatar.SetColor(color, x);
        }
    }

    public void UpdateAccessory(int i)
    {
        Avatar.SetAccessory(i);
    }

    public void SaveColors()
    {
        var ColorStrings = new string[] { "Avatar_Arms", "Avatar_Torso", "Avatar_Legs", "Avatar_Body", "Avatar_Hair" };
        // Colors are read back from the model rather than taken from AvatarColors, so live edits
        // not yet confirmed with Done are saved too.
        AvatarColors = Avatar.Get();
        for (int i = 0; i < AvatarColors.Length; i++)
        {
            Settings.SetString(ColorStrings[i], AvatarColors[i]);
        }
        Settings.SetInt("Avatar_Cosmetic", Avatar.GetAccessory());
    }

    public string[] LoadAvatarColors()
    {
        return new string[] {
            Settings.GetString("Avatar_Arms", "#1479C8"), Settings.GetString("Avatar_Torso", "#1479C8"), 
            Settings.GetString("Avatar_Legs", "#16CC2E"), Settings.GetString("Avatar_Body", "#FDECA6"),
            Settings.GetString("Avatar_Hair", "#604222")
        };
    }
}
