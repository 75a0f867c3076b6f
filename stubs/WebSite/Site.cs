// Stand-in for the game's web site (studio-site.example, its functions under /site/_functions/): a small HTTP server on
// 127.0.0.1, kept in memory, answering what the game asks in the shapes its callers read: status and latest version,
// accounts (sign-up on the site, GameJolt register and login), sessions, coins, the shop's offers, GameJolt sessions and
// trophies, scoreboards, the alert, the elevator art, the schoolhouse content and the multiplayer checks.
// The Host starts it and points GAME_SITE_URL at it; the public fields are what the site's staff set (`set Site.Alert Hi`).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace WebSite
{
    public static class Site
    {
        public static bool Available = true, Multiplayer = true, Cooperative = true, MultiplayerDelay, Art = true, ContentServed = true, SessionsBusy;
        public static string StatusMessage = "All services are online.", LatestVersion = Application.version, Alert = "", EventRoom = "EVENT";
        public static int MultiplayerAvailability, ContentVersion = 1;
        public static float DelaySeconds = 10f;
        public static string MultiplayerOverride = "";
        public static List<Offer> Offers = new List<Offer> { new Offer { itemId = 4, coins = 400 }, new Offer { itemId = 11, coins = 1000, sale = 25 } };

        public class Offer { public int itemId, type, coins, sale; public string title, description; }
        class Account { public string Name, Hash, GameJolt, Tag = ""; public int Coins = 500; public List<string> Trophies = new List<string>(); }
        class Score { public string User, Text, Details; public long Sort, Stored; }

        const string Url = "https://studio-site.example/site/_functions/";
        static readonly string[] Tables = { "endless", "endless_classic", "camping", "maze", "barn" };
        static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>(), credentials = new Dictionary<string, Account>();
        static readonly Dictionary<string, string> gameJoltSessions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, List<Score>> scores = Tables.ToDictionary(t => t, t => new List<Score>());
        static readonly object sync = new object();
        static readonly byte[] picture = new Texture2D(64, 64, TextureFormat.RGBA32, false).EncodeToPNG(), artImage = new Texture2D(256, 128, TextureFormat.RGBA32, false).EncodeToPNG();
        static HttpListener listener;

        /// <summary>Starts the site on a free port of this machine and gives its address.</summary>
        public static string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(async () => { while (true) { HttpListenerContext c; try { c = await listener.GetContextAsync(); } catch { return; } _ = Task.Run(() => Answer(c)); } });
            return "http://127.0.0.1:" + port;
        }

        /// <summary>Takes the site off the network: requests fail as they do without a connection.</summary>
        public static void Stop() => listener?.Close();

        /// <summary>A sign-up on the site's own pages (not in the game): the name and password of a new account.</summary>
        public static void AddAccount(string name, string password)
        {
            lock (sync) accounts[name] = new Account { Name = name, Hash = Md5(password) };
        }

        /// <summary>The site's staff give an account a tag (shown with its name in the game); an account has none until then.</summary>
        public static void SetTag(string name, string tag)
        {
            lock (sync) accounts[name].Tag = tag;
        }

        static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

        static void Answer(HttpListenerContext c)
        {
            (int code, string type, byte[] data) reply;
            try
            {
                string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                string path = c.Request.Url.AbsolutePath;
                path = path.StartsWith("/site/_functions/") ? path.Substring("/site/_functions/".Length) : "";
                lock (sync) reply = Route(c.Request, path, c.Request.QueryString, body);
            }
            catch (Exception e) { reply = Text(e.Message, 500); }
            c.Response.StatusCode = reply.code;
            c.Response.ContentType = reply.type;
            c.Response.ContentLength64 = reply.data.Length;
            if (c.Request.HttpMethod != "HEAD") c.Response.OutputStream.Write(reply.data);
            c.Response.Close();
        }

        static (int, string, byte[]) Text(object text, int code = 200) => (code, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text.ToString()));
        static (int, string, byte[]) Json(object value, int code = 200) => (code, "application/json; charset=utf-8",
            Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore })));
        // GameJolt's own answers carry "true"/"false" as text.
        static (int, string, byte[]) GameJolt(bool success, string message = null, int code = 200, object more = null)
        {
            var o = JObject.FromObject(more ?? new object());
            o["success"] = success ? "true" : "false";
            if (message != null) o["message"] = message;
            return Json(o, success ? 200 : code);
        }

        static Account Session(string id) => id != null && sessions.TryGetValue(id, out Account a) ? a : null;
        static Account GameJoltUser(string name, string token) =>
            name != null && accounts.TryGetValue(name, out Account a) && a.GameJolt != null && a.GameJolt == token ? a : null;
        static string Credential(Account a) { string id = Guid.NewGuid().ToString("N"); credentials[id] = a; return id; }

        static (int, string, byte[]) Route(HttpListenerRequest request, string path, System.Collections.Specialized.NameValueCollection q, string body)
        {
            JObject data;
            try { data = body.TrimStart().StartsWith("{") ? JObject.Parse(body) : new JObject(); }
            catch (JsonException) { return GameJolt(false, "The request body is not valid JSON.", 400); }
            Account a;
            if (path.StartsWith("deleteSession/") && request.HttpMethod == "DELETE")
            {
                string id = path.Substring("deleteSession/".Length);
                if (!sessions.Remove(id, out a)) return Json(new { success = false, error = "Session not found." }, 404);
                return Json(new { success = true, username = a.Name, message = "Session deleted." });
            }
            switch (path)
            {
                case "latestVersion": return Text(LatestVersion);
                case "pelretorCommunityStatus": return Json(new { message = StatusMessage, available = Available }, Available ? 200 : 503);
                case "loginAccount":
                    if (q["username"] == null || !accounts.TryGetValue(q["username"], out a) || a.Hash == null || !string.Equals(a.Hash, q["hash"], StringComparison.OrdinalIgnoreCase))
                        return Json(new { success = false, errorCode = 1, error = "Incorrect username or password." }, 401);
                    return Json(new { success = true, toSessionCreate = Credential(a) });
                case "GameJolt/Authentication/Login":
                    a = GameJoltUser(q["username"], q["token"]);
                    return a == null ? Json(new { success = false, message = "Incorrect GameJolt username or game token." }, 401) : Json(new { success = true, toSessionCreate = Credential(a) });
                case "GameJolt/Authentication/Register":
                    string name = (string)data["username"], token = (string)data["token"];
                    if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(token)) return Json(new { success = false, message = "A GameJolt username and game token are needed." }, 400);
                    if (accounts.ContainsKey(name)) return Json(new { success = false, message = "That username is taken." }, 409);
                    accounts[name] = new Account { Name = name, GameJolt = token };
                    return Json(new { success = true, message = "Account created." });
                case "createSession":
                    string cred = (string)data["credentials"];
                    if (cred == null || !credentials.Remove(cred, out a)) return Json(new { success = false, error = "These credentials are not valid." }, 401);
                    string session = Guid.NewGuid().ToString("N");
                    sessions[session] = a;
                    return Json(new { success = true, username = a.Name, sessionId = session });
                case "validateSession":
                    if (SessionsBusy) return Json(new { valid = false, error = "Servers are too busy!" }, 503);
                    a = Session(q["id"]);
                    if (a == null) return Json(new { valid = false, error = "This session is not valid or has expired." }, 401);
                    return Json(new { valid = true, username = a.Name, gamejolt = q["gjinfo"] == "1" && a.GameJolt != null ? a.Name + "*:*" + a.GameJolt : null });
                case "profilePicture":
                    name = q["username"];
                    if (name != "DefaultMP" && (name == null || !accounts.TryGetValue(name, out a))) return Json(new { success = false, error = "No such user." }, 404);
                    string tag = name == "DefaultMP" ? "" : accounts[name].Tag;
                    return Json(new { success = true, profileUrl = Url + "profileImage?username=" + Uri.EscapeDataString(name), tag = q["tag"] == "1" ? tag : null });
                case "profileImage": return (200, "image/png", picture);
                case "coins/get":
                    a = Session(q["id"]);
                    return a == null ? Text("This session is not valid.", 401) : Text(a.Coins);
                case "coins/set":
                    a = Session((string)data["sessionId"]);
                    if (a == null) return Text("This session is not valid.", 401);
                    a.Coins = Math.Max(0, (int)data["coins"]);
                    return Text(a.Coins);
                case "JohnnyStoreItems": return Json(new { items = Offers });
                case "GameJolt/FreeSessionAPI/Open":
                case "GameJolt/FreeSessionAPI/Ping":
                    a = GameJoltUser((string)data["username"], (string)data["token"]);
                    if (a == null) return GameJolt(false, "Incorrect GameJolt username or game token.", 401);
                    if (path.EndsWith("Ping") && !gameJoltSessions.ContainsKey(a.Name)) return GameJolt(false, "No open session.", 400);
                    gameJoltSessions[a.Name] = (string)data["status"] ?? "active";
                    return GameJolt(true);
                case "GameJolt/Achievement":
                case "GameJolt/Achievements":
                    a = Session(q["sessionId"] ?? (string)data["sessionId"]);
                    if (a?.GameJolt == null) return GameJolt(false, "No GameJolt account is linked to this session.", 401);
                    if (path == "GameJolt/Achievements") return GameJolt(true, more: new { trophies = a.Trophies.Select(t => new { id = t }) });
                    if (!a.Trophies.Contains((string)data["achievementId"])) a.Trophies.Add((string)data["achievementId"]);
                    return GameJolt(true);
                case "GameJolt/Scoreboard/Add":
                case "GameJolt/Scoreboard/View":
                case "GameJolt/Scoreboard/ViewMyScore":
                    string table = q["table"] ?? "";
                    if (!scores.TryGetValue(table, out List<Score> list)) return GameJolt(false, "No such scoreboard.", 404);
                    bool lowWins = table == "maze";
                    var ranked = lowWins ? list.OrderBy(s => s.Sort).ToList() : list.OrderByDescending(s => s.Sort).ToList();
                    if (path.EndsWith("View"))
                        return ranked.Count == 0 ? GameJolt(true, "No scores yet.") : GameJolt(true, more: new { scores = ranked.Select(Row) });
                    if (path.EndsWith("Add"))
                    {
                        a = Session(q["sessionId"]);
                        if (a == null) return GameJolt(false, "This session is not valid.", 401);
                        Score s = Entry(table, data);
                        if (s == null) return GameJolt(false, "These scores are missing values.", 400);
                        s.User = a.Name;
                        s.Stored = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                        Score old = list.Find(x => x.User == a.Name);
                        if (old == null || (lowWins ? s.Sort < old.Sort : s.Sort > old.Sort)) { list.Remove(old); list.Add(s); }
                        return GameJolt(true);
                    }
                    a = q["type"] == "gamejolt" ? GameJoltUser(q["username"], q["token"]) : q["username"] != null && accounts.TryGetValue(q["username"], out a) ? a : null;
                    int rank = ranked.FindIndex(x => a != null && x.User == a.Name) + 1;
                    if (rank == 0) return GameJolt(false, "User is not in the leaderboard.", 404);
                    return GameJolt(true, more: new { rank, scores = new[] { Row(ranked[rank - 1]) } });
                case "alertMessage": return Text(Alert ?? "");
                case "elevatorArtImage":
                    return Art ? Json(new { success = true, imageurl = Url + "artImage" }) : Json(new { success = false, errorCode = 404, error = "No art is on show." }, 404);
                case "artImage": return (200, "image/png", artImage);
                case "RetrieveTemporaryContent":
                    return Json(new { success = true, url = Url + "content/schoolhouse", assets = Url + "content/textures", crc = System.IO.Hashing.Crc32.HashToUInt32(Content("schoolhouse")).ToString() });
                case "content/schoolhouse":
                case "content/textures": return ContentServed ? (200, "application/octet-stream", Content(path.Substring(8))) : Text("Service unavailable.", 503);
                case "multiplayerCompatible":
                    bool open = Multiplayer && Version.TryParse(q["v"], out Version v) && v >= new Version(LatestVersion);
                    string message = !Multiplayer ? "Multiplayer is closed for now." : open ? "Multiplayer is open on " + q["d"] + "." : "Update to V" + LatestVersion + " to play multiplayer.";
                    if ((request.Headers["Accept"] ?? "").Contains("text/plain")) return Text(message, open ? 200 : 403);
                    return Json(new { available = open, message, Delay = MultiplayerDelay, CooperativeAvailable = Cooperative, MultiplayerAvailability, Override = MultiplayerOverride }, open ? 200 : 403);
                case "MPDelayDuration": return Json(new { Duration = DelaySeconds });
                case "Event/RoomId": return Text(EventRoom);
            }
            return Text("Not found.", 404);
        }

        static byte[] Content(string part) => Encoding.UTF8.GetBytes(part + " bundle, version " + ContentVersion);

        // A score as the scoreboard keeps it: the text shown, the number it is ranked by, the details.
        static Score Entry(string table, JObject d)
        {
            float time = (float?)d["time"] ?? (float?)d["time_remaining"] ?? -1f;
            if (table.StartsWith("endless") && d["notebooks"] != null)
                return new Score { Sort = (int)d["notebooks"], Text = d["notebooks"] + " notebooks", Details = d["scene"] + ", " + time.ToString("0.0") + " s" };
            if (table == "maze" && time >= 0 && d["maze"] != null)
                return new Score { Sort = (long)Math.Round(time * 100), Text = time.ToString("0.00") + " s", Details = "maze " + d["maze"] };
            if (d["score"] == null || time < 0) return null;
            return new Score { Sort = (int)d["score"], Text = d["score"] + " points", Details = time.ToString("0.0") + " s" };
        }

        static object Row(Score s)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ago = now - s.Stored;
            return new { score = s.Text, sort = s.Sort.ToString(), user = s.User, guest = "", extra_data = s.Details, stored_timestamp = s.Stored,
                stored = ago < 60 ? "just now" : ago < 3600 ? ago / 60 + " minutes ago" : ago < 86400 ? ago / 3600 + " hours ago" : ago / 86400 + " days ago" };
        }
    }
}
