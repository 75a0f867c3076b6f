/*
 * Keeps the signed-in account's state in static fields and runs its web calls as coroutines on one
 * persistent MonoBehaviour. Static entry points such as SetData, LogoutSession, GetProfilePicture,
 * SetCoins and the Submit methods use that single instance to start their coroutines, so Start
 * must have run first. Validating a session fetches the profile picture, its tag and the online
 * coins, and may create GameJoltManager. ClearData wipes this state. Leaderboard scores are
 * serialized from a dictionary into JSON and posted, and failures offer retry buttons through
 * InputManager events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using GameJolt.PELRETOR;
using SimpleJSON;

/// <summary>
/// Singleton component whose static API hides the instance; coroutines started through it keep
/// running across scene loads because Start marks it DontDestroyOnLoad.
/// </summary>
public class AccountManager : MonoBehaviour
{
    /// <summary>
    /// Online coin count set by getCoins; -1 is both its starting value and what ClearData resets
    /// it to, so it marks that no count has been fetched.
    /// </summary>
    public static int coins = -1;
    /// <summary>
    /// Tag returned with the signed-in user's own profile picture; set by getProfilePicture and
    /// reset to empty by ClearData.
    /// </summary>
    public static string UserTag { get; private set; } = "";
    /// <summary>
    /// Tag of the last profile fetched for a name other than the signed-in user, paired with
    /// LatestGotProfilePicture.
    /// </summary>
    public static string LatestUserTag { get; private set; } = "";
    // holds the instance of this script.
    static AccountManager instance;
    /// <summary>
    /// Replaced only when getProfilePicture fetches for an empty name or the signed-in name;
    /// validateSession requests it only while it is null.
    /// </summary>
    static Texture userProfile; // Profile for the game's username.

    /// <summary>
    /// Static, so the getProfilePicture parameter of the same name shadows it there; code that
    /// needs this field writes AccountManager.userName.
    /// </summary>
    static string userName;
    /// <summary>
    /// Sent in the query on validation, logout and leaderboard posts; the coin requests read the
    /// saved AccountSession setting instead.
    /// </summary>
    static string sessionId;
    /// <summary>
    /// Allows validateSession one automatic retry when the server reports it is busy or gives no
    /// error; reset once validation ends either way.
    /// </summary>
    bool IsReattempt;
    /// <summary>
    /// Same one-retry rule as IsReattempt, but for leaderboard submissions.
    /// </summary>
    bool IsLeaderboardReattempt;
    /// <summary>
    /// Set while a submission request is in flight; submitLeaderboard and the Submit methods return
    /// early while it is set, so a second score is dropped rather than queued.
    /// </summary>
    bool IsSubmittingLeaderboard;

    /// <summary>
    /// The recent profile picture that's successfully called
    /// </summary>
    public static Texture LatestGotProfilePicture { get; private set; }

    /// <summary>
    /// True while a profile request is in progress; deleteSession waits for it to turn false before
    /// logging out.
    /// </summary>
    public static bool RetrievingProfilePicture;

    /// <summary>
    /// Request check.
    /// </summary>
    /// <returns>Returns true if the script AccountManager has an instance.</returns>
    public static bool hasInstance()
    {
        return instance != null;
    }

    /// <summary>
    /// (non-async) Retrieves the current user name
    /// </summary>
    /// <returns>Current user name</returns>
    public static string getUsername()
    {
        // Returns an empty string rather than the field when no instance exists.
        if (!instance) return "";

        return userName;
    }

    /// <summary>
    /// (non-async) Retrieves the current profile picture
    /// </summary>
    /// <returns>Current profile picture texture</returns>
    public static Texture getProfilePicture()
    {
        return userProfile;
    }


    /// <summary>
    /// (non-async) Retrieves the current session ID
    /// </summary>
    /// <returns>Current session ID</returns>
    public static string getSessionId()
    {
        return sessionId;
    }

    public static void GetLatestProfile()
    {
        // Starts the fetch for the current userName and discards the returned Coroutine.
        WaitGetProfile();
    }

    public static Coroutine WaitGetProfile()
    {
        if (!instance) throw new MissingReferenceException("Instance has not been created.");
        // A caller may yield on the returned Coroutine to wait until the picture and tag have been
        // stored.
        return instance.StartCoroutine(instance.getProfilePicture(userName));
    }

    public static void SetData(string username, string sessionId)
    {
        if (!instance) throw new MissingReferenceException("Instance has not been created.");
        AccountManager.userName = username;
        AccountManager.sessionId = sessionId;
        // The values are stored at once, before the server confirms them; validateSession clears
        // them again if validation fails.
        instance.StartCoroutine(instance.validateSession(sessionId));
        Log("Data has been received. Validating session...");
    }

    public static void SetData_LoadingManager(string username, string sessionId)
    {
        Log("Session was validated by the Loading Manager.");
        AccountManager.sessionId = sessionId;
        AccountManager.userName = username;
        // Resets the retry flag because no validation request is started on this path.
        instance.IsReattempt = false;
    }

    public static void ClearData()
    {
        // Error if the loader instance has not been created yet
        if (!instance) throw new MissingReferenceException("Instance has not been created.");

        userName = "";
        sessionId = "";
        UserTag = "";
        userProfile = null;
        coins = -1;
        // AccountSession is the value SyncCoins and getCoins read, so deleting it here also stops
        // them sending the old session.
        Settings.DeleteKey("Account");
        Settings.DeleteKey("AccountSession");

        // Find the GameJolt manager and delete it
        if (FindObjectOfType<GameJoltManager>())
        {
            FindObjectOfType<GameJoltManager>().DestroyManager();
        }
    }

    public static void LogoutSession()
    {
        if (!instance) throw new MissingReferenceException("Instance has not been created.");
        Log("Deleting session...");
        // Passes the current session id; the coroutine first waits for any profile fetch before
        // sending the delete.
        instance.StartCoroutine(instance.deleteSession(sessionId));
    }

    IEnumerator validateSession(string sessionId)
    {
        UnityWebRequest webRequest = UnityWebRequest.Get(InputManager.siteRequestUrl + "validateSession?id=" + sessionId + "&gjinfo=1");
        yield return webRequest.SendWebRequest();

        //If an issue occurred with the webRequest, the method is returned.

        switch (webRequest.result)
        {
            // Only connection and data-processing errors end here; a protocol error such as an
            // HTTP error status falls through to JSON parsing, where the body decides the outcome.
            case UnityWebRequest.Result.ConnectionError:
                LogException(new System.Exception("Unable to connect to " + webRequest.url + " | " + webRequest.error));
                ClearData();
                IsReattempt = false;
                yield break;

            case UnityWebRequest.Result.DataProcessingError:
                LogException(new System.Exception("Receiving data from " + webRequest.url + " encountered an error | " + webRequest.error));
                ClearData();
                IsReattempt = false;
                yield break;
        }


        SessionResponse response = null;
        try
        {
            // JsonUtility builds a new SessionResponse and overwrites only the fields present in
            // the text, so a reply with no error field keeps the default busy message and takes
            // the retry path below.
            response = JsonUtility.FromJson<SessionResponse>(webRequest.downloadHandler.text);
        }
        catch (System.Exception e)
        {
            // A parse failure becomes an invalid response carrying the exception text, which is
            // neither empty nor the busy text, so the data is cleared without a retry.
            response = new SessionResponse() { error = e.Message };
        }
        //By using Session_Response, the data gets held into a variable.

        if (response.valid)
        {
            Log("Session was validated.");
            userName = response.username;
            // The picture is requested only when none is held; later validations keep the existing
            // texture.
            if (userProfile == null)
            {
                Log("Getting profile picture of " + userName + "...");
                StartCoroutine(getProfilePicture(userName));
            }

            if (!string.IsNullOrEmpty(response.gamejolt))
            {
                // A non-empty gamejolt value from the server is passed to GameJoltManager.Create.
                GameJoltManager.Create(response.gamejolt);
            }

            IsReattempt = false;
        }
        else
        {
            // Example: a first busy reply sets IsReattempt and starts a fresh validateSession; if
            // that one also fails, IsReattempt is already true, so it falls through to clearing
            // the data.
            if (response.error == "Servers are too busy!" || string.IsNullOrEmpty(response.error))
            {
                if (!IsReattempt)
                {
                    LogWarn("Uh oh! Looks like servers are too busy right now. Re-trying one more time!");
                    IsReattempt = true;
                    // The new coroutine runs on its own; this one ends so that only the retry
                    // reports the outcome.
                    StartCoroutine(validateSession(sessionId));
                    yield break;
                }
            }

            // Session is not valid or outdated, the current session data is cleared.
            LogException(new System.Exception("Session could not be validated: " + response.error));
            ClearData();
            IsReattempt = false;
        }
    }

    /// <summary>
    /// Builds a flat JSON object from Data by string concatenation, one key per entry, with no
    /// nesting.
    /// </summary>
    string TransformData(Dictionary<string, object> Data)
    {
        string data = "{";

        foreach (var key in Data)
        {
            data += "\"" + key.Key + "\":";

            // Each value must be non-null, since its runtime type is read here.
            System.Type type = key.Value.GetType();
            if (type == typeof(int) || type == typeof(float))
            {
                // Numbers use ToString in the current culture, so a decimal comma is swapped for a
                // point; for example 3.5f written as 3,5 becomes 3.5. An int or float is written
                // without quotes.
                data += key.Value.ToString().Replace(',', '.');
            }
            else if (type == typeof(bool))
            {
                // Bools are written as lowercase JSON literals rather than as bool.ToString's True
                // or False.
                if ((bool)key.Value) data += "true";
                else data += "false";
            }
            else
            {
                // Any other type, such as a string, double or enum, is written as an escaped,
                // quoted string from ToString, because the type checks above match int, float and
                // bool exactly.
                data += "\"" + System.Web.HttpUtility.JavaScriptStringEncode(key.Value.ToString()) + "\"";
            }

            data += ",";
        }

        // Drops the comma after the last entry; for example {"score":12,"time":3.5, becomes
        // {"score":12,"time":3.5}.
        return data.Substring(0, data.Length - 1) + "}";
    }

    /// <summary>
    /// Posts one score record to the given table. msg is the status event to reuse; only the busy
    /// retry passes it, so the same message stays on screen.
    /// </summary>
    IEnumerator submitLeaderboard(string table, Dictionary<string, object> Data, EventMessage msg = null)
    {
        // With the AllowLeaderboardStats setting off (it defaults to on), nothing is sent and the
        // payload is only logged.
        if (!Settings.GetBool("AllowLeaderboardStats", true))
        {
            Debug.LogWarning("Leaderboard stats are ignored. If you are supposed to submit your leaderboard stats, take a screenshot of this:" +
                       "\nUSER=" + userName +
                       "\nTABLE=" + table +
                       "\nDATA=" + TransformData(Data));
            yield break;
        }

        if (IsSubmittingLeaderboard) yield break;
        IsSubmittingLeaderboard = true;

        if (msg == null)
        {
            msg = InputManager.DisplayEvent("Submitting your scores online...", Color.grey, float.PositiveInfinity);
        }

        //When the user loads the game in GameJolt, the user sends the leaderboard in GameJolt.
        if (!Data.ContainsKey("Platform"))
        {
            // Both keys are added only when Platform is absent, because Dictionary.Add throws on a
            // duplicate key and the retry buttons resubmit the same Data instance.
            Data.Add("GameJolt", GameJoltManager.Instance != null);
            Data.Add("Platform", Platforms.CurrentDevice.currentPlatform.ToString());
        }

        string data = TransformData(Data);
        // Session id and table go in the query string; the body is the JSON from TransformData.
        using (UnityWebRequest webRequest = new UnityWebRequest(InputManager.siteRequestUrl + "GameJolt/Scoreboard/Add?sessionId=" + sessionId + "&table=" + table, "POST"))
        {
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(data);

            webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
            webRequest.downloadHandler = new DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Content-Type", "application/json");
            webRequest.SetRequestHeader("Accept", "application/json");

            yield return webRequest.SendWebRequest();

            // Cleared before any branch runs, so a retry started below, which checks this flag
            // first, is not turned away.
            IsSubmittingLeaderboard = false;
            switch (webRequest.result)
            {
                // Connection and data-processing failures hide the status event and show a red
                // event whose button resubmits the same table and Data with a fresh status event.
                case UnityWebRequest.Result.ConnectionError:
                    LogError("Unable to connect to " + webRequest.url + " | " + webRequest.error);
                    IsLeaderboardReattempt = false;
                    msg.Disappear();
                    InputManager.DisplayEvent("We are unable to connect (check your internet connection)", Color.red, 10, (EventMessage msg2) =>
                    {
                        msg2.Disappear();
                        StartCoroutine(submitLeaderboard(table, Data));
                    }, "Submit");
                    yield break;
                case UnityWebRequest.Result.DataProcessingError:
                    LogError("Receiving data from " + webRequest.url + " encountered an error | " + webRequest.error);
                    IsLeaderboardReattempt = false;
                    msg.Disappear();
                    InputManager.DisplayEvent(webRequest.error, Color.red, 10, (EventMessage msg2) =>
                    {
                        msg2.Disappear();
                        StartCoroutine(submitLeaderboard(table, Data));
                    }, "Retry");
                    yield break;
            }

            JSONNode json;
            try
            {
                json = JSON.Parse(webRequest.downloadHandler.text);
            }
            catch
            {
                // An unparsable body is replaced by a failure object whose message holds the
                // escaped raw text, so it reaches the error branch with a reason instead of a null
                // node.
                json = JSON.Parse("{\"success\":\"false\",\"message\":\"JSON couldn't be parsed: " + System.Text.RegularExpressions.Regex.Escape(webRequest.downloadHandler.text) + "\"}");
            }

            if (json != null && !json.IsNull)
            {
                // Success requires the success field's value text to equal "true"; anything else,
                // including a missing field, is treated as a failure.
                if (json["success"] != null && !json["success"].IsNull && json["success"].Value == "true")
                {
                    IsLeaderboardReattempt = false;
                    Log("Successfully submitted!");
                    msg.Disappear();
                }
                else
                {
                    // Without a message field the outcome cannot be told apart, so the user gets a
                    // Retry button instead of an automatic retry.
                    if (json["message"] == null)
                    {
                        LogError("Leaderboard couldn't be uploaded: " + webRequest.downloadHandler.text);
                        Debug.LogError("Screenshot this and send to LORMEFEN if you want these scores to appear:" +
                                       "\nUSER=" + userName +
                                       "\nTABLE=" + table +
                                       "\nDATA=" + TransformData(Data));
                        IsLeaderboardReattempt = false;
                        msg.Disappear();
                        InputManager.DisplayEvent("We couldn't get the error message, check your logs and send the screenshot to LORMEFEN", Color.red, 10, (EventMessage msg2) =>
                        {
                            msg2.Disappear();
                            StartCoroutine(submitLeaderboard(table, Data));
                        }, "Retry");
                        yield break;
                    }

                    // A busy or empty message is retried automatically once, keeping msg and only
                    // changing its text; a second such reply skips this block and reports the
                    // error.
                    if (json["message"].Value == "Servers are too busy!" || string.IsNullOrEmpty(json["message"].Value))
                    {
                        if (!IsLeaderboardReattempt)
                        {
                            LogWarn("Uh oh! Looks like servers are too busy right now. Re-trying one more time!");

                            IsLeaderboardReattempt = true;
                            StartCoroutine(submitLeaderboard(table, Data, msg));
                            msg.SetText("This is taking longer than usual, re-attempting to submit");
                            yield break;
                        }
                    }


                    LogError("Leaderboard couldn't be uploaded: " + json["message"].Value);
                    Debug.LogError("Screenshot this and send to LORMEFEN if you want these scores to appear:" +
                                   "\nUSER=" + userName +
                                   "\nTABLE=" + table +
                                   "\nDATA=" + TransformData(Data));
                    IsLeaderboardReattempt = false;
                    msg.Disappear();

                    // After the automatic retry is spent, a busy reply still gets a Retry button,
                    // while any other server message is shown without one.
                    if (json["message"].Value == "Servers are too busy!")
                    {
                        InputManager.DisplayEvent("We're sorry but we couldn't submit your scores", Color.red, 10, (EventMessage msg2) =>
                        {
                            msg2.Disappear();
                            StartCoroutine(submitLeaderboard(table, Data));
                        }, "Retry");
                    }
                    else
                    {
                        InputManager.DisplayEvent("We're sorry but we couldn't submit your scores", Color.red, 10);
                    }
                }
            }
            else
            {
                // Reached when parsing returned null or a null node.
                LogError("Leaderboard couldn't be uploaded: " + webRequest.downloadHandler.text);
                Debug.LogError("Screenshot this and send to LORMEFEN if you want these scores to appear:" +
                               "\nUSER=" + userName +
                               "\nTABLE=" + table +
                               "\nDATA=" + TransformData(Data));
                IsLeaderboardReattempt = false;
                msg.Disappear();
                InputManager.DisplayEvent("An error has occurred so we couldn't submit your scores", Color.red, 10, (EventMessage msg2) =>
                {
                    msg2.Disappear();
                    StartCoroutine(submitLeaderboard(table, Data));
                }, "Retry");
            }
        }
    }

    /// <summary>
    /// Fetches the profile for any name; results for other users land in LatestGotProfilePicture
    /// and LatestUserTag.
    /// </summary>
    public static void GetProfilePicture(string name)
    {
        instance.StartCoroutine(instance.getProfilePicture(name));
    }

    IEnumerator getProfilePicture(string userName)
    {
        // Remembers the empty-name case so the result is still stored as the signed-in user's
        // picture after the name is replaced.
        bool IsUserNull = string.IsNullOrEmpty(userName);
        if (IsUserNull)
        {
            userName = "DefaultMP";
        }

        // In offline mode the flag is cleared and nothing is requested.
        if (ApplicationConfigure.IsOffline)
        {
            RetrievingProfilePicture = false;
            yield break;
        }

        // This request returns JSON with the picture URL and the tag; the picture itself comes
        // from a second request below.
        UnityWebRequest webRequest = UnityWebRequest.Get(InputManager.siteRequestUrl + $"profilePicture?username={userName}&tag=1");

        RetrievingProfilePicture = true;
        yield return webRequest.SendWebRequest();

        switch (webRequest.result)
        {
            // These cases only log and leave the switch; the body is still parsed below.
            case UnityWebRequest.Result.ConnectionError:
                LogException(new System.Exception("Unable to connect to " + webRequest.url + " | " + webRequest.error));
                RetrievingProfilePicture = false;
                break;

            case UnityWebRequest.Result.DataProcessingError:
                LogException(new System.Exception("Receiving data from " + webRequest.url + " encountered an error | " + webRequest.error));
                RetrievingProfilePicture = false;
                break;
        }

        ProfileResponse data = null;
        try
        {
            data = JsonUtility.FromJson<ProfileResponse>(webRequest.downloadHandler.text);
        }
        catch (System.Exception e)
        {
            data = new ProfileResponse() { error = e.Message };
        }
        //By using Data, the data gets held into a variable.

        if (data.success)
        {
            // Coins are fetched alongside the picture only while a session id is held and the name
            // matches getUsername.
            if (!string.IsNullOrEmpty(sessionId) && userName == getUsername())
            {
                //Holds all coins
                StartCoroutine(getCoins());
            }

            UnityWebRequest request = UnityWebRequestTexture.GetTexture(data.profileUrl);
            yield return request.SendWebRequest();
            switch (request.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                    LogException(new System.Exception("Unable to connect to " + request.url + " | " + request.error));
                    RetrievingProfilePicture = false;
                    yield break;

                case UnityWebRequest.Result.DataProcessingError:
                    LogException(new System.Exception("The recipient's profile picture is .webp, or a file that's not supported!"));
                    RetrievingProfilePicture = false;
                    yield break;

                case UnityWebRequest.Result.ProtocolError:
                    LogException(new System.Exception("Error while sending request to " + request.url + " | " + request.error));
                    RetrievingProfilePicture = false;
                    yield break;

                default:
                    if (request.responseCode != 200)
                    {
                        LogException(new System.Exception("Unable to receive profile picture of " + userName + " (Error Code " + webRequest.responseCode + "): " + data.error));
                        RetrievingProfilePicture = false;
                        yield break;
                    }

                    //Holds user profile picture
                    if (IsUserNull || (!string.IsNullOrEmpty(AccountManager.userName) && AccountManager.userName.ToLower() == userName.ToLower()))
                    {
                        userProfile = ((DownloadHandlerTexture)request.downloadHandler).texture;
                        UserTag = data.tag;
                        RetrievingProfilePicture = false;
                    }
                    else
                    {
                        LatestGotProfilePicture = ((DownloadHandlerTexture)request.downloadHandler).texture;
                        LatestUserTag = data.tag;
                        RetrievingProfilePicture = false;
                    }
                    Log("Profile texture was received.");
                    yield break;
            }
        }
        else
        {
            RetrievingProfilePicture = false;
            // An empty error means the server gave no reason; the message then depends on whether
            // this was the user's own picture and whether one is already held.
            if (string.IsNullOrEmpty(data.error))
            {
                if (IsUserNull || (!string.IsNullOrEmpty(AccountManager.userName) && AccountManager.userName.ToLower() == userName.ToLower()))
                {
                    if (userProfile == null)
                    {
                        LogException(new System.Exception("We can't receive your profile picture right now. We'll try again when you come to this screen again."));
                    }
                    else
                    {
                        LogError("Unable to update the user's profile picture at this time.");
                    }
                }
                else
                {
                    LogException(new System.Exception(userName + "'s profile picture will remain blank at this time."));
                }
            }
            else
            {
                LogException(new System.Exception("Unable to receive profile picture of " + userName + " (Error Code " + webRequest.responseCode + "): " + data.error));
            }
        }
    }

    /// <summary>
    /// Does nothing while another submission is in flight; o and d are sent as the math and ci
    /// fields.
    /// </summary>
    public static void SubmitEndless(string level, int Notebooks, float time, bool o, bool d)
    {
        if (instance.IsSubmittingLeaderboard) return;
        instance.StartCoroutine(instance.submitLeaderboard("endless", new Dictionary<string, object>()
        {
            { "scene", level },
            { "notebooks", Notebooks },
            { "time", time },
            { "math", o },
            { "ci", d }
        }));
    }

    public static void SubmitCampingScore(int Score, float time)
    {
        if (instance.IsSubmittingLeaderboard) return;
        instance.StartCoroutine(instance.submitLeaderboard("camping", new Dictionary<string, object>()
        {
            { "score", Score },
            { "time_remaining", time }
        }));
    }
    /// <summary>
    /// The two SubmitFarmScore overloads differ by parameter types: (float, int) posts to the maze
    /// table and (int, float) to the barn table.
    /// </summary>
    public static void SubmitFarmScore(float time, int MazeID)
    {
        if (instance.IsSubmittingLeaderboard) return;
        instance.StartCoroutine(instance.submitLeaderboard("maze", new Dictionary<string, object>()
        {
            { "time", time },
            { "maze", MazeID }
        }));
    }

    public static void SubmitFarmScore(int Score, float time)
    {
        if (instance.IsSubmittingLeaderboard) return;
        instance.StartCoroutine(instance.submitLeaderboard("barn", new Dictionary<string, object>()
        {
            { "score", Score },
            { "time", time }
        }));
    }

    /// <summary>
    /// Pushes a coin total to the server; OnCompleted runs once the request has finished.
    /// </summary>
    public static void SetCoins(int coins, System.Action OnCompleted = null)
    {
        if (!instance)
        {
            Debug.LogError("Restart the game to sync coins.");
            return;
        }

        instance.StartCoroutine(instance.SyncCoins(coins, OnCompleted));
    }

    IEnumerator SyncCoins(int coins, System.Action OnCompleted)
    {
        SyncCoin coin = new SyncCoin()
        {
            coins = coins,
            sessionId = Settings.GetString("AccountSession", "")
        };

        string data = JsonUtility.ToJson(coin);
        using (UnityWebRequest webRequest = UnityWebRequest.Put(InputManager.siteRequestUrl + "coins/set", data))
        {
            // Gives up after 15 seconds; OnCompleted below is invoked whatever the result, since
            // the outcome is not checked.
            webRequest.timeout = 15;
            webRequest.SetRequestHeader("Content-Type", "text/plain");
            //Holds the webRequest
            yield return webRequest.SendWebRequest();

            if (OnCompleted != null)
            {
                OnCompleted();
            }
        }
    }

    IEnumerator getCoins()
    {
        Log("Getting online coins...");
        string session = Settings.GetString("AccountSession", "");

        UnityWebRequest webRequest = UnityWebRequest.Get(InputManager.siteRequestUrl + "coins/get?id=" + session);

        //Holds the webRequest
        yield return webRequest.SendWebRequest();

        switch (webRequest.result)
        {
            case UnityWebRequest.Result.ConnectionError:
                LogException(new System.Exception("Unable to connect to " + webRequest.url + " | " + webRequest.error));
                yield break;

            case UnityWebRequest.Result.DataProcessingError:
                LogException(new System.Exception("Receiving data from " + webRequest.url + " encountered an error | " + webRequest.error));
                yield break;

            default:
                // Protocol errors such as an HTTP error status are handled here, with the body
                // text added to the message.
                if (webRequest.result == UnityWebRequest.Result.ProtocolError)
                {
                    LogException(new System.Exception(webRequest.error + ": " + webRequest.downloadHandler.text));
                    yield break;
                }
                break;
        }

        //The data gets into coins
        if (!int.TryParse(webRequest.downloadHandler.text, out int newCoins))
        {
            LogException(new System.Exception(webRequest.downloadHandler.text));
            yield break;
        }

        // The static coins field is updated even in the 500 case; only the local save is skipped.
        coins = newCoins;
        if (coins == 500)
        {
            Log($"The coin is set to 500, which usually no coins have been set. It will not set the coins on the device.");
            yield break;
        }
        Log($"Setting local device coins to " + coins);
        CoinSaveSystem.Save(coins, false);

    }

    IEnumerator deleteSession(string sessionId)
    {
        // Waits until no profile fetch is marked in progress, so a running fetch finishes before
        // the data it writes is cleared.
        yield return new WaitWhile(() => RetrievingProfilePicture);
        EventMessage evnet = InputManager.DisplayEvent("Logging out from " + userName + "...", float.PositiveInfinity);
        UnityWebRequest webRequest = UnityWebRequest.Delete(InputManager.siteRequestUrl + "deleteSession/" + sessionId);
        webRequest.downloadHandler = new DownloadHandlerBuffer();
        yield return webRequest.SendWebRequest();

        // Local data is cleared as soon as the request returns, whether or not the server deleted
        // the session.
        ClearData();

        switch (webRequest.result)
        {
            case UnityWebRequest.Result.ConnectionError:
                evnet.Disappear();
                LogException(new System.Exception("Unable to connect to " + webRequest.url + " | " + webRequest.error));
                yield break;

            case UnityWebRequest.Result.DataProcessingError:
                evnet.Disappear();
                LogException(new System.Exception("Receiving data from " + webRequest.url + " encountered an error | " + webRequest.error));
                yield break;
        }
        evnet.Disappear();
        // The response is parsed only after the failure cases above have returned.
        DeleteResponse data = JsonUtility.FromJson<DeleteResponse>(webRequest.downloadHandler.text);

        if (data.success)
        {
            Log("Session has been deleted. User " + data.username + " has logged out.");
        }
        else
        {
            LogException(new System.Exception("Session could not be deleted: " + data.error));
        }
    }

    /// <summary>
    /// HideInCallstack keeps these helpers out of the call stack shown in the Unity console, and
    /// each helper adds the same prefix.
    /// </summary>
    [HideInCallstack]
    public static void Log(string str)
    {
        console.log("[Account Manager] " + str);
    }

    [HideInCallstack]
    public static void LogWarn(string str)
    {
        console.warn("[Account Manager] " + str);
    }

    [HideInCallstack]
    public static void LogError(string str)
    {
        console.error("[Account Manager] " + str);
    }

    [HideInCallstack]
    public static void LogException(System.Exception exception)
    {
        // Shows the exception through InputManager with a value of 5 and also logs it to the Unity
        // console.
        InputManager.DisplayException(exception, 5);
        Debug.LogException(exception);
    }

    /// <summary>
    /// Sets the singleton; static members that rely on instance throw or return empty before this
    /// has run.
    /// </summary>
    void Start()
    {
        //Allows only one instance to exist to be able to run async coroutines.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A duplicate, such as one created again on a later scene load, destroys itself,
            // leaving the first instance and its coroutines in place.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject); //Prevents anything from happening when entering a new scene.

        Log("Initialized.");
    }

    class SessionResponse
    {
        public bool valid;
        public string username;
        public string gamejolt;
        /// <summary>
        /// This default makes a reply without an error field count as a busy server in
        /// validateSession.
        /// </summary>
        public string error = "Servers are too busy!";
    }

    class ProfileResponse
    {
        public bool success;
        public string error;
        public string profileUrl;
        public string tag;
    }

    class DeleteResponse
    {
        public bool success;
        public string error;
        public string message;
        public string username;
    }

    /// <summary>
    /// Serialized with JsonUtility.ToJson as the body of the coins/set request.
    /// </summary>
    [System.Serializable]
    class SyncCoin
    {
        public int coins;
        public string sessionId;
    }
}
