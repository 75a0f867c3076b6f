// Stand-in for PUN 2's PhotonNetwork: an in-process cloud of rooms where this process is the only real client.
// Operations answer at the next frame through PhotonHandler; other players exist only as the Simulate* members make them.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    /// <summary>
    /// Only three of PUN's targets: MasterClient and the buffered ones, such as AllBuffered, are
    /// left out.
    /// </summary>
    public enum RpcTarget { All, Others, AllViaServer }

    public class ServerSettings : ScriptableObject
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public static class PhotonNetwork
    {
        static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        static readonly List<(int frame, Action act)> queue = new List<(int, Action)>();
        static readonly List<object> targets = new List<object>();
        static AsyncOperation loadOp;
        static string preloaded;
        static int preloadFrame;
        static bool syncScene;

        public static LoadBalancingClient NetworkingClient { get; private set; } = new LoadBalancingClient();
        public static ServerSettings PhotonServerSettings { get; private set; } = new ServerSettings();
        /// <summary>
        /// Only stored, because nothing in this stub reads it, while PUN keeps the connection alive
        /// this many seconds after the app is paused.
        /// </summary>
        public static float KeepAliveInBackground { get; set; } = 60f;
        public static ClientState NetworkClientState => NetworkingClient.State;
        public static bool IsConnected => NetworkingClient.IsConnected;
        public static bool IsConnectedAndReady => NetworkingClient.IsConnectedAndReady;
        public static bool InRoom => NetworkClientState == ClientState.Joined;
        public static Room CurrentRoom => NetworkingClient.CurrentRoom;
        public static Player LocalPlayer => NetworkingClient.LocalPlayer;
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static bool IsMasterClient => CurrentRoom != null && CurrentRoom.MasterClientId == LocalPlayer.ActorNumber;
        public static Player[] PlayerList => CurrentRoom?.Players.Values.OrderBy(p => p.ActorNumber).ToArray() ?? new Player[0];
        public static Player[] PlayerListOthers => PlayerList.Where(p => !p.IsLocal).ToArray();
        public static int CountOfRooms => rooms.Count;
        /// <summary>
        /// Counted from the rooms this process knows plus itself, not from the master server's
        /// statistics as in PUN: two simulated rooms holding three and two others, while connected,
        /// give 5 + 1 = 6.
        /// </summary>
        public static int CountOfPlayers => rooms.Values.Sum(r => r.Players.Values.Count(p => !p.IsLocal)) + (IsConnected ? 1 : 0);
        public static string CloudRegion => IsConnected ? NetworkingClient.CloudRegion : null;
        /// <summary>
        /// Returns the settable Ping value rather than a measured round trip.
        /// </summary>
        public static int GetPing() => Ping;
        /// <summary>Stand-in only: the round trip GetPing answers, in milliseconds.</summary>
        public static int Ping { get; set; } = 30;

        public static bool ConnectUsingSettings()
        {
            string region = PhotonServerSettings.AppSettings.FixedRegion;
            // PUN picks the best region by pinging when FixedRegion is empty, while this stub goes
            // straight to "eu".
            return ConnectToRegion(string.IsNullOrEmpty(region) ? "eu" : region);
        }

        public static bool ConnectToRegion(string region)
        {
            if (NetworkClientState != ClientState.PeerCreated && NetworkClientState != ClientState.Disconnected)
            {
                Debug.LogWarning("ConnectToRegion() failed. Can only connect while disconnected. Current state: " + NetworkClientState);
                return false;
            }
            NetworkingClient.State = ClientState.ConnectingToMasterServer;
            Later(() =>
            {
                if (NetworkClientState != ClientState.ConnectingToMasterServer) return;
                NetworkingClient.CloudRegion = region.ToLowerInvariant();
                LocalPlayer.userId = LocalPlayer.userId ?? Guid.NewGuid().ToString();
                NetworkingClient.State = ClientState.ConnectedToMasterServer;
                Dispatch<IConnectionCallbacks>(t => t.OnConnected());
                Dispatch<IConnectionCallbacks>(t => t.OnConnectedToMaster());
                LobbyStatistics();
            });
            return true;
        }

        public static bool JoinLobby(TypedLobby typedLobby = null)
        {
            if (!OnMaster("JoinLobby")) return false;
            NetworkingClient.State = ClientState.JoiningLobby;
            Later(() =>
            {
                if (NetworkClientState != ClientState.JoiningLobby) return;
                NetworkingClient.CurrentLobby = typedLobby ?? TypedLobby.Default;
                NetworkingClient.State = ClientState.JoinedLobby;
                Dispatch<ILobbyCallbacks>(t => t.OnJoinedLobby());
            });
            return true;
        }

        /// <summary>
        /// expectedUsers is ignored here, while PUN reserves slots for those users.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null, string[] expectedUsers = null)
        {
            string lobby = LobbyName(typedLobby);
            return Join("CreateRoom", () => Create(roomName, roomOptions, lobby, (t, c, m) => t.OnCreateRoomFailed(c, m)));
        }

        public static bool JoinRoom(string roomName, string[] expectedUsers = null) => Join("JoinRoom", () =>
        {
            if (roomName == null || !rooms.TryGetValue(roomName, out Room room)) Fail(32758, "Game does not exist", (t, c, m) => t.OnJoinRoomFailed(c, m));
            else if (!room.IsOpen) Fail(32764, "Game closed", (t, c, m) => t.OnJoinRoomFailed(c, m));
            else if (room.IsFull) Fail(32765, "Game full", (t, c, m) => t.OnJoinRoomFailed(c, m));
            else Enter(room, false);
        });

        /// <summary>
        /// matchingType, sqlLobbyFilter and expectedUsers are ignored, so whatever the mode, the
        /// first open, visible, non-full, non-empty room in the lobby that matches is taken.
        /// </summary>
        public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties = null, int expectedMaxPlayers = 0, MatchmakingMode matchingType = MatchmakingMode.FillRoom,
            TypedLobby typedLobby = null, string sqlLobbyFilter = null, string[] expectedUsers = null)
        {
            string lobby = LobbyName(typedLobby);
            return Join("JoinRandomRoom", () =>
            {
                Room room = FindRandom(expectedCustomRoomProperties, expectedMaxPlayers, lobby);
                if (room == null) Fail(32760, "No match found", (t, c, m) => t.OnJoinRandomFailed(c, m));
                else Enter(room, false);
            });
        }

        public static bool JoinRandomOrCreateRoom(Hashtable expectedCustomRoomProperties = null, int expectedMaxPlayers = 0, MatchmakingMode matchingType = MatchmakingMode.FillRoom,
            TypedLobby typedLobby = null, string sqlLobbyFilter = null, string roomName = null, RoomOptions roomOptions = null, string[] expectedUsers = null)
        {
            string lobby = LobbyName(typedLobby);
            return Join("JoinRandomOrCreateRoom", () =>
            {
                Room room = FindRandom(expectedCustomRoomProperties, expectedMaxPlayers, lobby);
                if (room != null) Enter(room, false);
                else Create(roomName, roomOptions, lobby, (t, c, m) => t.OnJoinRandomFailed(c, m));
            });
        }

        /// <summary>
        /// becomeInactive is ignored, so the player is always removed, where PUN can keep an
        /// inactive player for the room's PlayerTtl.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (!InRoom) { Debug.LogWarning("LeaveRoom() failed. Not in a room. Current state: " + NetworkClientState); return false; }
            NetworkingClient.State = ClientState.Leaving;
            Later(() =>
            {
                if (NetworkClientState != ClientState.Leaving) return;
                Exit();
                NetworkingClient.State = ClientState.ConnectedToMasterServer;
                Dispatch<IMatchmakingCallbacks>(t => t.OnLeftRoom());
                Dispatch<IConnectionCallbacks>(t => t.OnConnectedToMaster());
                LobbyStatistics();
            });
            return true;
        }

        public static void Disconnect() => Drop(DisconnectCause.DisconnectByClientLogic);

        internal static void Drop(DisconnectCause cause)
        {
            if (NetworkClientState == ClientState.PeerCreated || NetworkClientState == ClientState.Disconnected || NetworkClientState == ClientState.Disconnecting) return;
            NetworkingClient.State = ClientState.Disconnecting;
            Later(() =>
            {
                Exit();
                NetworkingClient.CurrentLobby = null;
                NetworkingClient.State = ClientState.Disconnected;
                Dispatch<IConnectionCallbacks>(t => t.OnDisconnected(cause));
            });
        }

        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (!InRoom || eventCode >= 200)
            {
                Debug.LogWarning("RaiseEvent(" + eventCode + ") failed. The event is not sent: the client must be in a room and the code below 200.");
                return false;
            }
            RaiseEventOptions o = raiseEventOptions ?? new RaiseEventOptions();
            Room room = CurrentRoom;
            foreach (Player p in PlayerList)
            {
                bool receives = o.TargetActors != null ? o.TargetActors.Contains(p.ActorNumber)
                    : o.Receivers == ReceiverGroup.All || (o.Receivers == ReceiverGroup.Others ? !p.IsLocal : p.IsMasterClient);
                if (!receives) continue;
                var data = new EventData { Code = eventCode, CustomData = eventContent, Sender = LocalPlayer.ActorNumber };
                // Simulated players receive nothing over a network: the event is only logged and
                // handed to SimulatedEventReceived.
                if (!p.IsLocal)
                {
                    Debug.Log("[Photon] " + p.NickName + " (" + p.ActorNumber + ") received event " + eventCode + ": " + Newtonsoft.Json.JsonConvert.SerializeObject(eventContent));
                    SimulatedEventReceived?.Invoke(p, data);
                }
                else Later(() => { if (InRoom && CurrentRoom == room) Dispatch<IOnEventCallback>(t => t.OnEvent(data)); });
            }
            return true;
        }

        public static void AddCallbackTarget(object target)
        {
            if (target != null && !targets.Contains(target)) targets.Add(target);
        }

        public static void RemoveCallbackTarget(object target) => targets.Remove(target);

        public static bool AutomaticallySyncScene
        {
            get => syncScene;
            set { syncScene = value; FollowScene(); }
        }

        public static float LevelLoadingProgress => loadOp == null ? 0f : loadOp.isDone ? 1f : loadOp.progress;

        /// <summary>
        /// Unlike PUN, this does not pause the message queue while loading, and the synced scene is
        /// kept on the Room rather than sent as a room property.
        /// </summary>
        public static void LoadLevel(string levelName)
        {
            if (syncScene && IsMasterClient) CurrentRoom.Scene = levelName;
            loadOp = SceneManager.LoadSceneAsync(levelName);
        }

        public static void PreloadLevel(string levelName)
        {
            preloaded = levelName;
            preloadFrame = Time.frameCount;
        }

        public static float LevelPreLoadingProgress => preloaded != null && Time.frameCount > preloadFrame ? 0.9f : 0f;

        public static void PreloadCleanup() => preloaded = null;

        /// <summary>Stand-in only: another player joins the current room; OnPlayerEnteredRoom is raised at once. Null when not in a room or the room is closed or full.</summary>
        public static Player SimulatePlayerJoin(string nickName)
        {
            Room room = CurrentRoom;
            if (!InRoom || !room.IsOpen || room.IsFull) return null;
            Player p = room.Add(new Player(nickName, false) { userId = Guid.NewGuid().ToString() });
            Dispatch<IInRoomCallbacks>(t => t.OnPlayerEnteredRoom(p));
            return p;
        }

        /// <summary>Stand-in only: that player leaves the current room; OnPlayerLeftRoom (and OnMasterClientSwitched if it was the master) is raised at once.</summary>
        public static void SimulatePlayerLeave(Player player)
        {
            Room room = CurrentRoom;
            if (!InRoom || player == null || player.IsLocal || room.GetPlayer(player.ActorNumber) != player) return;
            Player master = Remove(room, player);
            Dispatch<IInRoomCallbacks>(t => t.OnPlayerLeftRoom(player));
            if (master != null) Dispatch<IInRoomCallbacks>(t => t.OnMasterClientSwitched(master));
        }

        /// <summary>Stand-in only: the player with that actor number leaves the current room.</summary>
        public static void SimulatePlayerLeave(int actorNumber) => SimulatePlayerLeave(CurrentRoom?.GetPlayer(actorNumber));

        /// <summary>Stand-in only: an event sent by that actor reaches this client's IOnEventCallback targets at once.</summary>
        public static void SimulateEvent(byte code, object content, int senderActor) =>
            Dispatch<IOnEventCallback>(t => t.OnEvent(new EventData { Code = code, CustomData = content, Sender = senderActor }));

        /// <summary>Stand-in only: raised when RaiseEvent reaches a simulated player (that player, the event).</summary>
        public static event Action<Player, EventData> SimulatedEventReceived;

        /// <summary>Stand-in only: another client made this room in the cloud, holding simulated players (the first is its master). Null if the name is taken.</summary>
        public static Room SimulateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, params string[] nickNames)
        {
            if (rooms.ContainsKey(roomName)) return null;
            Room room = rooms[roomName] = new Room(roomName, roomOptions ?? new RoomOptions(), (typedLobby ?? TypedLobby.Default).Name);
            foreach (string n in nickNames) room.Add(new Player(n, false) { userId = Guid.NewGuid().ToString() });
            return room;
        }

        /// <summary>Stand-in only: the current room's master, a simulated player, loads a level; this client follows when AutomaticallySyncScene is on.</summary>
        public static void SimulateLoadLevel(string levelName)
        {
            if (CurrentRoom == null) return;
            CurrentRoom.Scene = levelName;
            FollowScene();
        }

        /// <summary>Stand-in only: forgets the connection, every room, callback target and queued answer (for tests).</summary>
        public static void ResetStandIn()
        {
            rooms.Clear(); queue.Clear(); targets.Clear();
            NetworkingClient = new LoadBalancingClient();
            PhotonServerSettings = new ServerSettings();
            KeepAliveInBackground = 60f;
            loadOp = null; preloaded = null; syncScene = false;
            SimulatedEventReceived = null;
        }

        internal static void PropertiesChanged(Player player, Hashtable changed)
        {
            Room room = player.room;
            if (room != null && room == CurrentRoom)
                Later(() => { if (CurrentRoom == room) Dispatch<IInRoomCallbacks>(t => t.OnPlayerPropertiesUpdate(player, changed)); });
        }

        internal static void Tick()
        {
            int now = Time.frameCount;
            while (queue.Count > 0 && queue[0].frame < now)
            {
                Action act = queue[0].act;
                queue.RemoveAt(0);
                act();
            }
        }

        /// <summary>
        /// Answers come on a later frame through Tick, standing in for the server reply PUN would
        /// receive, and Ensure creates the handler whose Update calls Tick.
        /// </summary>
        static void Later(Action act)
        {
            queue.Add((Time.frameCount, act));
            PhotonHandler.Ensure();
        }

        static void Dispatch<T>(Action<T> call)
        {
            foreach (T t in targets.OfType<T>().ToList())
            {
                if (t is UnityEngine.Object o && !o) { targets.Remove(t); continue; }
                try { call(t); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // With EnableLobbyStatistics, a client arriving on the master server hears each lobby's player and room counts.
        static void LobbyStatistics()
        {
            if (!NetworkingClient.EnableLobbyStatistics) return;
            var stats = rooms.Values.GroupBy(r => r.Lobby).Select(g => new TypedLobbyInfo(g.Key) { PlayerCount = g.Sum(r => r.PlayerCount), RoomCount = g.Count() }).ToList();
            Dispatch<ILobbyCallbacks>(t => t.OnLobbyStatisticsUpdate(stats));
        }

        static string LobbyName(TypedLobby typedLobby) => (typedLobby ?? NetworkingClient.CurrentLobby ?? TypedLobby.Default).Name;

        static bool OnMaster(string operation)
        {
            if (NetworkClientState == ClientState.ConnectedToMasterServer || NetworkClientState == ClientState.JoinedLobby) return true;
            Debug.LogError(operation + "() failed. The client must be on the master server for matchmaking. Current state: " + NetworkClientState);
            return false;
        }

        // A matchmaking operation: Joining until the next frame, back to the former state if it fails.
        static bool Join(string operation, Action act)
        {
            if (!OnMaster(operation)) return false;
            ClientState former = NetworkClientState;
            NetworkingClient.State = ClientState.Joining;
            Later(() =>
            {
                if (NetworkClientState != ClientState.Joining) return;
                NetworkingClient.State = former;
                act();
            });
            return true;
        }

        static void Fail(short code, string message, Action<IMatchmakingCallbacks, short, string> callback) =>
            Dispatch<IMatchmakingCallbacks>(t => callback(t, code, message));

        static void Create(string roomName, RoomOptions options, string lobby, Action<IMatchmakingCallbacks, short, string> failed)
        {
            roomName = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            if (rooms.ContainsKey(roomName)) { Fail(32766, "A game with that name already exists", failed); return; }
            Enter(rooms[roomName] = new Room(roomName, options ?? new RoomOptions(), lobby), true);
        }

        static Room FindRandom(Hashtable expected, int maxPlayers, string lobby) =>
            rooms.Values.FirstOrDefault(r => r.Lobby == lobby && r.IsOpen && r.IsVisible && !r.IsFull && r.PlayerCount > 0
                && (maxPlayers <= 0 || r.MaxPlayers == maxPlayers)
                && (expected == null || expected.All(e => r.LobbyProperties.Contains(e.Key as string) && Equals(r.CustomProperties[e.Key], e.Value))));

        static void Enter(Room room, bool created)
        {
            room.Add(LocalPlayer);
            NetworkingClient.CurrentRoom = room;
            NetworkingClient.State = ClientState.Joined;
            if (created) Dispatch<IMatchmakingCallbacks>(t => t.OnCreatedRoom());
            Dispatch<IMatchmakingCallbacks>(t => t.OnJoinedRoom());
            FollowScene();
        }

        static void Exit()
        {
            if (CurrentRoom != null) Remove(CurrentRoom, LocalPlayer);
            LocalPlayer.ActorNumber = -1;
            NetworkingClient.CurrentRoom = null;
        }

        // Takes a player out of a room; an empty room closes. Returns the new master if the master left.
        static Player Remove(Room room, Player player)
        {
            room.Players.Remove(player.ActorNumber);
            player.room = null;
            if (room.PlayerCount == 0) { rooms.Remove(room.Name); return null; }
            if (room.MasterClientId != player.ActorNumber) return null;
            room.MasterClientId = room.Players.Keys.Min();
            return room.Players[room.MasterClientId];
        }

        // With AutomaticallySyncScene, a client that is not the master loads the scene its room's master loaded.
        static void FollowScene()
        {
            Room room = CurrentRoom;
            if (!syncScene || !InRoom || IsMasterClient || room.Scene == null || room.Scene == SceneManager.GetActiveScene().name) return;
            if (loadOp == null || loadOp.isDone) loadOp = SceneManager.LoadSceneAsync(room.Scene);
        }
    }
}
