/*
 * Shows the current multiplayer room's name as a copyable code, optionally masked with asterisks,
 * and keeps the hide choice in Settings under MP_HideText. Pressing C toggles a set of cover-up
 * objects, which are switched off whenever the component is disabled.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SimpleCodeDetails : MonoBehaviour
{
    public Animator CopyAnimator;
    public TMP_Text CodeText;
    private bool IsHidden;
    private string Censored;
    [SerializeField] private Texture T_1, T_2;
    public RawImage EyeImage;
    public GameObject[] CoverUps;
    private bool Coverups = false;

    void Start()
    {
        // The mask is built once at start, one asterisk per character of the room name.
        Censored = CensorText(PhotonNetwork.CurrentRoom.Name);
        IsHidden = Settings.GetBool("MP_HideText", false);
        UpdateHideButtonDetails();
    }

    string CensorText(string Text)
	{
        string Result = "";
        for (int i = 0; i < Text.Length; i++)
		{
            Result += "*";
		}
        return Result;
	}

    void Update()
    {
        // Rewritten every frame, so the text follows the hide flag at once.
        CodeText.text = IsHidden ? Censored : PhotonNetwork.CurrentRoom.Name;
        if (Input.GetKeyDown(KeyCode.C))
        {
            SetCoverup();
        }
    }

    public void ToggleHideButton()
	{
        IsHidden = !IsHidden;
        Settings.SetBool("MP_HideText", IsHidden);
        UpdateHideButtonDetails();
	}

    public void CopyCode()
	{
        // Copies the unmasked name even while it is hidden.
        GUIUtility.systemCopyBuffer = PhotonNetwork.CurrentRoom.Name;
        CopyAnimator.SetTrigger("Copy");
	}

    void UpdateHideButtonDetails()
	{
        EyeImage.texture = IsHidden ? T_2 : T_1;
	}

    void SetCoverup()
	{
        SetCoverup(!Coverups);
	}

    void SetCoverup(bool Enabled)
	{
        Coverups = Enabled;
        foreach(GameObject coverup in CoverUps)
		{
            coverup.SetActive(Enabled);
		}
	}

    void OnDisable() => SetCoverup(false);
}
