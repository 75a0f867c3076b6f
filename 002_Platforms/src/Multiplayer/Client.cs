using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace Multiplayer
{
    public class Client : MonoBehaviour
    {
        public static Action<Exception, DisconnectCause> DisconnectAction;
        public static bool NoCapturedPlayersLeft;
        public bool Started;
        public int CurrentActor_Baldi;
        public Dictionary<int, bool> CapturedPeople = new Dictionary<int, bool>();
        public List<GameObject> LoggedModels = new List<GameObject>();

        public void ConnectToMaster(int availability) { }
        public void StartPublicPlay(bool cooperative) { }
        public void CreateRoom() { }
        public void JoinRoom(string code) { }
        public void CancelConnection() { }
        public void SetMaxPlayers(int max) { }
        public void StartPreGame() { }
        public void EventServer_Connect() { }
        public void Escape() { }
        public void GameOver() { }
        public TypedLobby GetLobby() { return null; }
        public void SendAsUDP(byte code, ReceiverGroup receivers, params object[] data) { }
        public void PUN_Init(string rpc, RpcTarget target, params object[] data) { }
        public void SendElevatorEvent(bool up, bool isCooldown) { }
        public void SendElevatorEvent_AI(bool up, bool isCooldown) { }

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
