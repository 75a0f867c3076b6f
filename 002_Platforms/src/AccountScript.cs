/*
 * Drives the logon screen. It sends a username and password, or a GameJolt username and token, to
 * the site's login endpoint, then posts the returned credentials to createSession. On success it
 * stores the account name and session id in Settings and AccountManager and loads the scene named
 * by LOAD_TO_SCENE. A saved session can instead be checked with logonFromLaunchProcess, and
 * GameJolt accounts are registered through registerProcess. The busy flag keeps the flows apart:
 * Logon and Register return early while it is set, and the failure helpers clear it. Each request
 * coroutine parses its reply with JsonUtility into one of the nested response classes, then shows
 * either a plain failure panel or one with a Retry button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AccountScript : MonoBehaviour
{
    /// <summary>
    /// Scene loaded after a successful logon. It is static so other scenes can choose where logon
    /// returns to; AccountUI.CheckLoggedIn sets it to MainMenu. Awake turns a value of Logon back
    /// into Warning so a login never reloads the logon scene itself.
    /// </summary>
    public static string LOAD_TO_SCENE = "Warning";
    public TMP_InputField username;
    public GameObject load;
    public GameObject sceneLoad;
    public GameObject failure;
    public TMP_Text failureText;
    public TMP_InputField password;
    public TMP_InputField GJRegister1, GJRegister2;
    public Button RetryButton;

    public string urlTo;
    public TMP_Text websitetext;
    public GameObject websiteDialog;
    public bool LoggingWithGameJolt = false;
    public Button GameJoltButton;
    /// <summary>
    /// Set by Awake to the most recently awakened instance.
    /// </summary>
    public static AccountScript script;
    /// <summary>
    /// Set when a logon or registration starts. While it is true, Logon, Register and
    /// ToggleGameJoltLogin ignore input. ShowFailure, ShowFailureRetry and the end of each flow
    /// clear it.
    /// </summary>
    private bool busy;
    private float secondsElapsed;

    /// <summary>
    /// Reply to the login request. On success, toSessionCreate carries the value posted to
    /// createSession. Failure text may sit in either error or message, so logonProcess falls back
    /// from one to the other.
    /// </summary>
    public class RequestResponse
    {
        public bool success;
        public int errorCode;
        public string message;
        public string toSessionCreate;
        public string error;
    }
    
    /// <summary>
    /// Reply to createSession. On success, username and sessionId are stored. On failure, error is
    /// shown and checked for the busy case.
    /// </summary>
    public class RequestResponse2
    {
        public bool success;
        public string username;
        public string sessionId;
        public string error = "Uh oh! Servers are too busy right now. Please login again. If it still fails, wait a bit before retrying.";
    }

    /// <summary>
    /// Reply to validateSession with gjinfo=1. The valid field decides whether the saved session is
    /// accepted, and a non-empty gamejolt value creates the GameJolt manager.
    /// </summary>
    public class RequestResponse3
    {
        public bool valid;
        public string username;
        public string gamejolt;
        public string error = "Uh oh! Servers are too busy right now. Please login again. If it still fails, wait a bit before retrying.";
    }
    /// <summary>
    /// Body serialised to JSON for createSession: the credentials from the login reply plus a fixed
    /// sIF label.
    /// </summary>
    public class SessionRequest
    {
        public string credentials;
        public string sIF;
    }

    /// <summary>
    /// Reply to the GameJolt registration endpoint; message holds the failure text shown to the
    /// user.
    /// </summary>
    public class GameJoltRequest
    {
        public bool success;
        public string message;
    }
    /// <summary>
    /// Registers the static instance and sets the quality level to index 1.
    /// </summary>
    void Awake()
    {
        script = this;
        QualitySettings.SetQualityLevel(1);
        if (LOAD_TO_SCENE == "Logon") LOAD_TO_SCENE = "Warning";
    }
    void Update()
    {
        // Enter submits the login form only while the username field is active, so the key does
        // nothing when the form is hidden.
        if (username.gameObject.activeSelf == true && Input.GetKeyDown(KeyCode.Return)) Logon();
    }
    /// <summary>
    /// Stores the URL and asks for confirmation. GoToSite opens urlTo only after the user accepts.
    /// </summary>
    public void GoToWebsite(string url) { websiteDialog.SetActive(true); urlTo = url; websitetext.text = "This button is trying to open a website:\n" + urlTo + "\n\nGo to website?"; }
    public void GoToSite() { websiteDialog.SetActive(false); Application.OpenURL(urlTo); }
    public void Logon()
    {
        // Blocks a second submit while a request is running; busy is released by the failure
        // helpers or when the flow ends.
        if (busy) return;
        busy = true;
        // The field text is read now, so edits made after submitting don't change the request in
        // progress.
        string user = username.text;
        string pass = password.text;
        StartCoroutine(logonProcess(user, pass));
    }

    public void ShowLoading()
    {
        load.SetActive(true);
        failure.SetActive(false);
    }
    /// <summary>
    /// Hides the loading panel, shows the message and frees busy so the user can submit again. The
    /// Retry button is hidden because this failure has no retry action.
    /// </summary>
    public void ShowFailure(string failure)
    {
        load.SetActive(false);
        this.failure.SetActive(true);
        failureText.text = failure;
        busy = false;
        RetryButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// Same as ShowFailure, but wires the Retry button to OnRetry. Listeners are removed first so
    /// earlier retry actions don't also fire on one click.
    /// </summary>
    public void ShowFailureRetry(string failure, UnityEngine.Events.UnityAction OnRetry)
    {
        load.SetActive(false);
        this.failure.SetActive(true);
        failureText.text = failure;
        busy = false;
        RetryButton.gameObject.SetActive(true);
        RetryButton.onClick.RemoveAllListeners();
        RetryButton.onClick.AddListener(OnRetry);
    }

    /// <summary>
    /// Registration reads the two GameJolt fields and uses the same busy guard as Logon.
    /// </summary>
    public void Register()
    {
        if (busy) return;
        busy = true;
        string user = GJRegister1.text;
        string pass = GJRegister2.text;
        StartCoroutine(registerProcess(user, pass));
    }

    /// <summary>
    /// Returns the MD5 digest of the UTF-8 bytes as 32 lowercase hex characters. BitConverter
    /// writes dash-separated uppercase pairs, so bytes 0xAB, 0x01 give "AB-01", which becomes
    /// "ab01".
    /// </summary>
    public static string md5hash(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] result = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
            return BitConverter.ToString(result)
                .Replace("-", "")
                .ToLower(); // Makes it lowercase.
        }
    }

    /// <summary>
    /// Checks a session id saved earlier against validateSession. An invalid or unreachable session
    /// shows the logon screen again and deletes the saved Account and AccountSession keys. A valid
    /// one stores the name and session, starts GameJolt if it is linked, and loads LOAD_TO_SCENE.
    /// The user argument is only passed on to the retry.
    /// </summary>
    public IEnumerator logonFromLaunchProcess(string user, string sessionId)
    {
        var webRequest = UnityWebRequest.Get(InputManager.siteRequestUrl + "validateSession?id=" + sessionId + "&gjinfo=1");
        yield return webRequest.SendWebRequest();
        RequestResponse3 requestResponse;
        bool canBreakApart;
        // A null parse result and a thrown parse error both become an invalid response carrying
        // the error text, so bad JSON goes through the same branches as a rejected session.
        try
        {
            requestResponse = JsonUtility.FromJson<RequestResponse3>(webRequest.downloadHandler.text);
            if (requestResponse == null)
                throw new Exception("Non-type JSON response received: " + (webRequest.downloadHandler.text.Substring(0, Math.Min(30, webRequest.downloadHandler.text.Length))));
        }
        catch (Exception e)
        {
            requestResponse = new RequestResponse3
            {
                error = e.Message,
                valid = false
            };
        }
        // Covers a rejected session, and any unparsable body whose request did not fail to
        // connect.
        if (!requestResponse.valid && webRequest.result != UnityWebRequest.Result.ConnectionError)
        {
            LogonServers.thisLogonScreen.SetActive(true);
            // Only this exact error text offers a retry. The retry hides the failure panel, reruns
            // this coroutine with the captured session id, and shows the connection panel in place
            // of the logon screen.
            if (requestResponse.error != "Servers are too busy!")
            {
                ShowFailure("Could not connect to your account. Your session may have expired. Please login again to reconnect.");
                console.error("Server could not connect: (Server responded a code of " + webRequest.responseCode + "): " + requestResponse.error);
                InputManager.DisplayException(new UnauthorizedAccessException(requestResponse.error), 5f);
            }
            else ShowFailureRetry("Servers are too busy right now. You'll have to login again.", () =>
            {
                failure.SetActive(false);
                StartCoroutine(logonFromLaunchProcess(user, sessionId));
                FindObjectOfType<LogonServers>().connection.SetActive(true); LogonServers.thisLogonScreen.SetActive(false);
            });

            // Saved account keys are deleted on this path. The retry closure keeps its own copy of
            // sessionId, so it can still validate the same session.
            FindObjectOfType<LogonServers>().connection.SetActive(false);
            Settings.DeleteKey("Account");
            Settings.DeleteKey("AccountSession");
            canBreakApart = false;
        }
        else if (webRequest.result == UnityWebRequest.Result.ConnectionError)
        {
            LogonServers.thisLogonScreen.SetActive(true);
            ShowFailure("No internet connection. Please connect to internet to login.");
            console.error("Server could not connect: (" + webRequest.error + ")");
            InputManager.DisplayException(new Exception(webRequest.error), 5f);
            FindObjectOfType<LogonServers>().connection.SetActive(false);
            Settings.DeleteKey("Account");
            Settings.DeleteKey("AccountSession");
            canBreakApart = false;
        }
        else
        {
            // Reached only when valid is true and the request had no connection error.
            canBreakApart = true;
        }
        if (canBreakApart)
        {
            Settings.SetString("Account", requestResponse.username);
            Settings.SetString("AccountSession", sessionId);
            // The GameJolt manager is created only when the account returned a linked GameJolt
            // value.
            if (!string.IsNullOrEmpty(requestResponse.gamejolt))
            {
                GameJolt.PELRETOR.GameJoltManager.Create(requestResponse.gamejolt);
            }
            AccountManager.SetData(requestResponse.username, sessionId);
            sceneLoad.SetActive(true);
            SceneManager.LoadScene(LOAD_TO_SCENE);
        }
    }

    /// <summary>
    /// Switches the form between site login and GameJolt login, clearing both fields and
    /// relabelling the button and placeholders. logonProcess reads LoggingWithGameJolt to pick the
    /// endpoint. The toggle is ignored while busy, so the mode can't change during a request.
    /// </summary>
    public void ToggleGameJoltLogin()
    {
        if (busy) return;
        LoggingWithGameJolt = !LoggingWithGameJolt;
        username.text = "";
        password.text = "";
        if (LoggingWithGameJolt)
        {
            GameJoltButton.GetComponentInChildren<TMP_Text>().text = "Exit GameJolt Login";
            username.placeholder.GetComponent<TMP_Text>().text = "GameJolt Username";
            password.placeholder.GetComponent<TMP_Text>().text = "Account Game Token";
        }
        else
        {
            GameJoltButton.GetComponentInChildren<TMP_Text>().text = "Login with GameJolt";
            username.placeholder.GetComponent<TMP_Text>().text = "Username";
            password.placeholder.GetComponent<TMP_Text>().text = "Password";
        }
    }

    private IEnumerator logonProcess(string user, string passOrToken)
    {
        // In GameJolt mode the token is URL-escaped and sent to the GameJolt endpoint; otherwise
        // the password is sent as its md5hash to loginAccount.
        var webRequest = UnityWebRequest.Get(LoggingWithGameJolt ? InputManager.siteRequestUrl  + "GameJolt/Authentication/Login?username=" + user + "&token=" + System.Uri.EscapeDataString(passOrToken) : InputManager.siteRequestUrl + "loginAccount?username=" + user + "&hash=" + md5hash(passOrToken));
        console.log("Verifying details...");
        ShowLoading();
        yield return webRequest.SendWebRequest();
        // Connection and data-processing failures stop here, before any JSON is parsed.
        if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.DataProcessingError)
        {
            ShowFailure("Could not connect to website. (" + webRequest.error + ")");
            console.error("Server could not connect: (" + webRequest.error + ")");
            busy = false;
            yield break;
        }
        RequestResponse requestResponse;
        bool canBreakApart;
        // A parse failure shows the message and is rethrown, which ends this coroutine with the
        // exception logged by Unity.
        try
        {
            requestResponse = JsonUtility.FromJson<RequestResponse>(webRequest.downloadHandler.text);
            if (requestResponse == null)
                throw new Exception("Non-type JSON response received: " + (webRequest.downloadHandler.text.Substring(0, Math.Min(30, webRequest.downloadHandler.text.Length))));
        }
        catch (Exception e)
        {
            ShowFailure(e.Message);
            busy = false;
            InputManager.DisplayException(e, 20f);
            Debug.Log(webRequest.downloadHandler.text);
            throw;
        }
        if (!requestResponse.success)
        {
            // A reply containing "too busy" in any case offers Retry. Retry calls Logon again with
            // the current field text, which works because ShowFailureRetry has already cleared
            // busy.
            if ((requestResponse.error ?? requestResponse.message).Contains("too busy", StringComparison.OrdinalIgnoreCase))
                ShowFailureRetry((requestResponse.error ?? requestResponse.message) + " (Status Code: " + webRequest.responseCode + ")", () => Logon());
            else if (!LoggingWithGameJolt) ShowFailure(requestResponse.error + " (Status Code: " + webRequest.responseCode + ")");
            else ShowFailure((requestResponse.error ?? requestResponse.message) + " (Status Code: " + webRequest.responseCode + ")");
            console.error("Server responded an error: (Server responded a code of " + webRequest.responseCode + ") Error: " + requestResponse.error);
            canBreakApart = false;
        }
        else if (requestResponse.success)
        {
            canBreakApart = true;
        }
        else
        {
            canBreakApart = false;
        }
        
        if (canBreakApart)
        {
            // On success the session step takes over, and busy stays set until createSession
            // finishes or fails.
            StartCoroutine(createSession(requestResponse.toSessionCreate));
            yield break;
        }
        busy = false;
    }

    /// <summary>
    /// Posts the login reply's credentials as JSON to createSession while the canvas is
    /// non-interactable. On success it saves the username and session id to Settings and
    /// AccountManager, shows the scene-loading panel for one real-time second, then loads
    /// LOAD_TO_SCENE.
    /// </summary>
    IEnumerator createSession(string toSessionCreate)
    {
        // Handle Session Creation
        SessionRequest sessionInfo = new SessionRequest();
        console.log("Creating session...");
        // Blocks input on this canvas while the POST runs; the failure branches set it back to
        // true.
        GetComponent<CanvasGroup>().interactable = false;
        sessionInfo.credentials = toSessionCreate;
        sessionInfo.sIF = "PELRETOR Application";
        var sessionCreateData = JsonUtility.ToJson(sessionInfo);
        // The using block disposes the request when the coroutine finishes or breaks out.
        using (UnityWebRequest webRequest = new UnityWebRequest(InputManager.siteRequestUrl + "createSession", "POST"))
        {
            webRequest.uploadHandler = (UploadHandler)new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(sessionCreateData));
            webRequest.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Content-Type", "application/json");
            webRequest.SetRequestHeader("Accept", "application/json");
            yield return webRequest.SendWebRequest();
            // A 404 is reported with its own message before the body is parsed.
            if (webRequest.responseCode == 404)
            {
                ShowFailure("An error occurred while creating session. Contact Rowan Hale about this issue. (Status Code: " + webRequest.responseCode + ")");
                InputManager.DisplayException(new Exception("POST Request cannot be performed since the POST page doesn't exist."), 5f);
                console.error("Session Server responded an error: (Server responded a code of " + webRequest.responseCode + ") Error: " + webRequest.error);
                GetComponent<CanvasGroup>().interactable = true;
                yield break;
            }
            RequestResponse2 newRes;
            bool success;
            // As in logonProcess, a null result or parse error shows the message, re-enables the
            // canvas and rethrows.
            try
            {
                newRes = JsonUtility.FromJson<RequestResponse2>(webRequest.downloadHandler.text);
                if (newRes == null)
                    throw new Exception("Non-type JSON response received: " + (webRequest.downloadHandler.text.Substring(0, Math.Min(30, webRequest.downloadHandler.text.Length))));
            }
            catch (Exception e)
            {
                ShowFailure(e.Message);
                busy = false;
                GetComponent<CanvasGroup>().interactable = true;
                InputManager.DisplayException(e, 20f);
                Debug.Log(webRequest.downloadHandler.text);
                throw;
            }
            if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.DataProcessingError)
            {
                ShowFailure("Could not connect to website. (" + webRequest.error + ")");
                console.error("Server could not connect: (" + webRequest.error + ")");
                success = false;
                GetComponent<CanvasGroup>().interactable = true;
            }
            else if (!newRes.success)
            {
                // The retry calls Logon, so it starts again from the login request with the
                // current fields, not just this POST.
                if (newRes.error.Contains("servers are too busy", StringComparison.OrdinalIgnoreCase))
                    ShowFailureRetry(newRes.error, () => Logon());
                else
                {
                    ShowFailure("Could not create session at this time. Please try again later. (Status Code: " + webRequest.responseCode + ")");
                    InputManager.DisplayException(new Exception(newRes.error), 15f);
                    console.error("Session Server responded an error: (Server responded a code of " + webRequest.responseCode + ") Error: " + newRes.error);
                    console.log(webRequest.downloadHandler.text);
                }
                success = false;
                GetComponent<CanvasGroup>().interactable = true;
            }
            else
            {
                success = true;
            }
            if (success)
            {
                // A success reply without a session id is treated as a failure before anything is
                // saved.
                if (string.IsNullOrEmpty(newRes.sessionId))
                {
                    ShowFailure("The request succeeded, but the session ID wasn't received from the server. (Status Code: " + webRequest.responseCode + ")");
                    InputManager.DisplayException(new Exception("Request succeeded, but returned no data."), 15f);
                    console.error("Session Server returned no data.");
                    yield break;
                }
                Settings.SetString("Account", newRes.username);
                Settings.SetString("AccountSession", newRes.sessionId);
                AccountManager.SetData(newRes.username, newRes.sessionId);
                sceneLoad.SetActive(true);
                // Real-time wait, so the one-second pause is not scaled by Time.timeScale.
                yield return new WaitForSecondsRealtime(1f);
                SceneManager.LoadScene(LOAD_TO_SCENE);
            }
            busy = false;
            GetComponent<CanvasGroup>().interactable = true;
        }
    }

    /// <summary>
    /// Posts the GameJolt username and token to the register endpoint. On success it hides the
    /// loading panel and tells the user to go back and log in; nothing is saved locally.
    /// </summary>
    private IEnumerator registerProcess(string user, string token)
    {
        Dictionary<string, object> postParameters = new Dictionary<string, object>();
        postParameters.Add("username", user);
        postParameters.Add("token", token);

        ShowLoading();

        // Builds the JSON body by hand: each pair becomes "key": "value", joined by commas inside
        // braces, e.g. {"username": "a", "token": "b"}.
        string formData = "{" + string.Join(",", postParameters.Select(d => string.Format("\"{0}\": \"{1}\"", d.Key, string.Join(",", d.Value))).ToArray()) + "}";

        using (UnityWebRequest webRequest = new UnityWebRequest(InputManager.siteRequestUrl + "GameJolt/Authentication/Register", "POST"))
        {
            webRequest.uploadHandler = (UploadHandler)new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(formData));
            webRequest.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Content-Type", "application/json");
            webRequest.SetRequestHeader("Accept", "application/json");
            yield return webRequest.SendWebRequest();
            // A 404 is reported before parsing, with the same message used by createSession.
            if (webRequest.responseCode == 404)
            {
                ShowFailure("An error occurred while creating session. Contact Rowan Hale about this issue. (Status Code: " + webRequest.responseCode + ")");
                InputManager.DisplayException(new Exception("POST Request cannot be performed since the POST page doesn't exist."), 5f);
                console.error("Session Server responded an error: (Server responded a code of " + webRequest.responseCode + ") Error: " + webRequest.error);
                yield break;
            }
            GameJoltRequest newRes;
            bool success;
            try
            {
                newRes = JsonUtility.FromJson<GameJoltRequest>(webRequest.downloadHandler.text);
                if (newRes == null)
                    throw new Exception("Non-type JSON response received: " + (webRequest.downloadHandler.text.Substring(0, Math.Min(30, webRequest.downloadHandler.text.Length))));
            }
            catch (Exception e)
            {
                ShowFailure(e.Message);
                busy = false;
                InputManager.DisplayException(e, 20f);
                Debug.Log(webRequest.downloadHandler.text);
                throw;
            }
            if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.DataProcessingError)
            {
                ShowFailure("Could not connect to website. (" + webRequest.error + ")");
                console.error("Server could not connect: (" + webRequest.error + ")");
                success = false;
            }
            else if (!newRes.success)
            {
                ShowFailure(newRes.message + " (Status Code: " + webRequest.responseCode + ")");
                console.error("Server responded an error: (Server responded a code of " + webRequest.responseCode + ") Error: " + newRes.message);
                success = false;
            }
            else
            {
                success = true;
            }
            // Success only closes the loading panel and shows an event message; the login itself
            // is left to the user.
            if (success)
            {
                load.SetActive(false);
                InputManager.DisplayEvent("Your account was successfully created. GO BACK to the login screen and LOGIN!", 10f);
            }
            busy = false;
        }
    }
}
