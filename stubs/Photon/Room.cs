// Stand-in for Photon Realtime's rooms and players, room options, lobbies and event options.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public enum ReceiverGroup { Others, All, MasterClient }
    public enum LobbyType : byte { Default }
    public enum MatchmakingMode : byte { FillRoom, SerialMatching, RandomMatching }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
        public int[] TargetActors;
    }

    public class TypedLobby
    {
        public string Name;
        public LobbyType Type;
        public static readonly TypedLobby Default = new TypedLobby("", LobbyType.Default);
        public TypedLobby(string name, LobbyType type) { Name = name ?? ""; Type = type; }
    }

    public class TypedLobbyInfo : TypedLobby
    {
        public int PlayerCount, RoomCount;
        public TypedLobbyInfo(string name) : base(name, LobbyType.Default) { }
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        public bool IsVisible = true, IsOpen = true, PublishUserId;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }

    public class Player
    {
        internal Room room;
        internal string userId;
        public int ActorNumber { get; internal set; } = -1;
        public string NickName { get; set; }
        public string UserId => IsLocal || room == null || room.PublishUserId ? userId : null;
        public bool IsLocal { get; }
        public bool IsMasterClient => room != null && room.MasterClientId == ActorNumber;
        public Hashtable CustomProperties { get; set; } = new Hashtable();

        internal Player(string nickName, bool isLocal) { NickName = nickName; IsLocal = isLocal; }

        /// <summary>
        /// Here the expectedValues check runs against this local copy, and the change is stored and
        /// announced at once. In Photon the server does that check and can refuse the change, which
        /// then never reaches CustomProperties.
        /// </summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0) return false;
            if (expectedValues != null && expectedValues.Any(e => !Equals(CustomProperties[e.Key], e.Value))) return false;
            foreach (var p in propertiesToSet)
                if (p.Value == null) CustomProperties.Remove(p.Key); else CustomProperties[p.Key] = p.Value;
            PhotonNetwork.PropertiesChanged(this, propertiesToSet);
            return true;
        }
    }

    public class Room
    {
        internal readonly string Lobby;
        internal readonly string[] LobbyProperties;
        internal string Scene;
        int nextActor = 1;
        public string Name { get; }
        public int MaxPlayers { get; set; }
        public bool IsOpen { get; set; }
        public bool IsVisible { get; set; }
        public bool PublishUserId { get; }
        public int PlayerCount => Players.Count;
        public int MasterClientId { get; internal set; }
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public Hashtable CustomProperties { get; } = new Hashtable();

        internal Room(string name, RoomOptions o, string lobby)
        {
            Name = name; Lobby = lobby;
            MaxPlayers = o.MaxPlayers; IsOpen = o.IsOpen; IsVisible = o.IsVisible; PublishUserId = o.PublishUserId;
            LobbyProperties = o.CustomRoomPropertiesForLobby ?? new string[0];
            if (o.CustomRoomProperties != null) foreach (var p in o.CustomRoomProperties) CustomProperties[p.Key] = p.Value;
        }

        internal bool IsFull => MaxPlayers > 0 && PlayerCount >= MaxPlayers;

        internal Player Add(Player p)
        {
            p.ActorNumber = nextActor++;
            p.room = this;
            Players[p.ActorNumber] = p;
            if (MasterClientId == 0) MasterClientId = p.ActorNumber;
            return p;
        }

        public Player GetPlayer(int id, bool findMaster = false) => Players.TryGetValue(findMaster && id == 0 ? MasterClientId : id, out Player p) ? p : null;
    }
}
