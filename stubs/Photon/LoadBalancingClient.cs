// Stand-in for Photon Realtime's client state, settings and callback interfaces (the work is done by PhotonNetwork).
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public enum ClientState { PeerCreated, ConnectingToMasterServer, ConnectedToMasterServer, JoiningLobby, JoinedLobby, Joining, Joined, Leaving, Disconnecting, Disconnected }
    public enum DisconnectCause { None, Exception, DisconnectByClientLogic }

    public class AppSettings
    {
        public string AppIdRealtime = "";
        public string FixedRegion;
    }

    public class LoadBalancingClient
    {
        public ClientState State { get; internal set; } = ClientState.PeerCreated;
        public string CloudRegion { get; internal set; }
        public Player LocalPlayer { get; } = new Player("", true);
        public Room CurrentRoom { get; internal set; }
        public TypedLobby CurrentLobby { get; internal set; }
        public bool EnableLobbyStatistics;
        public bool IsConnected => State != ClientState.PeerCreated && State != ClientState.Disconnected && State != ClientState.ConnectingToMasterServer;
        public bool IsConnectedAndReady => State == ClientState.ConnectedToMasterServer || State == ClientState.JoinedLobby || State == ClientState.Joined;
        public void Disconnect(DisconnectCause cause = DisconnectCause.DisconnectByClientLogic) => PhotonNetwork.Drop(cause);
    }

    /// <summary>
    /// Photon's version also has OnRegionListReceived and the custom-authentication callbacks,
    /// which this stub leaves out.
    /// </summary>
    public interface IConnectionCallbacks
    {
        void OnConnected();
        void OnConnectedToMaster();
        void OnDisconnected(DisconnectCause cause);
    }

    /// <summary>
    /// Photon's ILobbyCallbacks also has OnLeftLobby and OnRoomListUpdate, which are absent here.
    /// </summary>
    public interface ILobbyCallbacks
    {
        void OnJoinedLobby();
        void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics);
    }

    public interface IMatchmakingCallbacks
    {
        void OnCreatedRoom();
        void OnCreateRoomFailed(short returnCode, string message);
        void OnJoinedRoom();
        void OnJoinRoomFailed(short returnCode, string message);
        void OnJoinRandomFailed(short returnCode, string message);
        void OnLeftRoom();
    }

    /// <summary>
    /// Photon's version also has OnRoomPropertiesUpdate, which this stub leaves out.
    /// </summary>
    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
        void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps);
        void OnMasterClientSwitched(Player newMasterClient);
    }

    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}
