/*
 * Integration tests for the multiplayer layer, run on a whole engine started per test. Each test
 * builds the scene objects it needs by hand: Part fills a component's empty arrays, Manager and
 * Lobby raise the lobby, and School builds the school when that scene loads. The game's web site
 * is faked with a local HttpListener found through GAME_SITE_URL. Other players, rooms and
 * incoming events come from PhotonNetwork's Simulate* calls. Time moves only through EngineLoop,
 * and every outgoing event lands in `sent`. Connected must come before HostLobby, while Join calls
 * Connected itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using ExitGames.Client.Photon;
using Multiplayer;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Settings_ = MultiplayerManager.GameSettings;

namespace Tests
{
    // The lobby against a site on this machine, matches whose other players the Photon stand-in plays,
    // Discord presence and invites, deep links and per-platform objects. Each test ends in an empty scene, disconnected.
    public class MultiplayerTests : IDisposable
    {
        /// <summary>
        /// The reply that lets the lobby through the site's gate. Other replies are made from it by
        /// string Replace. Inserting before the closing brace adds Delay and Override. Replacing
        /// ":0" touches only MultiplayerAvailability, its one ":0", and turns it to 1, which the
        /// gate test shows leads to the Logon scene.
        /// </summary>
        const string Open = "{\"available\":true,\"MultiplayerAvailability\":0,\"CooperativeAvailable\":true}";
        /// <summary>
        /// Each test instance starts its own engine; engine.Add creates a scene object by script
        /// name and returns its component, which the tests cast to the script's type.
        /// </summary>
        readonly Host.Engine engine = Game.Start();
        /// <summary>
        /// Each outgoing event with its recipient, appended by the handler added in the
        /// constructor. It is never cleared during a test, so readers take the last match.
        /// </summary>
        readonly List<(Player to, EventData e)> sent = new List<(Player, EventData)>();
        /// <summary>
        /// The current local site. Site stops the previous listener before making a new one, and
        /// Dispose stops the last.
        /// </summary>
        HttpListener site;
        /// <summary>
        /// Set only when Manager had to create the AccountManager, so Dispose destroys only an
        /// object this test made.
        /// </summary>
        Component account;
        MultiplayerManager mm;
        /// <summary>
        /// Filled by School each time the School scene becomes active, so it is null until a match
        /// scene has loaded.
        /// </summary>
        GameControllerScript gc;

        public MultiplayerTests()
        {
            // Reset before subscribing, so rooms, players and handlers left by an earlier test
            // cannot reach this one.
            PhotonNetwork.ResetStandIn();
            PhotonNetwork.SimulatedEventReceived += (p, e) => sent.Add((p, e));
            // activeSceneChanged is a static event. Without the matching unsubscribe in Dispose,
            // handlers of finished tests would keep building school objects in later tests.
            SceneManager.activeSceneChanged += School;
        }

        public void Dispose()
        {
            SceneManager.activeSceneChanged -= School;
            site?.Stop();
            // Cleared so a later test that never calls Site has no site address at all. The gate
            // test's first case relies on this to see the offline path send the player back to
            // Starter.
            Environment.SetEnvironmentVariable("GAME_SITE_URL", null);
            Settings.DeleteKey("MP_DefUser");
            PlayerPrefs.DeleteKey("Region");
            (InputManager.MPID, InputManager.MPJoin, InputManager.MPLobby, AccountScript.LOAD_TO_SCENE) = ("", false, -1, "Warning");
            // Static input state and queued messages outlive the scene, so they are reset here
            // along with the static fields above.
            InputManager.ClearMessages();
            if (account) GameObject.Destroy(account.gameObject);
            // Loading Empty and running a tenth of a second lets the unload and its callbacks
            // finish before the simulation is reset again, so nothing they send or join survives
            // into the next test.
            SceneManager.LoadScene("Empty");
            EngineLoop.Run(0.1f);
            PhotonNetwork.ResetStandIn();
        }

        // The game's site on this machine: each path (with its query) gets the reply given, null is a 404.
        void Site(Func<string, string> reply)
        {
            // Port 0 asks the system for any free port. The listener is started only to read the
            // port number and is stopped at once so HttpListener can take that port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string prefix = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            // Stopping the old listener makes its pending GetContextAsync throw, and the catch
            // below ends that loop, so only one loop answers at a time.
            site?.Stop();
            var listener = site = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // Requests are served one at a time on a pool thread. `reply` is called when each
            // request arrives, so a test can change what a closure returns between calls, as the
            // gate test does with its `reply` variable.
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    try { c = await listener.GetContextAsync(); } catch { return; }
                    // The function prefix is stripped, so "/site/_functions/Event/RoomId" reaches
                    // the reply as "Event/RoomId". A path without that prefix keeps its leading
                    // slash and its query.
                    string body = reply(c.Request.Url.PathAndQuery.Replace("/site/_functions/", ""));
                    // A null reply is sent as a 404 with an empty body; any other string goes out
                    // as a 200 with its UTF-8 bytes.
                    c.Response.StatusCode = body == null ? 404 : 200;
                    c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(body ?? ""));
                    c.Response.Close();
                }
            });
            // The address is published only after the listener is running, so the game can never
            // read a URL that nothing answers yet.
            Environment.SetEnvironmentVariable("GAME_SITE_URL", prefix);
        }

        // Frames until the site has answered and the game has done what the test waits for.
        static void Until(Func<bool> done)
        {
            // done is checked before each frame, so no frame runs when it already holds. After
            // five seconds of wall time the loop simply stops without failing; the assertion that
            // follows reports the problem.
            for (var clock = System.Diagnostics.Stopwatch.StartNew(); !done() && clock.ElapsedMilliseconds < 5000;) EngineLoop.Frame();
        }

        // The MM_Connect scene as it loads: its session manager (and the event room's syncing) wake before the scene change.
        T Manager<T>() where T : Component
        {
            // AccountManager is created once per test even when Manager runs twice, as in the
            // event room test.
            if (!AccountManager.hasInstance()) account = engine.Add("AccountManager");
            var go = new GameObject("MultiplayerManager");
            go.AddComponent<Client>();
            mm = go.AddComponent<MultiplayerManager>();
            // Kept disabled until the MM_Connect scene has loaded, so the manager's per-frame code
            // never runs against the previous scene.
            mm.enabled = false;
            // Five device sprites; the player list test expects entry 0 for a player on windows,
            // which is the device Join gives every player.
            mm.DeviceSprites = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
            mm.sounds = new[] { new AudioClip { name = "BAL_Slap" } };
            // The mini message is built through Part with its arrays emptied, then given a slider,
            // text, rect transforms, animator and an Image child. CreateMiniMessage uses it as a
            // template, and its Message and MessageText are what tests later read.
            MiniEventMessage mini = Part<MiniEventMessage>("Mini Message");
            (mini.slider, mini.MessageText, mini.This, mini.MessageTextRect, mini.Anim) = (mini.gameObject.AddComponent<Slider>(), Label(),
                mini.gameObject.AddComponent<RectTransform>(), new GameObject().AddComponent<RectTransform>(), mini.gameObject.AddComponent<Animator>());
            new GameObject().AddComponent<Image>().transform.SetParent(mini.transform);
            mini.transform.SetParent(go.transform);
            mm.MiniMessage = mini.gameObject;
            // The extra component lets a test hang a scene script on the manager's object, such as
            // CountDownSyncing in the event room test. Lobby asks for Transform when it needs
            // nothing extra.
            T extra = go.AddComponent<T>();
            SceneManager.LoadScene("MM_Connect");
            // One frame lets the scene change happen before the manager is enabled, so it starts
            // already in MM_Connect.
            EngineLoop.Frame();
            mm.enabled = true;
            return extra;
        }

        Connection Lobby()
        {
            Manager<Transform>();
            var c = (Connection)engine.Add("Connection");
            // The nickname dialog gets a CanvasGroup, and each public play button gets a text
            // child, which the first test reads for the room counts.
            c.NicknameDialog.gameObject.AddComponent<CanvasGroup>();
            foreach (GameObject b in new[] { c.PublicPlay1, c.PublicPlay2 }) Label().transform.SetParent(b.transform);
            return c;
        }

        Connection Connected()
        {
            // A stored nickname skips the nickname dialog; the guest test deletes this key and
            // sees the dialog instead.
            Settings.SetString("MP_DefUser", "Tester");
            // Every path gets Open, so all site checks pass and no delay is asked for.
            Site(p => Open);
            Connection c = Lobby();
            Until(() => PhotonNetwork.IsConnectedAndReady);
            // One frame after the connection is ready gives the lobby time to show its connected
            // state before the test continues.
            EngineLoop.Frame();
            return c;
        }

        // The lobby panel of a private room this client made, shown once the room is joined.
        LobbyPlayerListing HostLobby()
        {
            // The room is made through the client directly, not through the lobby buttons; the
            // private room test covers the button path.
            mm.client.CreateRoom();
            Until(() => PhotonNetwork.InRoom);
            var lobby = (LobbyPlayerListing)engine.Add("LobbyPlayerListing");
            // Kept inactive while its slots, placeholder and dropdowns are filled, so its start-up
            // code sees a complete panel.
            lobby.gameObject.SetActive(false);
            // Each of the three player slots gets a name label and a picture, the same children
            // the host test reads from Player_1.
            foreach (GameObject slot in new[] { lobby.Player_1, lobby.Player_2, lobby.Player_3 })
            {
                Label().transform.SetParent(slot.transform);
                new GameObject().AddComponent<RawImage>().transform.SetParent(slot.transform);
            }
            lobby.NotebooksCustomField.placeholder = Label();
            // Every TMP_Dropdown field gets the nine options "0" to "8". The settings test relies
            // on this: NotebooksDropdown value 8 gives 9 notebooks and value 6 gives 7.
            // CustomBaldiDropdown's options are later replaced by the lobby's own list, as the
            // host test checks.
            foreach (FieldInfo f in typeof(LobbyPlayerListing).GetFields().Where(f => f.FieldType == typeof(TMP_Dropdown)))
                ((TMP_Dropdown)f.GetValue(lobby)).AddOptions(Enumerable.Range(0, 9).Select(i => i.ToString()).ToList());
            new GameObject().transform.SetParent(lobby.InfiniteCooldownField.transform);
            lobby.gameObject.SetActive(true);
            EngineLoop.Frame();
            return lobby;
        }

        // This client joins a running match that the first player hosts; the host's start message gives it its part.
        Player[] Join(int baldi, Settings_ settings = null, string progress = null, params string[] players)
        {
            Connected();
            // The match room is hidden and publishes user ids, and the named players are already
            // in it, so after joining, others[0] is the first name given, the host, and others[1]
            // the second.
            PhotonNetwork.SimulateRoom("MATCH1", new RoomOptions { MaxPlayers = 4, IsVisible = false, PublishUserId = true }, null, players);
            mm.client.JoinRoom("MATCH1");
            Until(() => PhotonNetwork.InRoom);
            // Loading School runs the School handler, which creates gc before the start message
            // arrives.
            PhotonNetwork.SimulateLoadLevel("School");
            settings ??= new Settings_();
            settings.PickedBaldi = baldi;
            // With players "Host" and "Amy" this gives "Tester,windows|Host,windows|Amy,windows":
            // the local player first, every player on windows.
            string users = string.Join("|", players.Prepend("Tester").Select(n => n + ",windows"));
            // The start message comes from actor 1 with fields false, user list, false, settings
            // JSON and an optional in-progress JSON. With baldi 1, the tests show
            // CurrentActor_Baldi becomes 1, so the host plays Baldi and the local client does not.
            PhotonNetwork.SimulateEvent(4, new object[] { false, users, false, JsonUtility.ToJson(settings), progress }, 1);
            // The wait ends once the manager has found the school's controller; one more frame
            // lets the match set itself up.
            Until(() => mm.gc);
            EngineLoop.Frame();
            return PhotonNetwork.PlayerListOthers;
        }

        /// <summary>
        /// The payload is "PUN_Action", the action text, the sender's user id and nickname, sent
        /// from the player's actor. The action texts these tests use include notebook, lock, apple,
        /// item, escaped and captured.
        /// </summary>
        static void Action(string action, Player from) =>
            PhotonNetwork.SimulateEvent(10, new object[] { "PUN_Action", action, from.UserId, from.NickName }, from.ActorNumber);

        /// <summary>
        /// Only events to that player with that code are kept, and the last one whose first field
        /// equals rpc is returned, or null when none matches, as the chat test asserts. CustomData
        /// must be an object[]: a code 8 alarm carries a bare float[], which this cast cannot take,
        /// so the alarm tests read those from `sent` directly.
        /// </summary>
        object[] Sent(Player to, byte code, string rpc = null) => sent.Where(s => s.to == to && s.e.Code == code)
            .Select(s => (object[])s.e.CustomData).LastOrDefault(d => rpc == null || (string)d[0] == rpc);

        // A scene object whose script wakes (or stays unwoken) and runs frames only if asked; its arrays are empty, as a scene saves them.
        static T Part<T>(string name, bool awake = true, bool runs = false) where T : Component
        {
            var go = new GameObject(name);
            // The object starts inactive so AddComponent does not wake the script before its
            // fields are set.
            go.SetActive(false);
            T c = go.AddComponent<T>();
            // Every public or private array field still null gets an empty array of its element
            // type. A script that loops over such an array then sees zero items instead of a null.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            // Only a MonoBehaviour can be disabled. With runs false it wakes but gets no frames;
            // with awake false it does not wake until a caller activates the object.
            // GameControllerScript, for example, stays asleep until School has filled its fields.
            if (c is MonoBehaviour b) b.enabled = runs;
            go.SetActive(awake);
            return c;
        }

        static TMP_Text Label() => new GameObject("Text").AddComponent<TextMeshProUGUI>();

        /// <summary>
        /// Single both finds the popup and asserts there is exactly one live popup with that text;
        /// a popup already being destroyed is skipped, so a closing copy does not count.
        /// </summary>
        static EventMessage Popup(string text) => GameObject.FindObjectsOfType<EventMessage>().Single(m => m.Message == text && !m.IsDestroying);

        /// <summary>
        /// The button sits at child 3 of the popup's first child; Invoke fires its click handlers
        /// as a player's click would.
        /// </summary>
        static void Click(EventMessage popup) => popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.Invoke();

        // The school as it loads, before the scene change is announced: what the session manager and the match actions use.
        void School(Scene from, Scene to)
        {
            // Every other scene change passes untouched; only School gets its objects built here.
            if (to.name != "School") return;
            // The wanderer wakes and runs right away, since the other school scripts are built
            // after it.
            Part<AILocationSelectorScript>("Wander", true, true);
            gc = Part<GameControllerScript>("GameController", false, true);
            (gc.itemText, gc.warning, gc.notebookCount, gc.exitCount) = (Label(), Label(), Label(), Label());
            // Twenty-six item textures give the controller a texture for every item slot it may
            // index.
            gc.itemTextures = Enumerable.Range(0, 26).Select(i => new Texture2D(1, 1, TextureFormat.RGBA32, false)).ToArray();
            // Baldi stays asleep while his agent, audio source, animator and slider are attached.
            // The sound test later expects a clip played on Baldi to come from that audio source.
            BaldiScript baldi = Part<BaldiScript>("Baldi", false);
            baldi.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            baldi.gameObject.AddComponent<AudioSource>();
            (baldi.baldiAnimator, baldi.baldiSlider) = (baldi.gameObject.AddComponent<Animator>(), Part<Slider>("Slider"));
            (gc.baldi, gc.baldiScrpt, gc.baldiTransform, gc.baldiTutor) = (baldi.gameObject, baldi, baldi.transform, new GameObject("Tutor"));
            // School music, learn music and the general audio device all share one AudioSource on
            // the controller.
            gc.schoolMusic = gc.learnMusic = gc.audioDevice = gc.gameObject.AddComponent<AudioSource>();
            (gc.exitsR, gc.hud, gc.SpectatingDisplay, gc.MultiplayerEvents, gc.pauseText) =
                (new GameObject("Exits"), new GameObject("Hud"), new GameObject("Spectating"), new GameObject("Events"), new GameObject("Paused"));
            // Hidden at start; the late-join test checks that a joining non-Baldi player does not
            // see the spectating display.
            gc.SpectatingDisplay.SetActive(false);
            (gc.TV, gc.cheatingConsole, gc.MrsPompNPC) = (Part<BaldiTV>("TV", false), Part<CheatScript>("Cheats", false), Part<Pomp>("Mrs Pomp", false));
            // The cheat console gets an item dropdown and ten named characters. The movement test
            // moves characters[1], and the fog keeps the first three as its character order.
            gc.cheatingConsole.itemDropdown = new GameObject().AddComponent<TMP_Dropdown>();
            gc.cheatingConsole.characters = Enumerable.Range(0, 10).Select(i => new GameObject("Character " + i)).ToArray();
            // Six labels fill the controller's enable texts, and Mrs Pomp gets her timer label.
            gc.enableTexts = Enumerable.Range(0, 6).Select(i => Label()).ToArray();
            gc.MrsPompNPC.timerText = Label();
            // The player is built asleep and is woken only after its controller, Baldi, bars and
            // rigidbody are set.
            PlayerScript player = gc.player = Part<PlayerScript>("Player", false, true);
            // Its health bar stays hidden (no health to show): the bar's text is found only while it is shown.
            (player.gc, player.baldi, gc.playerTransform, player.groundCheck, player.maxHealth) = (gc, baldi, player.transform, player.transform, 0f);
            player.gameObject.AddComponent<Rigidbody>();
            (player.healthBar, player.staminaBar) = (Part<Slider>("Health"), Part<Slider>("Stamina"));
            player.gameObject.SetActive(true);
            // The fog script stays asleep until its controller, random events, particle system and
            // notebook order are set.
            FogScript fog = Part<FogScript>("Fog", false, true);
            (fog.gc, fog.fog, fog.events) = (gc, Part<FogControllerScript>("Fog Controller"), Part<RandomEvent>("Random Events"));
            fog.fogParticle = fog.gameObject.AddComponent<ParticleSystem>();
            // Three notebooks named "Notebook 1" to "Notebook 3". Action texts and GameObject.Find
            // refer to them by these names, and each knows the controller.
            fog.OrderOfNotebooks = Enumerable.Range(1, 3).Select(i => Part<NotebookScript>("Notebook " + i)).ToArray();
            foreach (NotebookScript n in fog.OrderOfNotebooks) n.gc = gc;
            fog.OrderOfCharacters = gc.cheatingConsole.characters.Take(3).ToArray();
            // The controller is woken before the fog, and only after every field above is filled.
            gc.gameObject.SetActive(true);
            fog.gameObject.SetActive(true);
            Part<ElevatorScript>("Floor 2 Elevator");
            // The camera stays asleep while it is linked to the player and given a Camera; NoFade
            // is set true.
            CameraScript camera = player.cameraScript = Part<CameraScript>("Camera", false, true);
            (camera.ps, camera.playerPos, camera.NoFade) = (player, player.transform, true);
            camera.gameObject.AddComponent<Camera>();
            camera.gameObject.SetActive(true);
            // The player list overlay: Canvas Stuff/0/8 with a slot for each of two players (picture, name, device) and a count.
            Transform hud = new GameObject("HUD").transform, list = new GameObject("PList").transform;
            // Eight empty children come before PList, so the list is child 8 of HUD. Inside the
            // list, child 0 is empty, the two slots are children 1 and 2, and the count label is
            // child 3. The player list test reads the name at child 2's child 1, the device image
            // at child 2's child 2 and the count at child 3.
            hud.SetParent(new GameObject("Canvas Stuff").transform);
            for (int i = 0; i < 8; i++) new GameObject().transform.SetParent(hud);
            list.SetParent(hud);
            new GameObject().transform.SetParent(list);
            for (int i = 0; i < 2; i++)
            {
                Transform slot = new GameObject("Slot").transform;
                slot.SetParent(list);
                new GameObject().AddComponent<RawImage>().transform.SetParent(slot);
                Label().transform.SetParent(slot);
                new GameObject().AddComponent<Image>().transform.SetParent(slot);
            }
            Label().transform.SetParent(list);
        }

        /// <summary>
        /// Two rooms in two lobbies: Competitive holds Ann and Ben, Cooperative holds Cat. The
        /// buttons then read [2] and [1], and two games are running. Three players sit in the
        /// rooms, yet four are reported online.
        /// </summary>
        [Fact]
        public void TheLobbyAsksTheSiteWaitsItsTurnThenConnectsWithTheGivenAppAndCountsThePlayers()
        {
            PhotonNetwork.SimulateRoom("R1", new RoomOptions { MaxPlayers = 2 }, new TypedLobby("Competitive", LobbyType.Default), "Ann", "Ben");
            PhotonNetwork.SimulateRoom("R2", new RoomOptions { MaxPlayers = 2 }, new TypedLobby("Cooperative", LobbyType.Default), "Cat");
            Settings.SetString("MP_DefUser", "Tester");
            // The compatibility check answers Open with Delay true and Override "app-2". The delay
            // query for the Normal priority answers a two-second duration, and any other path gets
            // a 404.
            Site(p => p.StartsWith("multiplayerCompatible?v=1.0&d=") ? Open.Replace("}", ",\"Delay\":true,\"Override\":\"app-2\"}")
                : p == "MPDelayDuration?t=Normal" ? "{\"Duration\":2}" : null);
            Connection c = Lobby();
            // While the status shows the priority wait the client has not connected yet; it
            // connects only after the delay.
            Until(() => c.LoadingStatus.text.StartsWith("Priority(Normal) - To limit traffic"));
            Assert.False(PhotonNetwork.IsConnected);
            Until(() => PhotonNetwork.IsConnectedAndReady);
            EngineLoop.Frame();
            // The app id comes from the site's Override and the region is us; the nickname gets
            // the yellow tilde prefix shown.
            Assert.Equal(("app-2", "us"), (PhotonNetwork.PhotonServerSettings.AppSettings.AppIdRealtime, PhotonNetwork.CloudRegion));
            Assert.Equal(("Connected to lobby!", "<color=yellow>~</color>Tester"), (c.LoadingStatus.text, PhotonNetwork.NickName));
            Assert.Equal("COMPETITIVE (vs. Player) [2]", c.PublicPlay1.GetComponentInChildren<TMP_Text>().text);
            Assert.Equal("COOPERATIVE (vs. AI) [1]", c.PublicPlay2.GetComponentInChildren<TMP_Text>().text);
            Assert.Contains("4 Players Online</color>\n<color=yellow>Running 2 Games", c.GameStatistics.text);
        }

        [Fact]
        public void TheLobbyGateSendsThePlayerBackWhenTheSiteIsOfflineClosedOrAnswersNonsenseAndAsksGuestsToLogInWhenRequired()
        {
            string reply = null;
            // Opens the lobby, waits for it to leave MM_Connect and gives one more frame. It then
            // asserts the session manager is gone and returns the scene the player was sent to.
            string Gate()
            {
                Lobby();
                Until(() => SceneManager.GetActiveScene().name != "MM_Connect");
                EngineLoop.Frame();
                Assert.False(MultiplayerManager.instance);
                return SceneManager.GetActiveScene().name;
            }
            (InputManager.MPID, InputManager.MPJoin) = ("ABCDEF", true);
            Assert.Equal("Starter", Gate());
            Assert.Equal(("", false), (InputManager.MPID, InputManager.MPJoin));
            // The reply is read from the variable at request time, so each assignment below
            // changes the answer for the next Gate call only.
            Site(p => reply);
            reply = "{\"available\":false,\"message\":\"Closed for a while\"}";
            Assert.Equal("Starter", Gate());
            Assert.Contains("Error: Closed for a while", Game.Log);
            // The JSON literal null is not an object, and the log names it as a non-type response.
            reply = "null";
            Assert.Equal("Starter", Gate());
            Assert.Contains("Error: Non-type JSON response received: null", Game.Log);
            // MultiplayerAvailability 1 sends a guest to Logon and sets LOAD_TO_SCENE to
            // MM_Connect as the scene to come back to.
            reply = Open.Replace(":0", ":1");
            Assert.Equal("Logon", Gate());
            Assert.Equal("MM_Connect", AccountScript.LOAD_TO_SCENE);
        }

        [Fact]
        public void AGuestPicksANicknameThatPassesTheRulesAndTheWordFilter()
        {
            // With no stored nickname the lobby stops and waits for one.
            Settings.DeleteKey("MP_DefUser");
            Site(p => Open);
            Connection c = Lobby();
            Until(() => c.LoadingStatus.text == "Waiting for player to input nickname");
            Assert.True(c.NicknameDialog.GetBool("Shown"));
            // Two characters leave the set button disabled. "what crap" enables it, but setting it
            // rewrites the field to "what ****" and stores nothing, so the player must try again.
            c.NicknameField.text = "ab";
            Assert.False(c.NicknameSetButton.interactable);
            c.NicknameField.text = "what crap";
            Assert.True(c.NicknameSetButton.interactable);
            c.SetNickname();
            Assert.Equal("what ****", c.NicknameField.text);
            Assert.False(Settings.HasKey("MP_DefUser"));
            // A name with an underscore, a space and a digit passes, is stored, hides the dialog
            // and becomes the Photon nickname with the tilde prefix.
            c.NicknameField.text = "Good_Name 2";
            c.SetNickname();
            Assert.Equal("Good_Name 2", Settings.GetString("MP_DefUser"));
            Assert.False(c.NicknameDialog.GetBool("Shown"));
            Until(() => PhotonNetwork.IsConnectedAndReady);
            Assert.Equal("<color=yellow>~</color>Good_Name 2", PhotonNetwork.NickName);
        }

        [Fact]
        public void QuickPlayMakesAPublicRoomThatTheHostStartsOnceItIsFull()
        {
            Connection c = Connected();
            // Quick play makes a visible two-player room in the Cooperative lobby and waits for a
            // second player.
            c.ViewList(true);
            Until(() => PhotonNetwork.InRoom);
            Assert.Equal("Waiting for players (1/2)", c.Status.text);
            Assert.True(PhotonNetwork.CurrentRoom.IsVisible);
            Assert.Equal("Cooperative", mm.client.GetLobby().Name);
            Player bob = PhotonNetwork.SimulatePlayerJoin("Bob");
            EngineLoop.Frame();
            Assert.Equal("<color=#00ffff>COOPERATIVE</color> <color=yellow>MODE</color>", c.Status.text);
            // Once Bob fills the room the host starts on its own. Bob's start message has false in
            // fields 0 and 2, and its user list puts Bob first with device null. The settings
            // carry PickedBaldi -1, and the room is closed.
            Until(() => mm.client.Started && SceneManager.GetActiveScene().name == "School");
            object[] start = Sent(bob, 4);
            Assert.Equal(new object[] { false, false }, new[] { start[0], start[2] });
            Assert.StartsWith("Bob,null|<color=yellow>~</color>Tester,", (string)start[1]);
            Assert.Equal(-1, JsonUtility.FromJson<Settings_>((string)start[3]).PickedBaldi);
            Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
            // With PickedBaldi -1 Baldi is the AI: the host is the main player, and the player
            // list holds Bob at index 1 and BaldiAI at index 2.
            Assert.True(mm.isAIBaldi && mm.isMainPlayer && !mm.isBaldi);
            Assert.Equal(("Bob", "BaldiAI"), (mm.PlayerList[1].username, mm.PlayerList[2].username));
        }

        [Fact]
        public void PrivateRoomsAreMadeJoinedByCodeAndLeftAndTheRegionIsKept()
        {
            Connection c = Connected();
            // Level preloading is switched off and a second runs before Create.
            c.PreloadLevels = false;
            EngineLoop.Run(1f);
            c.Create();
            Until(() => PhotonNetwork.InRoom);
            Assert.Matches("^[A-HJ-NP-Z2-9]{6}$", PhotonNetwork.CurrentRoom.Name);
            Assert.False(PhotonNetwork.CurrentRoom.IsVisible);
            Assert.Equal("Waiting for players (1/4)", c.Status.text);
            Assert.True(c.LoadingScreen.activeSelf);
            c.Cancel();
            Until(() => PhotonNetwork.IsConnectedAndReady);
            Assert.False(c.LoadingScreen.activeSelf);
            // A room made elsewhere is joined by typing its code. The count shows two of four
            // because its host is already there.
            PhotonNetwork.SimulateRoom("QWERTY", new RoomOptions { MaxPlayers = 4, IsVisible = false }, null, "Host");
            c.code.text = "QWERTY";
            c.Connect();
            Until(() => PhotonNetwork.InRoom);
            Assert.Equal(("QWERTY", "Waiting for players (2/4)"), (PhotonNetwork.CurrentRoom.Name, c.Status.text));
            c.Cancel();
            Until(() => PhotonNetwork.IsConnectedAndReady);
            // A code with no room behind it ends with the loading screen hidden and the client
            // still outside any room.
            c.code.text = "NOPE42";
            c.Connect();
            Until(() => !c.LoadingScreen.activeSelf);
            Assert.False(PhotonNetwork.InRoom);
            // Region index 3 is stored in PlayerPrefs under Region.
            c.ChangeRegionVal(3);
            Assert.Equal(3, PlayerPrefs.GetInt("Region"));
        }

        [Fact]
        public void TheLobbyShowsTheAvatarScreenAndSendsAnIdlePlayerBackAfterThreeMinutes()
        {
            Connection c = Connected();
            // The avatar screen hides the buttons at once and shows its own panel after the
            // 0.7-second transition; going back reverses both.
            c.GoToAvatar();
            Assert.False(c.Buttons.activeSelf);
            EngineLoop.Run(0.7f);
            Assert.True(c.AvatarUI.activeSelf);
            c.GoBack();
            EngineLoop.Run(0.7f);
            Assert.True(c.Buttons.activeSelf && !c.AvatarUI.activeSelf);
            // After about 160 idle seconds the "Are you still there?" popup is up. After the
            // click, 179 more seconds still leave the player in the lobby, and 1.1 seconds later,
            // 180.1 in all, the player is back at Starter.
            EngineLoop.Run(159f);
            Click(Popup("Are you still there?"));
            EngineLoop.Run(179f);
            Assert.Equal("MM_Connect", SceneManager.GetActiveScene().name);
            EngineLoop.Run(1.1f);
            Assert.Equal("Starter", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheHostSeesThePlayersEditsTheMatchAndStartsItWithTheChosenBaldi()
        {
            Connection c = Connected();
            LobbyPlayerListing lobby = HostLobby();
            // Starting with only the host present does nothing: the room stays open.
            lobby.StartTheGame();
            Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
            Player amy = PhotonNetwork.SimulatePlayerJoin("Amy");
            EngineLoop.Frame();
            // The slots list the other players only, so Amy takes Player_1 and Player_2 stays
            // hidden.
            Assert.True(lobby.Player_1.activeSelf && !lobby.Player_2.activeSelf);
            Assert.Equal("Amy", lobby.Player_1.GetComponentInChildren<TMP_Text>().text);
            Assert.True(lobby.HostControls.activeSelf && lobby.GoButton.activeSelf);
            // The Baldi choices are Random, AI, then each player, the host shown in green. Value 3
            // therefore picks Amy, and her actor becomes CurrentActor_Baldi once the match starts.
            Assert.Equal(new[] { "Random", "AI", "<color=green><color=yellow>~</color>Tester</color>", "Amy" }, lobby.CustomBaldiDropdown.options.Select(o => o.text));
            lobby.CustomBaldiDropdown.value = 3;
            // Option 0 sets a room maximum of two, and the status reflects it.
            lobby.OnMaxPlayersChanged(0);
            Assert.Equal((2, "Waiting for players (2/2)"), (PhotonNetwork.CurrentRoom.MaxPlayers, c.Status.text));
            // EnableCharacter toggles character 3, so the settings sent to Amy carry
            // CharacterActivated[3] false; Amy's start message has true in field 0 and false in
            // field 2.
            lobby.EnableCharacter(3);
            lobby.StartTheGame();
            Until(() => mm.client.Started && gc);
            object[] start = Sent(amy, 4);
            Assert.Equal(new object[] { true, false }, new[] { start[0], start[2] });
            Assert.False(JsonUtility.FromJson<Settings_>((string)start[3]).CharacterActivated[3]);
            Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
            Assert.Equal(amy.ActorNumber, mm.client.CurrentActor_Baldi);
            Assert.True(!mm.isBaldi && mm.isMainPlayer);
        }

        [Fact]
        public void TheMatchSettingsKeepTheirNumbersWithinBoundsAndTheNotebookChoiceFollowsTheFloorsAndRespawning()
        {
            Connected();
            LobbyPlayerListing lobby = HostLobby();
            Settings_ s = lobby.Settings;
            // Player speed 5 is kept while typing and raised to 10 only when editing ends. Baldi
            // speed 100 is cut to 50 at once, and text that is not a number gives -1.
            lobby.PlayerSpeedField.text = "5";
            Assert.Equal(5f, s.PlayerSpeed);
            lobby.PlayerSpeedField.onEndEdit.Invoke("5");
            Assert.Equal((10f, "10"), (s.PlayerSpeed, lobby.PlayerSpeedField.text));
            lobby.BaldiSpeedField.text = "100";
            Assert.Equal((50f, "50"), (s.BaldiSpeed, lobby.BaldiSpeedField.text));
            lobby.BaldiSpeedField.text = "fast";
            Assert.Equal(-1f, s.BaldiSpeed);
            // A negative cooldown becomes 0.
            lobby.InfiniteCooldownField.text = "-3";
            Assert.Equal(0f, s.InfiniteItemCooldown);
            // Notebook dropdown index i means i+1 notebooks, so 8 gives 9. Turning the second
            // floor off lowers the count to 7 and moves the dropdown to index 6.
            lobby.NotebooksDropdown.value = 8;
            Assert.Equal(9, s.Notebooks);
            lobby.SecondFloorDropdown.value = 1;
            Assert.Equal((false, 7, 6), (s.SecondFloor, s.Notebooks, lobby.NotebooksDropdown.value));
            // Respawning option 2 sets AllowNotebookRespawning to 30 and swaps the dropdown for a
            // free notebook field.
            lobby.NotebookRespawningDropdown.value = 2;
            Assert.Equal((30, 7), (s.AllowNotebookRespawning, s.Notebooks));
            Assert.True(lobby.NotebooksCustomField.gameObject.activeSelf && !lobby.NotebooksDropdown.gameObject.activeSelf);
            // In that field 150 is cut to 100 at once, while 1 is raised to 2 only when editing
            // ends.
            lobby.NotebooksCustomField.text = "150";
            Assert.Equal((100, "100"), (s.Notebooks, lobby.NotebooksCustomField.text));
            lobby.NotebooksCustomField.text = "1";
            lobby.NotebooksCustomField.onEndEdit.Invoke("1");
            Assert.Equal(2, s.Notebooks);
        }

        [Fact]
        public void APlayerJoiningAMatchInProgressTakesTheHostsSettingsAndTheStateOfTheRound()
        {
            // Joining in progress with two notebooks, a player speed of 20 and character 0 turned
            // off. The round so far shows one notebook, the first, collected.
            var settings = new Settings_ { Notebooks = 2, JoinInProgress = 2, PlayerSpeed = 20 };
            settings.CharacterActivated[0] = false;
            Join(1, settings, "{\"Notebooks\":1,\"Exits\":0,\"NotebooksCollected\":[true,false,false],\"NotebooksTimers\":[0,0,0],\"DisabledItems\":\"[]\"}", "Host", "Amy");
            // With more than two players, a client that is neither Baldi nor the main player is
            // just a student.
            Assert.True(!mm.isBaldi && !mm.isAIBaldi && !mm.isMainPlayer && mm.HasMoreThan2Players);
            Assert.Equal((1, 2, 1), (mm.client.CurrentActor_Baldi, gc.maxNotebooks, gc.notebooks));
            FogScript fog = GameObject.FindObjectOfType<FogScript>();
            // Notebook 3 is beyond the two-notebook count and hidden, notebook 1 is already
            // collected and not up, and character 0 is off as the host chose.
            Assert.False(fog.OrderOfNotebooks[2].gameObject.activeSelf || fog.OrderOfNotebooks[0].isUp || fog.OrderOfCharacters[0].activeSelf);
            // Player speed 20 gives a run speed of 26, and Baldi's anger is 7 when this student
            // arrives.
            Assert.Equal((26f, 7f), (gc.player.runSpeed, gc.baldiScrpt.baldiAnger));
            Assert.True(gc.baldi.activeSelf && gc.spoopMode && !gc.SpectatingDisplay.activeSelf);
            // The in-progress data is used up once applied, so the static is null again.
            Assert.Null(MultiplayerManager.inProgressEvent);
        }

        [Fact]
        public void TheHostSendsALatePlayerTheRoundSoFarAndTheyOnlyWatchWhenTheHostSaysSo()
        {
            Connected();
            LobbyPlayerListing lobby = HostLobby();
            // With in-progress joining set, the room stays open after the start.
            lobby.InProgressDropdown.value = 1;
            PhotonNetwork.SimulatePlayerJoin("Amy");
            lobby.CustomBaldiDropdown.value = 3;
            lobby.StartTheGame();
            Until(() => mm.client.Started && gc);
            Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
            // Amy collects notebook 2, so the late player's start message carries
            // NotebooksCollected false, true, false and a count of 1 in field 4.
            Action("notebook:Notebook 2:1:false", PhotonNetwork.PlayerListOthers[0]);
            Player late = PhotonNetwork.SimulatePlayerJoin("Late");
            var progress = JsonUtility.FromJson<Client.InProgressEvent>((string)Sent(late, 4)[4]);
            Assert.Equal(1, progress.Notebooks);
            Assert.Equal(new[] { false, true, false }, progress.NotebooksCollected);
            // The late player is marked in CapturedPeople, and a mini message names them.
            Assert.True(mm.client.CapturedPeople[late.ActorNumber]);
            Assert.Contains("Late", gc.MultiplayerEvents.GetComponentInChildren<MiniEventMessage>().Message);
            // A disconnect for an exception leads to the MM_Disconnected scene.
            PhotonNetwork.NetworkingClient.Disconnect(DisconnectCause.Exception);
            EngineLoop.Run(0.1f);
            Assert.Equal("MM_Disconnected", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheSessionManagerLastsIntoTheSchoolShowsThePlayerListAndLeavesWithTheMatch()
        {
            // A time speed of 2 is held at 1 during the match and is back at 2 once the match is
            // left.
            Settings.SetFloat("TimeSpeed", 2f);
            Join(1, null, null, "Host", "Amy");
            Assert.True(MultiplayerManager.isActive);
            Assert.Equal(1f, Settings.GetFloat("TimeSpeed", 0f));
            // Holding Tab shows the player list: the host's name with the windows device sprite,
            // and "(+Amy)" for the player beyond the two slots. Releasing Tab hides the list.
            UnityEngine.Input.Hold(KeyCode.Tab);
            EngineLoop.Frame();
            Transform list = GameObject.Find("PList").transform;
            Assert.Equal("Host", list.GetChild(2).GetChild(1).GetComponent<TMP_Text>().text);
            Assert.Equal("(+<color=white>Amy</color>)", list.GetChild(3).GetComponent<TMP_Text>().text);
            Assert.Same(mm.DeviceSprites[0], list.GetChild(2).GetChild(2).GetComponent<Image>().sprite);
            UnityEngine.Input.Release(KeyCode.Tab);
            EngineLoop.Frame();
            Assert.False(list.gameObject.activeSelf);
            mm.CreateMiniMessage("Hello", Color.green);
            Assert.Equal("Hello", gc.MultiplayerEvents.GetComponentInChildren<MiniEventMessage>().MessageText.text);
            // Loading MainMenu ends the match: the session manager is gone and the client is
            // disconnected.
            SceneManager.LoadScene("MainMenu");
            EngineLoop.Run(0.1f);
            Assert.False(MultiplayerManager.isActive || MultiplayerManager.instance || PhotonNetwork.IsConnected);
            Assert.Equal(2f, Settings.GetFloat("TimeSpeed", 0f));
            Settings.DeleteKey("TimeSpeed");
        }

        [Fact]
        public void MovementTravelsToTheOthersAndMovesThePlayerTheirModelsAndTheCharacters()
        {
            Player[] others = Join(1, null, null, "Host", "Amy");
            Player amy = others[1];
            // Movement goes out as code 3, carrying the nickname in field 0 and the position as
            // three floats in field 2.
            ClientSend.PlayerMovement(new Vector3(1, 4, 2), new Vector3(0, 90, 0));
            Assert.Equal("<color=yellow>~</color>Tester", Sent(amy, 3)[0]);
            Assert.Equal(new[] { 1f, 4f, 2f }, Sent(others[0], 3)[2]);
            // Amy's code 3 spawns her model, named "EMP_" plus her user id, at the sent position
            // within a second; the client logs it.
            PhotonNetwork.SimulateEvent(3, new object[] { "Amy", amy.UserId, new[] { 5f, 4f, 6f }, new[] { 0f, 180f, 0f } }, amy.ActorNumber);
            EngineLoop.Run(1f);
            GameObject model = GameObject.Find("EMP_" + amy.UserId);
            Assert.Equal(new Vector3(5, 4, 6), model.transform.position);
            Assert.Contains(model, mm.client.LoggedModels);
            GameObject principal = gc.cheatingConsole.characters[1];
            principal.AddComponent<UnityEngine.AI.NavMeshAgent>();
            principal.AddComponent<NPC>().enabled = false;
            // Code 2 names a character and sets that NPC's MP_Position. Code 1 sets the local
            // player's MP_Position.
            PhotonNetwork.SimulateEvent(2, new object[] { principal.name, new[] { 7f, 4f, 8f }, new[] { 0f, 0f, 0f } }, 1);
            Assert.Equal(new Vector3(7, 4, 8), principal.GetComponent<NPC>().MP_Position);
            PhotonNetwork.SimulateEvent(1, new object[] { new[] { 9f, 4f, 9f }, new[] { 0f, 0f, 0f } }, 1);
            Assert.Equal(new Vector3(9, 4, 9), gc.player.MP_Position);
            // When Amy leaves, her model is destroyed; the Unity null check sees the destroyed
            // object.
            PhotonNetwork.SimulatePlayerLeave(amy);
            EngineLoop.Frame();
            Assert.True(model == null);
        }

        [Fact]
        public void AnotherPlayersNotebookCountsHereAndTheLastOneOpensTheExits()
        {
            Player host = Join(1, new Settings_ { Notebooks = 2 }, null, "Host", "Amy")[0];
            // The host's first notebook 1 counts and hides it. Repeating it does not count, nor
            // does an action whose third field is 12.
            Action("notebook:Notebook 1:1:false", host);
            Assert.Equal(1, gc.notebooks);
            Assert.False(GameObject.Find("Notebook 1").GetComponent<NotebookScript>().isUp);
            Action("notebook:Notebook 1:1:false", host);
            Action("notebook:Notebook 2:12:false", host);
            Assert.Equal(1, gc.notebooks);
            Assert.False(gc.finaleMode);
            // Notebook 2 with 2 in its third field is the last of two, so finale mode starts:
            // exits show 0/4 and notebooks 2/2.
            Action("notebook:Notebook 2:2:false", host);
            Assert.True(gc.finaleMode && gc.exitsR.activeSelf);
            Assert.Equal(("0/4 Exits", "2/2 Notebooks"), (gc.exitCount.text, gc.notebookCount.text));
        }

        [Fact]
        public void ActionsGoToTheOthersAndTheirActionsTakeEffectHere()
        {
            Player host = Join(1, null, null, "Host", "Amy")[0];
            // Two doors at x and z 30 and 40 get ids from their positions, and those ids are how
            // lock actions name them.
            SwingingDoorScript[] doors = new[] { 30, 40 }.Select(x =>
            {
                var door = (SwingingDoorScript)engine.Add("SwingingDoorScript");
                door.transform.position = new Vector3(x, 0, x);
                return door;
            }).ToArray();
            EngineLoop.Frame();
            int[] ids = doors.Select(d => ClientHandle.GetIdFromPosition<SwingingDoorScript>(d.transform.position)).ToArray();
            // Locking door 2 here sends "lock:" plus its id. A lock action naming door 1 swaps
            // that door's material to its locked one.
            doors[1].LockDoor(30f);
            Assert.Equal("lock:" + ids[1], Sent(host, 10, "PUN_Action")[1]);
            Assert.NotSame(doors[0].locked, doors[0].inside.sharedMaterial);
            Action("lock:" + ids[0], host);
            Assert.Same(doors[0].locked, doors[0].inside.sharedMaterial);
            Action("apple", host);
            Assert.True(gc.player.appleEat);
            var pickup = new GameObject("Pickup_BSODA");
            // The pickup sits at x 10.2 while the action names 10, and it is still hidden.
            pickup.transform.position = new Vector3(10.2f, 4, 20);
            pickup.AddComponent<PickupScript>();
            Action("item:10,4,20:Pickup_BSODA", host);
            Assert.False(pickup.activeSelf);
            var dropped = new GameObject("Dropped");
            dropped.AddComponent<SpriteRenderer>();
            // The private pickup template is set by reflection. An ItemDropped for item 4 then
            // puts a clone found as "Pickup_BSODA" at the sent position.
            typeof(GameControllerScript).GetField("pickupPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gc, dropped);
            gc.itemSprites = new Sprite[26];
            PhotonNetwork.SimulateEvent(10, new object[] { "ItemDropped", 4, new[] { 5f, 4f, 6f } }, host.ActorNumber);
            Assert.Equal(new Vector3(5, 4, 6), GameObject.Find("Pickup_BSODA").transform.position);
        }

        [Fact]
        public void SoundsAndTheJumpRopeAreHeardAndPlayedOnEveryClient()
        {
            Player host = Join(1, null, null, "Host", "Amy")[0];
            ClientSend.PlaySoundClip("Baldi", "BAL_Slap");
            // A clip played here is sent as PUN_PlayAudio with object and clip names. The same
            // message arriving plays Baldi's AudioSource, using the clip named BAL_Slap that
            // Manager gave the manager.
            Assert.Equal(new object[] { "PUN_PlayAudio", "Baldi", "BAL_Slap" }, Sent(host, 10, "PUN_PlayAudio"));
            PhotonNetwork.SimulateEvent(10, new object[] { "PUN_PlayAudio", "Baldi", "BAL_Slap" }, 1);
            Assert.True(gc.baldi.GetComponent<AudioSource>().isPlaying);
            gc.player.jumpRopeScreen = new GameObject("Jump Rope");
            gc.player.jumpRopeScreen.SetActive(false);
            // Starting the jump rope shows its screen here and sends PUN_StartJumprope with this
            // player's actor number in field 1.
            ClientSend.StartJumpropeEvent();
            Assert.True(gc.player.jumpRope && gc.player.jumpRopeScreen.activeSelf);
            Assert.Equal(PhotonNetwork.LocalPlayer.ActorNumber, Sent(host, 10, "PUN_StartJumprope")[1]);
        }

        [Fact]
        public void PlayersOutOfTheMatchAreCountedAndTheLastOneCaughtEndsIt()
        {
            Player amy = Join(1, null, null, "Host", "Amy")[1];
            // An escaped player counts as out of the match, though others remain.
            Action("escaped:" + amy.ActorNumber, amy);
            Assert.True(mm.client.CapturedPeople[amy.ActorNumber]);
            Assert.False(Client.NoCapturedPlayersLeft);
            // Game over marks this player as out too. Now no one is left, "captured.end" goes to
            // Amy and the player ends in game over.
            mm.client.GameOver();
            Assert.True(mm.client.CapturedPeople[PhotonNetwork.LocalPlayer.ActorNumber] && Client.NoCapturedPlayersLeft);
            Assert.Equal("captured.end", Sent(amy, 10, "PUN_Action")[1]);
            EngineLoop.Frame();
            Assert.True(gc.player.gameOver);
            // Disconnecting after the end leaves the School scene loaded.
            PhotonNetwork.Disconnect();
            EngineLoop.Run(0.1f);
            Assert.Equal("School", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AnEscapeByTheLastPlayerOfABigMatchEndsItForEveryoneAndGoesToTheMenu()
        {
            Player[] others = Join(1, null, null, "Host", "Amy");
            // Amy is caught, so this player's escape makes them the last; "end" goes to the host
            // and the game returns to MainMenu.
            Action("captured:" + others[1].ActorNumber, others[1]);
            mm.client.Escape();
            Assert.Equal("end", Sent(others[0], 10, "PUN_Action")[1]);
            EngineLoop.Run(0.2f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ChatMessagesAreFilteredSentToAllAndShownWithoutTags()
        {
            Player host = Join(1, null, null, "Host", "Amy")[0];
            var chat = (Chat)engine.Add("Chat");
            EngineLoop.Frame();
            Assert.StartsWith("Access to chat anytime by pressing ", chat.chat.text);
            // Spelling a word with dots, dashes and spaces still blocks the whole message: nothing
            // is sent and the chat says so.
            chat.SendMsg("i d.i-o t");
            Assert.Null(Sent(host, 10, "PUN_Message"));
            Assert.Contains("It has not been sent.", chat.chat.text);
            // The sent text keeps its tags but has the word filtered; the chat shows it without
            // tags. A received message is filtered the same way.
            chat.SendMsg("hello <b>all</b> idiots");
            Assert.Equal(new object[] { "PUN_Message", "<color=yellow>~</color>Tester", "hello <b>all</b> *****s" }, Sent(host, 10, "PUN_Message"));
            EngineLoop.Frame();
            Assert.EndsWith("[<color=yellow>~</color>Tester] hello all *****s\n", chat.chat.text);
            PhotonNetwork.SimulateEvent(10, new object[] { "PUN_Message", "Host", "stupid game" }, 1);
            Assert.EndsWith("[Host] ****** game\n", chat.chat.text);
            // Opening the chat pauses movement and the game; closing it resumes movement.
            chat.ToggleChat(true);
            Assert.True(mm.PauseMovement && chat.Box.activeSelf && gc.gamePaused);
            chat.ToggleChat(false);
            Assert.False(mm.PauseMovement);
        }

        [Fact]
        public void AlarmsAndTicksReachEveryoneButThePlayerWhoIsBaldi()
        {
            Player[] others = Join(1, null, null, "Host", "Amy");
            // The host plays Baldi here, so alarms (code 8) and ticks (code 9) go only to Amy. The
            // alarm carries the three floats alone; the tick carries the count, then the floats.
            ClientSend.SetAlarm(new Vector3(1, 2, 3));
            ClientSend.Tick(5, new Vector3(1, 2, 3));
            Assert.Equal(new[] { others[1], others[1] }, sent.Where(s => s.e.Code is 8 or 9).Select(s => s.to));
            Assert.Equal(new[] { 1f, 2f, 3f }, sent.Single(s => s.e.Code == 8).e.CustomData);
            Assert.Equal(new object[] { 5, new[] { 1f, 2f, 3f } }, Sent(others[1], 9));
        }

        [Fact]
        public void ASpectatorFollowsThePlayersStillInTheGameAndLeavesWhenNoneAreLeft()
        {
            Player[] others = Join(1, null, null, "Host", "Amy", "Ben");
            // Amy and Ben are watched in turn, with the Baldi host skipped: next and back cycle
            // between the two.
            var hud = (SpectatingHud)engine.Add("SpectatingHud");
            Assert.Equal("Amy", hud.SpectatingPerson.text);
            hud.SpectateNext();
            Assert.Equal("Ben", hud.SpectatingPerson.text);
            hud.SpectateNext();
            Assert.Equal("Amy", hud.SpectatingPerson.text);
            hud.SpectateBack();
            Assert.Equal("Ben", hud.SpectatingPerson.text);
            // Once both are caught no one is left to watch and the game returns to Starter.
            Action("captured:" + others[1].ActorNumber, others[1]);
            Action("captured:" + others[2].ActorNumber, others[2]);
            EngineLoop.Run(0.1f);
            Assert.Equal("Starter", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheRoomCodeCanBeHiddenAndCopied()
        {
            Connected();
            PhotonNetwork.SimulateRoom("QWERTY", new RoomOptions { MaxPlayers = 4, IsVisible = false }, null, "Host");
            mm.client.JoinRoom("QWERTY");
            Until(() => PhotonNetwork.InRoom);
            var code = (SimpleCodeDetails)engine.Add("SimpleCodeDetails");
            EngineLoop.Frame();
            Assert.Equal("QWERTY", code.CodeText.text);
            // Hiding the code shows six asterisks and stores MP_HideText. Copying still gives the
            // real code, and the second toggle restores the stored choice.
            code.ToggleHideButton();
            EngineLoop.Frame();
            Assert.Equal("******", code.CodeText.text);
            Assert.True(Settings.GetBool("MP_HideText"));
            code.CopyCode();
            Assert.Equal("QWERTY", GUIUtility.systemCopyBuffer);
            code.ToggleHideButton();
        }

        [Fact]
        public void TheEventRoomIsFoundOnTheSiteAndJoinedOrThePlayerIsSentBack()
        {
            // EVENT7 holds SERVER and Amy; the site first names EVENT6, which has no room, and the
            // player is sent to Starter.
            PhotonNetwork.SimulateRoom("EVENT7", new RoomOptions { MaxPlayers = 16 }, null, "SERVER", "Amy");
            string room = "EVENT6";
            Site(p => p == "Event/RoomId" ? room : null);
            Manager<CountDownSyncing>();
            Until(() => SceneManager.GetActiveScene().name == "Starter");
            EngineLoop.Frame();
            room = "EVENT7";
            // With EVENT7 named, the client joins it and syncs scenes, and the player list past
            // its first entry is just Amy.
            CountDownSyncing sync = Manager<CountDownSyncing>();
            var loader = (SceneLoader)engine.Add("SceneLoader");
            Until(() => PhotonNetwork.InRoom);
            EngineLoop.Run(0.2f);
            Assert.Equal("0%", loader.textProgress.text);
            Assert.Equal("EVENT7", PhotonNetwork.CurrentRoom.Name);
            Assert.True(PhotonNetwork.AutomaticallySyncScene);
            Assert.Equal(new[] { "Amy" }, sync.GetLatestPlayerList().Skip(1).Select(p => p.username));
        }

        [Fact]
        public void TheDisconnectScreenOffersTheLobbyAndTheConnectionIconDropsAClientLeftOutsideARoom()
        {
            var screen = (DisconnectScreen)engine.Add("DisconnectScreen");
            engine.Add("SceneLoader");
            // The disconnect screen makes the cursor visible and, once its loading object is
            // hidden, shows its message; the main menu button opens the lobby.
            Cursor.visible = false;
            EngineLoop.Frame();
            Assert.True(Cursor.visible);
            screen.LoadingObject.SetActive(false);
            EngineLoop.Run(0.1f);
            Assert.Equal("Disconnected from server", screen.Text.text);
            screen.LoadMainMenu();
            EngineLoop.Run(0.5f);
            Assert.Equal("MM_Connect", SceneManager.GetActiveScene().name);
            // Added while not connected, the connection icon destroys itself.
            var gone = (ScaleAnimationScript)engine.Add("ScaleAnimationScript");
            EngineLoop.Frame();
            Assert.True(gone == null);
            Connected();
            var icon = (ScaleAnimationScript)engine.Add("ScaleAnimationScript");
            // Connected but outside a room, the icon turns red. ShowBadConnection "false" hides it
            // at once; shown again, it disconnects the client within 4.5 seconds.
            EngineLoop.Run(1f);
            Assert.Equal(Color.red, icon.icon.color);
            Settings.SetString("ShowBadConnection", "false");
            Assert.False(icon.gameObject.activeSelf);
            Settings.DeleteKey("ShowBadConnection");
            icon.gameObject.SetActive(true);
            Assert.True(PhotonNetwork.IsConnected);
            EngineLoop.Run(4.5f);
            Assert.False(PhotonNetwork.IsConnected);
        }

        [Fact]
        public void PlayingAt3AmOnlineTellsTheOthersAndLeavesTheMatchQuietly()
        {
            Player host = Join(1, null, null, "Host", "Amy")[0];
            var chat = (Chat)engine.Add("Chat");
            EngineLoop.Frame();
            SystemTimeScript clock = Part<SystemTimeScript>("Clock");
            clock.creepySound1 = clock.gameObject.AddComponent<AudioSource>();
            // Hitting 3 AM sends a PUN_Message saying the player was kicked, changes the chat hint
            // and disconnects while the School scene stays.
            clock.threeAM();
            Assert.Equal("was kicked for playing at 3 AM and cheating.", Sent(host, 10, "PUN_Message")[2]);
            Assert.EndsWith("Access to chat by pressing the chat button.\n", chat.chat.text);
            EngineLoop.Run(0.1f);
            Assert.False(PhotonNetwork.IsConnected);
            Assert.Equal("School", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void DiscordShowsTheSceneAndAnOpenLobbyRoomWithItsInvite()
        {
            // The main menu sets the details line and the lobby sets the state "In Hub".
            Assert.True(DiscordInstancer.CurrentInstance);
            SceneManager.LoadScene("MainMenu");
            EngineLoop.Frame();
            Assert.Equal("In the Main Menu", Discord.Discord.LastActivity.Value.Details);
            Connection c = Connected();
            Assert.Equal("In Hub", Discord.Discord.LastActivity.Value.State);
            c.PreloadLevels = false;
            c.ViewList(true);
            Until(() => PhotonNetwork.InRoom);
            EngineLoop.Frame();
            Discord.Activity a = Discord.Discord.LastActivity.Value;
            // A quick play room shows as joinable, 1 of 2, public, with a join secret of "join-",
            // the room name and "-us_coop".
            Assert.Equal(("Multiplayer (joinable) - Lobby Room", "In Room"), (a.Details, a.State));
            Assert.Equal((1, 2, Discord.ActivityPartyPrivacy.Public), (a.Party.Size.CurrentSize, a.Party.Size.MaxSize, a.Party.Privacy));
            Assert.Equal("join-" + PhotonNetwork.CurrentRoom.Name + "-us_coop", a.Secrets.Join);
        }

        [Fact]
        public void DiscordInvitesToAMatchFollowTheJoinRuleAndTurnToSpectatingOnceTheExitsOpen()
        {
            Join(1, new Settings_ { JoinInProgress = 2 }, null, "Host", "Amy");
            // With JoinInProgress 2, the values 3, 7, 0 show notebooks and a join secret on a
            // private party. The values 1, 4, 1 show exits and a spectate secret instead.
            DiscordInstancer.CurrentInstance.UpdateActivity(new[] { 3, 7, 0 });
            Discord.Activity a = Discord.Discord.LastActivity.Value;
            Assert.Equal(("Multiplayer (joinable) - 3/7 Notebooks", "join-MATCH1-us", null), (a.Details, a.Secrets.Join, a.Secrets.Spectate));
            Assert.Equal(Discord.ActivityPartyPrivacy.Private, a.Party.Privacy);
            DiscordInstancer.CurrentInstance.UpdateActivity(new[] { 1, 4, 1 });
            a = Discord.Discord.LastActivity.Value;
            Assert.Equal(("Multiplayer - 1/4 Exits", null, "spectate-MATCH1-us"), (a.Details, a.Secrets.Join, a.Secrets.Spectate));
        }

        [Fact]
        public void ADiscordInviteOpensTheLobbyForItsRoomAndAJoinRequestIsAcceptedFromAPopUp()
        {
            // The invite's secret sets the pending join code, lobby 1 and the join flag, stores
            // region 3 for eu and the Multiplayer mode, and opens the lobby with a joining popup.
            Discord.ActivityManager.SimulateJoin("join-ABCDEF-eu_coop");
            EngineLoop.Run(0.1f);
            Assert.Equal(("ABCDEF", 1, true), (InputManager.MPID, InputManager.MPLobby, InputManager.MPJoin));
            Assert.Equal((3, "Multiplayer"), (PlayerPrefs.GetInt("Region"), Settings.GetString("ModeType")));
            Assert.Equal("MM_Connect", SceneManager.GetActiveScene().name);
            Popup("Joining invited game");
            Settings.DeleteKey("ModeType");
            Settings.DeleteKey("ModeSelected");
            Connected();
            // A join request shows a popup; accepting it replies Yes for that user.
            Discord.ActivityManager.SimulateJoinRequest(new Discord.User { Id = 42, Username = "Zed" });
            EngineLoop.Frame();
            Click(Popup("Join request from Zed\nAllow to join?"));
            Assert.Equal((42L, Discord.ActivityJoinRequestReply.Yes), Discord.ActivityManager.LastRequestReply);
        }

        [Fact]
        public void ADeepLinkToARoomInAnotherRegionReloadsTheLobbyThereAndJoinsIt()
        {
            // The private static handler behind Application's deep link event is read by
            // reflection and called directly with each link.
            var link = (Action<string>)typeof(Application).GetField("deepLinkActivated", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Connected();
            // A link whose room code is not valid leaves the join flag unset.
            link("pelretor://_discord/join?secret=join-NOTACODE-eu");
            Assert.False(InputManager.MPJoin);
            PhotonNetwork.SimulateRoom("QWERTY", new RoomOptions { MaxPlayers = 4, IsVisible = false }, null, "Host");
            // A valid code in another region stores region 3, drops the session and reloads
            // MM_Connect. The new lobby then connects in eu and joins QWERTY, and the join flag is
            // cleared.
            link("pelretor://_discord/join?secret=join-QWERTY-eu");
            Assert.False(MultiplayerManager.instance);
            Assert.Equal(3, PlayerPrefs.GetInt("Region"));
            EngineLoop.Run(0.1f);
            Assert.Equal("MM_Connect", SceneManager.GetActiveScene().name);
            Lobby().PreloadLevels = false;
            Until(() => PhotonNetwork.InRoom);
            Assert.Equal(("QWERTY", "eu", false), (PhotonNetwork.CurrentRoom.Name, PhotonNetwork.CloudRegion, InputManager.MPJoin));
        }

        [Fact]
        public void PerPlatformObjectsShowOnTheirPlatformsOnlyAndAWebGLFieldKnowsItsScreenRectangle()
        {
            var shown = (PlatformsVisible)engine.Add("PlatformsVisible");
            var child = new GameObject("Button");
            child.transform.SetParent(shown.transform);
            (shown.anyPlatform, shown.android) = (false, false);
            Application.platform = RuntimePlatform.Android;
            EngineLoop.Frame();
            Assert.False(child.activeSelf);
            Application.platform = RuntimePlatform.WindowsPlayer;
            EngineLoop.Frame();
            Assert.True(child.activeSelf);
            Application.platform = RuntimePlatform.LinuxPlayer;
            var field = new GameObject("Field").AddComponent<RectTransform>();
            field.SetParent(new GameObject("Canvas").AddComponent<Canvas>().transform);
            (field.sizeDelta, field.position) = (new Vector2(100, 40), new Vector3(200, 100, 0));
            Assert.Equal(new Rect(150, 80, 100, 40), WebGLSupport.Detail.Support.GetScreenCoordinates(field));
        }

        // This player's alarm clock ticks and rings for the other students but not for the Baldi player; another's rings here.
        [Fact]
        public void AnAlarmClockTicksAndRingsForTheOtherStudentsAndAnothersRingsHere()
        {
            // The host plays Baldi, so the alarm's tick and ring go only to Amy.
            Player[] others = Join(1, null, null, "Host", "Amy");
            Player baldi = others[0], amy = others[1];
            var clock = new GameObject("Clock").AddComponent<AudioSource>();
            (clock.clip, clock.playOnAwake) = (new AudioClip(), false);
            clock.gameObject.SetActive(false);
            // The private alarm clock source is set by reflection, left inactive and silent until
            // used.
            typeof(GameControllerScript).GetField("alarmClock", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gc, clock);
            // The item given to slot 0 is used with E; after 15.5 seconds the slot is empty and
            // Amy has a tick with count 1 and an alarm at the tick's position.
            gc.GetItem(0, 7);
            UnityEngine.Input.Press(KeyCode.E);
            EngineLoop.Run(15.5f);
            Assert.Equal(0, gc.item[0]);
            object[] tick = Sent(amy, 9);
            Assert.Equal(1, tick[0]);
            Assert.Equal(tick[1], sent.Last(s => s.to == amy && s.e.Code == 8).e.CustomData);
            Assert.DoesNotContain(sent, s => s.to == baldi && (s.e.Code == 8 || s.e.Code == 9));
            // Amy's tick makes a silent "AlarmClock 5,4,6" at her position; her alarm at the same
            // position starts it playing.
            PhotonNetwork.SimulateEvent(9, new object[] { 5, new[] { 5f, 4f, 6f } }, amy.ActorNumber);
            AudioSource theirs = GameObject.Find("AlarmClock 5,4,6").GetComponent<AudioSource>();
            Assert.False(theirs.isPlaying);
            PhotonNetwork.SimulateEvent(8, new[] { 5f, 4f, 6f }, amy.ActorNumber);
            Assert.True(theirs.isPlaying);
        }

        // A notebook this player collects shows its new count on Discord.
        [Fact]
        public void ACollectedNotebookShowsTheNewCountOnDiscord()
        {
            Join(1, new Settings_ { Notebooks = 2 }, null, "Host", "Amy");
            // An interact script and a collider three units ahead let the click reach notebook 1.
            engine.Add("InteractScript");
            NotebookScript notebook = GameObject.Find("Notebook 1").GetComponent<NotebookScript>();
            notebook.gameObject.AddComponent<BoxCollider>();
            notebook.transform.position = new Vector3(0, 0, 3);
            notebook.enabled = true;
            // The click collects it: the count is 1 and the activity details end with 1/2
            // Notebooks.
            UnityEngine.Input.Press(KeyCode.Mouse0);
            EngineLoop.Run(0.1f);
            Assert.Equal(1, gc.notebooks);
            Assert.EndsWith("1/2 Notebooks", Discord.Discord.LastActivity.Value.Details);
        }
    }
}
