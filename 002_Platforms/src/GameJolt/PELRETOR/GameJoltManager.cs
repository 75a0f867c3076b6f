/*
 * Keeps one persistent manager that links a logged-in player to an online gaming platform through
 * the game's web backend. Create splits the credentials and opens a session. Update then counts
 * down unscaled time and sends pings, and the Session and FetchingSessions flags keep only one
 * open or ping request pending at a time. A failed ping reopens the session, and regaining focus
 * after an idle ping forces an immediate ping. Achieve posts trophies with retries on server
 * errors, and Achievements fetches the earned list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Text;

using UnityEngine;
using UnityEngine.Networking;

using SimpleJSON;

namespace GameJolt.PELRETOR
{
    public class GameJoltManager : MonoBehaviour
    {
        /// <summary>
        /// Fixed switch that decides whether Create opens a session at all.
        /// </summary>
        private static readonly bool AllowSessions = true;

        /// <summary>
        /// Seconds of unscaled time left before the next ping; it is set to 1 after an open and to
        /// 30 after each successful ping.
        /// </summary>
        private float NextSessionPing = 30.0f;
        /// <summary>
        /// Last status sent with a ping, either active or idle; OnApplicationFocus reads it.
        /// </summary>
        private string CurrentGameJoltStatus = "active";

        public string Username;
        public string GameToken;
        /// <summary>
        /// True only while an open session has been confirmed by the backend; Update pings only
        /// while it is set.
        /// </summary>
        private bool Session = false;
        /// <summary>
        /// True while an open or ping request is pending, which stops Update from starting another
        /// one.
        /// </summary>
        private bool FetchingSessions = false;

        /// <summary>
        /// Retry count shared by every trophy post; it returns to 0 whenever a post ends without
        /// retrying.
        /// </summary>
        private int Attempts = 0;

        public static GameJoltManager Instance { get; private set; }

        /// <summary>
        /// Create an instance of the GameJolt manager class with the non-bad information.<br />
        /// This will make this script independent from any "writable" script or object.<br /><br />
        /// The information passed into this method will be split by a specific separator.<br />
        /// Therefore, the information string <i>must</i> have the following string: [username]*:*[token]
        /// </summary>
        public static void Create(string info)
        {
            // Only the first call builds a manager; later calls return without touching the
            // credentials.
            if (Instance != null) return;

            // AddComponent runs Awake at once, which sets Instance, so Instance.StartSession below
            // reaches this new manager.
            GameJoltManager manager = new GameObject("GameJolt Manager").AddComponent<GameJoltManager>();
            // Splits on the separator, so "name*:*abc" gives Username "name" and GameToken "abc".
            string[] datas = info.Split("*:*");

            manager.Username = datas[0];
            manager.GameToken = datas[1];

            Debug.Log("[GameJolt Manager] User was logged in with GameJolt linked. Manager is now active.");

            if (AllowSessions) Instance.StartSession();
        }

        private void Awake()
        {
            // A second manager destroys its own object, and the kept one survives scene loads.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject, 0.0f);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        private void Update()
        {
            if (Session && !FetchingSessions)
            {
                // Unscaled time keeps the countdown running when the time scale is zero.
                if (NextSessionPing > 0.0f)
                    NextSessionPing -= Time.unscaledDeltaTime;
                else
                    Ping();
            }
        }

        private void StartSession()
        {
            // Set before the request starts so Update cannot ping while the open is pending.
            FetchingSessions = true;

            var json = new Dictionary<string, object>
            {
                {"username", Username}, {"token", GameToken},
            };
            StartCoroutine(SendRequest("GameJolt/FreeSessionAPI/Open", json, (json) =>
            {
                FetchingSessions = false;
                // Cleared first, so any reply other than success leaves no session and pinging
                // stops.
                Session = false;

                if (json != null && json["success"].Value == "true")
                {
                    // The first ping follows one second after a successful open.
                    NextSessionPing = 1.0f;
                    Session = true;
                }
            }));
        }
        private void Ping()
        {
            FetchingSessions = true;
            // The status reflects whether the application has focus at the moment of the ping.
            CurrentGameJoltStatus = Application.isFocused ? "active" : "idle";

            var json = new Dictionary<string, object>
            {
                {"username", Username}, {"token", GameToken},
                {"status", CurrentGameJoltStatus},
            };

            StartCoroutine(SendRequest("GameJolt/FreeSessionAPI/Ping", json, (json) =>
            {
                FetchingSessions = false;
                Session = false;

                // A null reply, from an empty or non-JSON response, ends the session, while an
                // explicit failure reopens it.
                if (json != null)
                {
                    if (json["success"].Value == "true")
                    {
                        NextSessionPing = 30.0f;
                        Session = true;
                    }
                    else StartSession();
                }
            }));
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            // Zeroes the countdown so the next Update sends a ping with the current focus status
            // at once.
            if (Session && CurrentGameJoltStatus == "idle")
                NextSessionPing = 0.0f;
        }

        /// <summary>
        /// Use the achieve method to post a new trophy for whenever a user has unlocked.<br />
        /// I create this method so the GameJolt manager will handle all of the sendings.
        /// </summary>
        public static void Achieve(string trophy_id)
        {
            if (!Instance)
            {
                Debug.LogError("[GameJolt Manager] Can't Achieve(achievementId) because instance hasn't been created.");
                return;
            }

            // Identifies the player by AccountManager's session id rather than the platform
            // credentials.
            var json = new Dictionary<string, object>
            {
                {"achievementId", trophy_id},
                {"sessionId", AccountManager.getSessionId()},
            };
            // Uses the retrying overload, which reports nothing back to the caller.
            Instance.StartCoroutine(Instance.SendRequest("GameJolt/Achievement", json));
        }

        public static void Achievements(System.Action<JSONNode> callback)
        {
            if (!Instance)
            {
                Debug.LogError("[GameJolt Manager] Can't Achievements(callback) because instance hasn't been created.");
                return;
            }

            // Passes the session id in the query string and hands callback the parsed reply, or
            // null.
            Instance.StartCoroutine(
                Instance.SendRequest("GameJolt/Achievements?sessionId=" + AccountManager.getSessionId(), callback));
        }

        private IEnumerator SendRequest(string url, System.Action<JSONNode> json)
        {
            using var req = UnityWebRequest.Get(InputManager.siteRequestUrl + url);
            yield return req.SendWebRequest();

            // An empty body or a non-JSON content type counts as no answer and yields null.
            if (string.IsNullOrEmpty(req.downloadHandler.text) ||
                !req.GetResponseHeader("Content-Type").Contains("application/json"))
            {
                json(null);
                yield break;
            }

            json(JSON.Parse(req.downloadHandler.text));
        }

        private IEnumerator SendRequest(string url, Dictionary<string, object> json)
        {
            // Builds a flat JSON object by hand with every value quoted as text, for example
            // {"achievementId": "7","sessionId": "s"}.
            var param = json.Select(d => string.Format("\"{0}\": \"{1}\"", d.Key, string.Join(",", d.Value)));
            string data = "{" + string.Join(",", param) + "}";

            using (var req = new UnityWebRequest(InputManager.siteRequestUrl + url, "POST"))
            {
                req.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data));
                req.downloadHandler = new DownloadHandlerBuffer();
                req.SetRequestHeader("Content-Type", "application/json");
                req.SetRequestHeader("Accept", "application/json");
                yield return req.SendWebRequest();

                // Retries only on HTTP 500. Because Attempts starts at 0 and the check passes for
                // 0 through 4, up to five retries follow the first try.
                if (req.result == UnityWebRequest.Result.ProtocolError && req.responseCode == 500 && Attempts <= 4)
                {
                    Attempts++;
                    Debug.LogWarning("Unable to achieve trophy due to server being busy - Retrying (" + Attempts + " out of 5)");
                    StartCoroutine(SendRequest(url, json));
                    yield break;
                }
            }

            // Reached on success, on any other error, or after the last retry.
            Attempts = 0;
        }
        /// <summary>
        /// Builds the same hand-made JSON body, but never retries; response receives the parsed
        /// reply, or null when the body is empty or not JSON.
        /// </summary>
        private IEnumerator SendRequest(string url, Dictionary<string, object> json, System.Action<JSONNode> response)
        {
            var param = json.Select(d => string.Format("\"{0}\": \"{1}\"", d.Key, string.Join(",", d.Value)));
            string data = "{" + string.Join(",", param) + "}";

            using (var req = new UnityWebRequest(InputManager.siteRequestUrl + url, "POST"))
            {
                req.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data));
                req.downloadHandler = new DownloadHandlerBuffer();
                req.SetRequestHeader("Content-Type", "application/json");
                req.SetRequestHeader("Accept", "application/json");
                yield return req.SendWebRequest();

                if (string.IsNullOrEmpty(req.downloadHandler.text) ||
                    !req.GetResponseHeader("Content-Type").Contains("application/json"))
                {
                    response(null);
                    yield break;
                }

                response(JSON.Parse(req.downloadHandler.text));
            }
        }

        /// <summary>
        /// After destruction, Unity's overloaded null checks treat Instance as missing, so Achieve
        /// and Achievements refuse to run and Create can build a new manager.
        /// </summary>
        public void DestroyManager() => Destroy(gameObject, 0.0f);
    }
}
