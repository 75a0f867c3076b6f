// Stand-in for PUN 2's PhotonHandler (the kept object that runs the network each frame) and MonoBehaviourPunCallbacks.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonHandler : MonoBehaviour
    {
        static PhotonHandler instance;

        public static bool InitializeHandler { get => instance != null; set { if (value) Ensure(); } }

        internal static void Ensure()
        {
            if (instance != null) return;
            var go = new GameObject("PhotonMono");
            instance = go.AddComponent<PhotonHandler>();
            DontDestroyOnLoad(go);
        }

        /// <summary>
        /// Only runs PhotonNetwork's queued answers, where PUN's handler also sends and receives
        /// network traffic.
        /// </summary>
        private void Update() => PhotonNetwork.Tick();
    }

    /// <summary>
    /// PUN's class also implements IWebRpcCallback and IErrorInfoCallback, so it has more
    /// overridable callbacks than these.
    /// </summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviour, IConnectionCallbacks, ILobbyCallbacks, IMatchmakingCallbacks, IInRoomCallbacks
    {
        public virtual void OnEnable() => PhotonNetwork.AddCallbackTarget(this);
        public virtual void OnDisable() => PhotonNetwork.RemoveCallbackTarget(this);
        public virtual void OnConnected() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }
}
