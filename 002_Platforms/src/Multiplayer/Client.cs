/*
 * The game's Photon client, on the MultiplayerManager object (and the event room's CountDownSyncing
 * object). It connects, finds or makes rooms, starts the match as host and tells the menus
 * (Connection, CountDownSyncing) how it goes. Everything sent travels as a Photon event holding an
 * object array, and OnEvent hands it on to ClientHandle or the character it names:
 * 1 player movement (pos, rot), 2 NPC movement (name, pos, rot), 3 movement with more players
 * (nickname, user id, pos, rot) moving an "EMP_<user id>" model, 4 match start for one player
 * (isBaldi, "name,device|..." with that player first, main player, settings JSON, join-in-progress
 * JSON or null), 5 a faculty NPC saw a player (NPC name, pos), 6 elevator (up, cooldown, by Baldi),
 * 8 another player's alarm clock rings (its pos is the whole content), 9 it ticks (seconds left, pos),
 * 10 an RPC (name, arguments...).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Multiplayer
{
    public class Client : MonoBehaviourPunCallbacks, IOnEventCallback
    {
        /// <summary>
        /// One-shot handler for the next disconnect. Connecting clears it, and OnDisconnected takes
        /// and clears it. When it is null, the default handler shows the error and loads the
        /// disconnected scene.
        /// </summary>
        public static Action<Exception, DisconnectCause> DisconnectAction;
        /// <summary>
        /// Set by Finish once every tracked player is out; OnStart resets it for a new match.
        /// </summary>
        public static bool NoCapturedPlayersLeft;
        public bool Started;
        public int CurrentActor_Baldi;
        /// <summary>
        /// Maps actor number to whether that player is out, either escaped or caught. The Baldi
        /// actor is never added at start, so the Finish and leave checks count only the other
        /// players.
        /// </summary>
        public Dictionary<int, bool> CapturedPeople = new Dictionary<int, bool>();
        /// <summary>
        /// Remote player models made by NewModel. Each one is found by its "EMP_" + user id name
        /// and removed when its player leaves.
        /// </summary>
        public List<GameObject> LoggedModels = new List<GameObject>();

        /// <summary>
        /// 32 symbols, without I, O, 0 or 1, so a six-character code has 32^6, about 1.07 billion,
        /// possible values.
        /// </summary>
        private const string CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        /// <summary>
        /// Picks the lobby name in GetLobby. StartPublicPlay and JoinRoom set it; CreateRoom leaves
        /// it as it was.
        /// </summary>
        private bool cooperative;
        private MultiplayerManager M => MultiplayerManager.instance;

        /// <summary>
        /// Unsubscribed in OnDestroy, so a destroyed client never gets scene changes.
        /// </summary>
        private void Awake() => SceneManager.activeSceneChanged += OnSceneChanged;

        private void OnDestroy()
        {
            SceneManager.activeSceneChanged -= OnSceneChanged;
            PhotonNetwork.Disconnect();
        }

        public void ConnectToMaster(int availability)
        {
            // Clears any handler left from an earlier session so it can't run for this
            // connection's disconnect.
            DisconnectAction = null;
            // Lets the host's LoadLevel("School") in StartPreGame move every client in the room to
            // that scene.
            PhotonNetwork.AutomaticallySyncScene = true;
            // Needed for OnLobbyStatisticsUpdate to receive the player counts shown in the menu.
            PhotonNetwork.NetworkingClient.EnableLobbyStatistics = true;
            PhotonNetwork.NickName = FindObjectOfType<Connection>().GetUsername();
            // The saved region index defaults to 1. An empty region name lets Photon choose, and
            // OnConnectedToMaster then records the region it chose.
            string region = Connection.Regions[PlayerPrefs.GetInt("Region", 1)];
            if (region == "") PhotonNetwork.ConnectUsingSettings();
            else PhotonNetwork.ConnectToRegion(region);
        }

        public void EventServer_Connect()
        {
            DisconnectAction = null;
            PhotonNetwork.NickName = AccountManager.getUsername();
            PhotonNetwork.ConnectUsingSettings();
        }

        public void StartPublicPlay(bool cooperative)
        {
            this.cooperative = cooperative;
            // -1 (cooperative) is never changed by StartPreGame, so no actor matches it and nobody
            // is Baldi. -2 (competitive) makes StartPreGame pick a random player as Baldi.
            M.CurrentSettings = new MultiplayerManager.GameSettings { PickedBaldi = cooperative ? -1 : -2 };
            SetProperties();
            // A two-player room in the chosen lobby. PublishUserId is needed because remote models
            // are named after each player's user id.
            PhotonNetwork.JoinRandomOrCreateRoom(null, 0, MatchmakingMode.FillRoom, GetLobby(), null, null, new RoomOptions { MaxPlayers = 2, PublishUserId = true });
        }

        public void CreateRoom()
        {
            SetProperties();
            string code = new string(Enumerable.Range(0, 6).Select(i => CodeLetters[UnityEngine.Random.Range(0, CodeLetters.Length)]).ToArray());
            // Invisible rooms are joined only by code. They never auto-start in
            // OnPlayerEnteredRoom, and StartPreGame reads their settings from the lobby listing.
            PhotonNetwork.CreateRoom(code, new RoomOptions { MaxPlayers = 4, IsVisible = false, PublishUserId = true });
        }

        public void JoinRoom(string code)
        {
            // A shared link names the public lobby of its room (1 cooperative).
            cooperative = InputManager.MPLobby == 1;
            SetProperties();
            PhotonNetwork.JoinRoom(code);
        }

        public void CancelConnection()
        {
            if (PhotonNetwork.InRoom) PhotonNetwork.LeaveRoom();
        }

        public void SetMaxPlayers(int max)
        {
            // Host side; the waiting status then shows the new limit.
            PhotonNetwork.CurrentRoom.MaxPlayers = max;
            ShowWaiting();
        }

        // Host only: picks Baldi and the main player, sends each player its start, loads the school.
        public void StartPreGame()
        {
            Room room = PhotonNetwork.CurrentRoom;
            // The JSON round trip makes a copy, so the Baldi pick below never changes the stored
            // settings.
            var settings = JsonUtility.FromJson<MultiplayerManager.GameSettings>(JsonUtility.ToJson(room.IsVisible ? M.CurrentSettings : FindObjectOfType<LobbyPlayerListing>().Settings));
            Player[] players = PhotonNetwork.PlayerList;
            // Picks a random player when Baldi is random (-2) or when the chosen actor has left.
            // For example, PickedBaldi 3 with actor 3 gone becomes a random actor.
            if (settings.PickedBaldi == -2 || settings.PickedBaldi >= 0 && room.GetPlayer(settings.PickedBaldi) == null)
                settings.PickedBaldi = players[UnityEngine.Random.Range(0, players.Length)].ActorNumber;
            // The local player sorts first, because false orders before true, so the host is the
            // main player unless the host is Baldi. In that case it is the next player in list
            // order.
            int main = players.OrderBy(p => !p.IsLocal).First(p => p.ActorNumber != settings.PickedBaldi).ActorNumber;
            // JoinInProgress 0 closes the room, so no one can join once the match has started.
            if (settings.JoinInProgress == 0) room.IsOpen = false;
            // Each player gets its own start event, sent only to that actor, with its own Baldi
            // and main flags.
            foreach (Player p in players) SendStart(p, settings, main, null);
            PhotonNetwork.LoadLevel("School");
        }

        public void Escape() => Finish("escaped:");

        public void GameOver() => Finish("captured:");

        public TypedLobby GetLobby() => new TypedLobby(cooperative ? "Cooperative" : "Competitive", LobbyType.Default);

        /// <summary>
        /// Unreliable delivery, unlike Raise, which sends reliably.
        /// </summary>
        public void SendAsUDP(byte code, ReceiverGroup receivers, params object[] data) =>
            PhotonNetwork.RaiseEvent(code, data, new RaiseEventOptions { Receivers = receivers }, SendOptions.SendUnreliable);

        // All runs the call here at once; AllViaServer gets this client's copy back from the room in order.
        public void PUN_Init(string rpc, RpcTarget target, params object[] data)
        {
            // The call array is laid out as [name, args...], which is the layout OnRPC reads, with
            // the name in d[0].
            object[] call = new object[] { rpc }.Concat(data).ToArray();
            if (target == RpcTarget.All) OnRPC(call);
            // With All, the call has already run here, so it goes only to Others. Every target
            // except AllViaServer also goes to Others.
            Raise(10, target == RpcTarget.AllViaServer ? ReceiverGroup.All : ReceiverGroup.Others, null, call);
        }

        // A player's elevator runs for everyone here too; an AI Baldi's already runs on the client that sends it.
        public void SendElevatorEvent(bool up, bool isCooldown) => Raise(6, ReceiverGroup.All, null, up, isCooldown, M.isBaldi);

        /// <summary>
        /// The last flag is always true, because this event is marked as coming from Baldi.
        /// </summary>
        public void SendElevatorEvent_AI(bool up, bool isCooldown) => Raise(6, ReceiverGroup.Others, null, up, isCooldown, true);

        public override void OnConnectedToMaster()
        {
            // On the event room's object, the connection is handed to CountDownSyncing and the
            // menu is skipped.
            if (GetComponent<CountDownSyncing>() is CountDownSyncing syncing) { syncing.C001(); return; }
            Connection connection = FindObjectOfType<Connection>();
            if (!connection) return;
            connection.HasConnected();
            // After an automatic pick, stores the region that Photon connected to.
            if (Connection.Regions[PlayerPrefs.GetInt("Region", 1)] == "") connection.SetBestRegion(PhotonNetwork.CloudRegion);
        }

        public override void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics)
        {
            Connection connection = FindObjectOfType<Connection>();
            // Sums the player counts of every lobby entry with each name; the competitive count is
            // passed first.
            if (connection) connection.UpdateTexts(lobbyStatistics.Where(l => l.Name == "Competitive").Sum(l => l.PlayerCount), lobbyStatistics.Where(l => l.Name == "Cooperative").Sum(l => l.PlayerCount));
        }

        public override void OnJoinedRoom()
        {
            if (GetComponent<CountDownSyncing>() is CountDownSyncing syncing) syncing.C003();
            else ShowWaiting();
        }

        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            // The event room handles its own failure and the menu is left alone.
            if (GetComponent<CountDownSyncing>() is CountDownSyncing syncing) { syncing.C002(); return; }
            FindObjectOfType<Connection>().DisableScreen();
            InputManager.DisplayEvent("Unable to join the room: " + message, Color.red, 5f);
        }

        // The room code was taken: try another.
        public override void OnCreateRoomFailed(short returnCode, string message) => CreateRoom();

        /// <summary>
        /// A later OnPlayerEnteredRoom then treats the room as not started.
        /// </summary>
        public override void OnLeftRoom() => Started = false;

        public override void OnDisconnected(DisconnectCause cause)
        {
            Started = false;
            // The handler is cleared before it is invoked, so a handler that registers a new one
            // for the next disconnect keeps it.
            Action<Exception, DisconnectCause> action = DisconnectAction ?? ((e, c) => { InputManager.DisplayException(e, 10f); SceneManager.LoadScene("MM_Disconnected"); });
            DisconnectAction = null;
            action(new Exception("Disconnected from server (" + cause + ")"), cause);
        }

        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            Room room = PhotonNetwork.CurrentRoom;
            ShowWaiting();
            if (Started)
            {
                // A player joining a running match plays only if the host allows it and nobody has escaped yet.
                CapturedPeople[newPlayer.ActorNumber] = M.CurrentSettings.JoinInProgress <= 1 || M.gc.exitsReached > 0;
                // main -1 matches no actor, so the newcomer is never the main player; it gets the
                // current match state as JSON.
                if (PhotonNetwork.IsMasterClient) SendStart(newPlayer, M.CurrentSettings, -1, InProgress());
                MiniMessage(ClientHandle.GenerateRandomJoinMessage(newPlayer.NickName), Color.green);
            }
            else if (PhotonNetwork.IsMasterClient && room.IsVisible && room.PlayerCount >= room.MaxPlayers) StartPreGame();
        }

        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            ShowWaiting();
            if (!Started) return;
            // The model is found by user id, which rooms publish through PublishUserId.
            GameObject model = Model(otherPlayer.UserId);
            if (model) { LoggedModels.Remove(model); Destroy(model); }
            CapturedPeople.Remove(otherPlayer.ActorNumber);
            MiniMessage(ClientHandle.GenerateRandomLeaveMessage(otherPlayer.NickName), Color.gray);
            // In a match with more than two players, the host ends it when everyone still tracked
            // is out. This includes the case where the leaving player was the last one still
            // playing.
            if (PhotonNetwork.IsMasterClient && M.HasMoreThan2Players && !CapturedPeople.ContainsValue(false)) SendAction("end");
        }

        public void OnEvent(EventData photonEvent)
        {
            // For code 8, CustomData is a float[]. That is not an object[], so d is null and the
            // case reads CustomData directly.
            object[] d = photonEvent.CustomData as object[];
            switch (photonEvent.Code)
            {
                case 1: ClientHandle.PlayerMovement((float[])d[0], (float[])d[1]); break;
                case 2: ClientHandle.NPCMovement((string)d[0], (float[])d[1], (float[])d[2]); break;
                // Uses the sender's actor number and the user id in d[1]; the nickname in d[0] is
                // not read.
                case 3: MoveModel(photonEvent.Sender, (string)d[1], ToVector(d[2]), ToVector(d[3])); break;
                case 4: OnStart(d); break;
                case 5: OnPlayerSeen(photonEvent.Sender, (string)d[0], ToVector(d[1])); break;
                case 6: ClientHandle.OnElevatorEventFromPlayer((bool)d[0], (bool)d[1], (bool)d[2]); break;
                case 8: ClientHandle.OnAlarm((float[])photonEvent.CustomData); break;
                case 9: ClientHandle.OnTick((int)d[0], (float[])d[1]); break;
                case 10: OnRPC(d); break;
            }
        }

        private void OnRPC(object[] d)
        {
            switch ((string)d[0])
            {
                case "PUN_PlayAudio": ClientHandle.PlaySound((string)d[1], (string)d[2]); break;
                // Every client receives it, but only the actor named in d[1] starts jumping.
                case "PUN_StartJumprope": if ((int)d[1] == PhotonNetwork.LocalPlayer.ActorNumber) M.player.ActivateJumpRope(); break;
                case "PUN_EndJumprope": FindObjectOfType<PlaytimeScript>().playCool = 15f; break;
                case "PUN_RandomEvent": ClientHandle.OnRandomEvent((int)d[1]); break;
                // The character is found by its object name, which is passed in d[1].
                case "StateCharacterSet": GameObject.Find((string)d[1]).GetComponent<DrReflex>().MP_CharacterState((int)d[2]); break;
                case "PUN_Action": ClientHandle.ReceiveAction((string)d[1], (string)d[2], (string)d[3]); break;
                case "PUN_Message": ClientHandle.MessageReceive((string)d[1], (string)d[2]); break;
                case "ItemDropped": M.gc.Drop((int)d[1], ToVector(d[2]), false); break;
            }
        }

        private void OnStart(object[] d)
        {
            var settings = JsonUtility.FromJson<MultiplayerManager.GameSettings>((string)d[3]);
            // The join-in-progress state is stored only when the sender included it, as it does
            // for late joiners.
            if (d[4] is string progress) MultiplayerManager.inProgressEvent = JsonUtility.FromJson<InProgressEvent>(progress);
            CurrentActor_Baldi = settings.PickedBaldi;
            CapturedPeople.Clear();
            // Everyone except Baldi starts as still playing (false).
            foreach (Player p in PhotonNetwork.PlayerList)
                if (p.ActorNumber != settings.PickedBaldi) CapturedPeople[p.ActorNumber] = false;
            NoCapturedPlayersLeft = false;
            ClientHandle.StartGame((bool)d[0], (string)d[1], (bool)d[2], settings);
            // Must be set before ActivateInSchool, which does nothing until the match has started.
            Started = true;
            ActivateInSchool();
        }

        /// <summary>
        /// Covers the case where the start event arrives before the School scene has loaded.
        /// </summary>
        private void OnSceneChanged(Scene from, Scene to) => ActivateInSchool();

        private void ActivateInSchool()
        {
            // Needs all three: a started match, the School scene active and its game controller
            // present.
            if (Started && SceneManager.GetActiveScene().name == "School" && FindObjectOfType<GameControllerScript>()) M.Activate();
        }

        private void SendStart(Player player, MultiplayerManager.GameSettings settings, int main, string progress)
        {
            // The receiver is listed first, because OrderBy puts false before true. With players
            // A, B and C and receiver B, this gives "B,<device>|A,<device>|C,<device>", and a
            // missing device property becomes "null".
            string users = string.Join("|", PhotonNetwork.PlayerList.OrderBy(p => p != player).Select(p => p.NickName + "," + (p.CustomProperties["device"] ?? "null")));
            // Payload order: isBaldi, users, isMain, settings JSON, progress, matching the d[0] to
            // d[4] that OnStart reads.
            Raise(4, ReceiverGroup.All, new[] { player.ActorNumber }, player.ActorNumber == settings.PickedBaldi, users, player.ActorNumber == main, JsonUtility.ToJson(settings), progress);
        }

        // The state a player joining a running match needs: notebooks, exits and the items already taken.
        private string InProgress()
        {
            NotebookScript[] notebooks = FindObjectOfType<FogScript>().OrderOfNotebooks;
            // Items already taken are the pickups now inactive, found with includeInactive. Each
            // one is stored by name and by x and z rounded to whole units.
            IEnumerable<string> taken = FindObjectsOfType<PickupScript>(true).Where(p => !p.gameObject.activeSelf).Select(p => JsonUtility.ToJson(new InProgressItem
                { Name = p.name, Position = new[] { Mathf.RoundToInt(p.transform.position.x), Mathf.RoundToInt(p.transform.position.z) } }));
            return JsonUtility.ToJson(new InProgressEvent
            {
                Notebooks = M.gc.notebooks,
                Exits = M.gc.exitsReached,
                NotebooksCollected = notebooks.Select(n => !n.isUp).ToArray(),
                NotebooksTimers = notebooks.Select(n => n.respawnTime).ToArray(),
                DisabledItems = "[" + string.Join(",", taken) + "]"
            });
        }

        // This player is out (escaped or caught); the last one out ends the match.
        private void Finish(string action)
        {
            int me = PhotonNetwork.LocalPlayer.ActorNumber;
            // A player who is already out can't finish twice.
            if (CapturedPeople.TryGetValue(me, out bool done) && done) return;
            CapturedPeople[me] = true;
            SendAction(action + me);
            // For example, with players 2 and 3: 2 caught gives {2:true, 3:false} and the method
            // returns. When 3 is caught too, every value is true and the match ends.
            if (CapturedPeople.ContainsValue(false)) return;
            NoCapturedPlayersLeft = true;
            // With two players an escape ends the match through ExitTriggerScript.
            if (action == "captured:") SendAction("captured.end");
            else if (M.HasMoreThan2Players) SendAction("end");
        }

        /// <summary>
        /// AllViaServer makes this client receive its own action through the room, in the same
        /// order as everyone else.
        /// </summary>
        private void SendAction(string action) =>
            PUN_Init("PUN_Action", RpcTarget.AllViaServer, action, PhotonNetwork.LocalPlayer.UserId, PhotonNetwork.NickName);

        private void MoveModel(int actor, string userId, Vector3 position, Vector3 rotation)
        {
            GameObject model = Model(userId);
            if (!model)
            {
                // No model is made for a player who is already out, but an existing model still
                // moves.
                if (CapturedPeople.TryGetValue(actor, out bool done) && done) return;
                model = NewModel(actor, userId, position);
            }
            AnimationOnWalk walk = model.GetComponent<AnimationOnWalk>();
            walk.UpdatePos(position, Quaternion.Euler(rotation));
            walk.Moving();
        }

        /// <summary>
        /// The m check skips destroyed models that are still in the list.
        /// </summary>
        private GameObject Model(string userId) => LoggedModels.Find(m => m && m.name == "EMP_" + userId);

        // A copy of the player's own body (child 1, as the Baldi player's view of the other player uses) in that player's avatar.
        private GameObject NewModel(int actor, string userId, Vector3 position)
        {
            var model = new GameObject("EMP_" + userId);
            model.transform.position = position;
            Transform own = M.player.transform;
            // With fewer than two children, the model gets an empty body with nothing to copy.
            GameObject body = own.childCount > 1 ? Instantiate(own.GetChild(1).gameObject, model.transform) : new GameObject("Model");
            body.transform.SetParent(model.transform, false);
            // Activates the copy whatever state the source child was in.
            body.SetActive(true);
            // The avatar property is six strings: five part names and the cosmetic number, in the
            // order SetProperties writes them.
            if (PhotonNetwork.CurrentRoom.GetPlayer(actor)?.CustomProperties["avatar"] is string[] a && body.GetComponent<PlayerAvatarApplier>() is PlayerAvatarApplier avatar)
            {
                avatar.Set(a[0], a[1], a[2], a[3], a[4]);
                avatar.SetAccessory(int.Parse(a[5]));
            }
            // Reuses the body's Animator when it has one and otherwise adds a new one.
            model.AddComponent<AnimationOnWalk>().anim = body.GetComponent<Animator>() ?? body.AddComponent<Animator>();
            LoggedModels.Add(model);
            return model;
        }

        // Mrs Pomp heads for the spot; Doctor Reflex takes the player seen (with two players, this client's player object).
        private void OnPlayerSeen(int actor, string npc, Vector3 position)
        {
            GameObject found = GameObject.Find(npc);
            if (!found) return;
            if (found.GetComponent<Pomp>() is Pomp pomp) { pomp.TargetAnotherPlayer(position); return; }
            // Nothing is targeted when the actor's model does not exist yet.
            Transform seen = actor == PhotonNetwork.LocalPlayer.ActorNumber || !M.HasMoreThan2Players ? M.player.transform : Model(PhotonNetwork.CurrentRoom.GetPlayer(actor)?.UserId)?.transform;
            if (seen && found.GetComponent<DrReflex>() is DrReflex reflex) reflex.TargetAnotherPlayer(seen, M.isMainPlayer);
        }

        private void SetProperties()
        {
            // Order: Arms, Torso, Legs, Body, Hair, then the cosmetic index as text, which
            // NewModel reads as a[0] to a[5].
            string[] avatar = "Arms Torso Legs Body Hair".Split(' ').Select(part => Settings.GetString("Avatar_" + part)).Append(Settings.GetInt("Avatar_Cosmetic").ToString()).ToArray();
            PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable
            {
                { "tag", AccountManager.UserTag }, { "device", Platforms.CurrentDevice.currentPlatform.ToString().ToLower() }, { "avatar", avatar }
            });
        }

        private void ShowWaiting()
        {
            Room room = PhotonNetwork.CurrentRoom;
            // Shown only before a match starts and while the connection menu exists.
            if (!Started && FindObjectOfType<Connection>()) Connection.SetStatus("Waiting for players (" + room.PlayerCount + "/" + room.MaxPlayers + ")");
        }

        private void MiniMessage(string message, Color color)
        {
            // Shown only in the school, where the game controller exists.
            if (M.gc) M.CreateMiniMessage(message, color);
        }

        private static Vector3 ToVector(object value)
        {
            // Expects an array of at least three floats: x, y and z.
            float[] f = (float[])value;
            return new Vector3(f[0], f[1], f[2]);
        }

        /// <summary>
        /// Sends reliably. When actors is given, as in SendStart, only those actors receive the
        /// event.
        /// </summary>
        private static void Raise(byte code, ReceiverGroup receivers, int[] actors, params object[] data) =>
            PhotonNetwork.RaiseEvent(code, data, new RaiseEventOptions { Receivers = receivers, TargetActors = actors }, SendOptions.SendReliable);

        /// <summary>
        /// Join-in-progress state, written by InProgress and read by OnStart into
        /// MultiplayerManager.inProgressEvent.
        /// </summary>
        [Serializable]
        public class InProgressEvent
        {
            public int Notebooks;
            public int Exits;
            public bool[] NotebooksCollected;
            public float[] NotebooksTimers;
            public string DisabledItems;
        }

        [Serializable]
        public class InProgressItem
        {
            public string Name;
            public int[] Position;
        }
    }
}
