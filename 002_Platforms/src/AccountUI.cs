/*
 * Shows the logged-in account's name and profile picture in two image slots, filled from
 * AccountManager and Settings. It also offers logout and buttons that open the community site's
 * profile and linked-accounts pages. On Start it creates an AccountManager when none exists and no
 * account is saved. A saved account without a manager counts as an error and disables this object.
 * Refresh starts a coroutine that waits for AccountManager to finish the picture download and then
 * applies it.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AccountUI : MonoBehaviour
{
    Texture accountImage;
    public RawImage profilePicture;
    public Texture DefaultPicture;
    public RawImage accountPicture;
    public TMP_Text accountUsername;

    void Start()
    {
        try
        {
            if (!AccountManager.hasInstance())
            {
                if (Settings.HasKey("Account"))
                    throw new MissingReferenceException("Account Manager instance has not been created.");
                new GameObject("Account Manager").AddComponent<AccountManager>();
            }
            Refresh();
        }
        catch (Exception e)
        {
            InputManager.DisplayException(e, 15f);
            gameObject.SetActive(false);
            throw;
        }
    }
    
    /// <summary>
    /// Sends logged-out users to the Logon scene and sets LOAD_TO_SCENE so a successful login comes
    /// back to MainMenu.
    /// </summary>
    public void CheckLoggedIn()
    {
        if (!Settings.HasKey("Account"))
        {
            AccountScript.LOAD_TO_SCENE = "MainMenu";
            SceneManager.LoadScene("Logon");
        }
    }

    public void LogoutAccount()
    {
        AccountManager.LogoutSession();
        profilePicture.texture = DefaultPicture;
        accountPicture.texture = DefaultPicture;
        accountUsername.text = "Logged Out";
    }

    public void Refresh()
    {
        try
        {
            if (!Settings.HasKey("Account"))
            {
                profilePicture.texture = DefaultPicture;
                accountPicture.texture = DefaultPicture;
                accountUsername.text = "Logged Out";
                return;
            }
            AccountManager.GetLatestProfile();
            // The download wait starts only while no image has been stored yet; the current
            // picture is shown in the meantime.
            if (accountImage == null) StartCoroutine(WaitForProfileDownload());
            accountImage = AccountManager.getProfilePicture();
            profilePicture.texture = accountImage;
            accountPicture.texture = accountImage;
            accountUsername.text = AccountManager.getUsername() ?? Settings.GetString("Account", "");
        }
        catch (Exception)
        {
            gameObject.SetActive(false);
            throw;
        }

    }

    IEnumerator WaitForProfileDownload()
    {
        yield return new WaitWhile(() => AccountManager.RetrievingProfilePicture);
        yield return null;
        accountImage = AccountManager.getProfilePicture();
        profilePicture.texture = accountImage;
        accountPicture.texture = accountImage;
    }

    private string GenerateGibberishString()
    {
        return "LEAK_PROTECTION_GIBBERISH_3mxeA4pflLG2tHwAnaCXCGMhrqaJK5lJlkFuXSU3yegsEEjkelcqal8J1Za9v1EzaXWQTUtkG3TBcwPrCUJF3zzVCGMhrqaJK5lJlkFuXSU3ye";
    }

    public void ChangeProfile()
    {
        Application.OpenURL("https://pelretor-community.example/site/pelretor-community/manage/profile?lite=1&a=" + GenerateGibberishString() + "&sl=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AccountManager.getSessionId())));
    }

    public void LinkAccount()
    {
        Application.OpenURL("https://pelretor-community.example/site/pelretor-community/linked-accounts?lite=1&a=" + GenerateGibberishString() + "&sl=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(AccountManager.getSessionId())));
    }
}
