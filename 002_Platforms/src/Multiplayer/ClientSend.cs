/*
 * Static helpers that turn local game actions into Photon messages through
 * MultiplayerManager.instance.client, which must already exist when any of them is called.
 * Frequent data, such as player and NPC movement, goes through SendAsUDP with a numeric code.
 * One-off actions go to PUN_Init with an RPC name and an RpcTarget. Alarm and timer ticks are
 * raised directly as reliable Photon events to the other players, except the one whose actor
 * number is CurrentActor_Baldi. No state is kept here; vectors travel as float arrays from
 * ToFloat, or as invariant-culture text for BSODA.
 */
using System.Collections.Generic;
using System.Linq;
using SchoolSaves;
using UnityEngine;
using ExitGames.Client.Photon;
using System.Globalization;
using Photon.Pun;
using Photon.Realtime;

namespace Multiplayer
{
    public static class ClientSend
    {
        public static void WelcomeReceived()
        {
        }

        public static void PlayerMovement(Vector3 Movement, Vector3 Rotation)
        {
            // When HasMoreThan2Players is true, each packet uses code 3 and also carries the
            // sender's nickname and user id. Otherwise code 1 sends only the two vectors.
            if (MultiplayerManager.instance.HasMoreThan2Players)
            {
                MultiplayerManager.instance.client.SendAsUDP(3, ReceiverGroup.Others, PhotonNetwork.NickName, PhotonNetwork.LocalPlayer.UserId, Movement.ToFloat(), Rotation.ToFloat());
                return;
            }
            MultiplayerManager.instance.client.SendAsUDP(1, ReceiverGroup.Others, Movement.ToFloat(), Rotation.ToFloat());
        }

        public static void NPCMovement(string name, Vector3 Movement, Vector3 Rotation)
        {
            // NPCs are identified by their name string and sent with code 2.
            MultiplayerManager.instance.client.SendAsUDP(2, ReceiverGroup.Others, name, Movement.ToFloat(), Rotation.ToFloat());
        }

        public static void NPCRotation(string name, Quaternion Movement) //Not used
        {
        }

        public static void PlaySoundClip(string name, string soundName)
        {
            MultiplayerManager.instance.client.PUN_Init("PUN_PlayAudio", RpcTarget.Others, name, soundName);
        }

        public static void StartJumpropeEvent()
        {
            // RpcTarget.All also runs the call on the sender, and the starter's actor number goes
            // with it.
            MultiplayerManager.instance.client.PUN_Init("PUN_StartJumprope", RpcTarget.All, PhotonNetwork.LocalPlayer.ActorNumber);
        }

        public static void EndJumpropeEvent(bool CutRope)
        {
            MultiplayerManager.instance.client.PUN_Init("PUN_EndJumprope", RpcTarget.All, CutRope);
        }

        public static void RandomEvent(int EventID)
        {
            // AllViaServer routes even the sender's own copy through the server, so every client,
            // the sender included, gets the event in the same order.
            MultiplayerManager.instance.client.PUN_Init("PUN_RandomEvent", RpcTarget.AllViaServer, EventID);
        }

        public static void SendCharacterState(string name, int State)
        {
            MultiplayerManager.instance.client.PUN_Init("StateCharacterSet", RpcTarget.Others, name, State);
        }

        public static void SendElevatorEventFromPlayer(bool Up, bool IsCooldown)
        {
            MultiplayerManager.instance.client.SendElevatorEvent(Up, IsCooldown);
        }

        public static void SendElevatorEventAI(bool Up, bool IsCooldown)
        {
            MultiplayerManager.instance.client.SendElevatorEvent_AI(Up, IsCooldown);
        }

        public static void SendActionToOtherPlayer(string action)
        {
            // The action is tagged with the sender's user id and nickname so receivers can
            // attribute it.
            MultiplayerManager.instance.client.PUN_Init("PUN_Action", RpcTarget.Others, action, PhotonNetwork.LocalPlayer.UserId, PhotonNetwork.NickName);
        }

        public static void DropItem(int ItemId, float[] Position)
        {
            if (MultiplayerManager.instance.CurrentSettings.AllowPerPlayerPickups) // Per PLayer pickups dont allow item dropping
                return;

            MultiplayerManager.instance.client.PUN_Init("ItemDropped", RpcTarget.Others, ItemId, Position);
        }

        public static void SendAction(string action)
        {
        }

        public static void BSODA(float[] Position, float[] Rotation)
        {
            // InvariantCulture always writes '.' as the decimal point, so commas act only as
            // separators. For example, position (1.5, 0, -2) gives "1.5,0,-2". Both arrays need at
            // least three entries.
            string VectorString = 
                Position[0].ToString(CultureInfo.InvariantCulture) + "," + 
                Position[1].ToString(CultureInfo.InvariantCulture) + "," + 
                Position[2].ToString(CultureInfo.InvariantCulture);
            string Rotation_ = 
                Rotation[0].ToString(CultureInfo.InvariantCulture) + "," + 
                Rotation[1].ToString(CultureInfo.InvariantCulture) + "," + 
                Rotation[2].ToString(CultureInfo.InvariantCulture);
            // Unlike SendActionToOtherPlayer, this goes AllViaServer, so the thrower receives the
            // same "bsoda:position:rotation" action as everyone else.
            MultiplayerManager.instance.client.PUN_Init("PUN_Action", RpcTarget.AllViaServer, "bsoda:" + VectorString + ":" + Rotation_, PhotonNetwork.LocalPlayer.UserId, PhotonNetwork.NickName);
        }

        public static void MessageSend(string message)
        {
            // The account username wins when an account session id is set. Otherwise the Photon
            // nickname is used when connected, or "Player" when not.
            string name = PhotonNetwork.IsConnected ? PhotonNetwork.NickName : "Player";

            if (AccountManager.hasInstance() && !string.IsNullOrEmpty(AccountManager.getSessionId()))
            {
                name = AccountManager.getUsername();
            }
            MultiplayerManager.instance.client.PUN_Init("PUN_Message", RpcTarget.AllViaServer, name, message);
        }

        public static void SetAlarm(Vector3 Position)
        {
            float[] Data = Position.ToFloat();
            // Builds the target list from the other players minus CurrentActor_Baldi. For example,
            // others 2, 3 and 4 with CurrentActor_Baldi 3 give [2, 4].
            List<int> Receivers = new List<int>();

            foreach (Player p in PhotonNetwork.PlayerListOthers)
            {
                if (MultiplayerManager.instance.client.CurrentActor_Baldi != p.ActorNumber)
                    Receivers.Add(p.ActorNumber);
            }
            // Photon sends to TargetActors when it is set, so the filtered list decides who gets
            // event 8.
            RaiseEventOptions RaiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.Others, TargetActors = Receivers.ToArray() };
            PhotonNetwork.RaiseEvent(8, Data, RaiseEventOptions, SendOptions.SendReliable);
        }

        public static void Tick(int Seconds, Vector3 Position)
        {
            // The payload is an object array holding the seconds first and the position float
            // array second. Targets are filtered the same way as in SetAlarm.
            object[] SecondsAndVector3 = { Seconds, Position.ToFloat() };

            List<int> Receivers = new List<int>();

            foreach (Player p in PhotonNetwork.PlayerListOthers)
            {
                if (MultiplayerManager.instance.client.CurrentActor_Baldi != p.ActorNumber)
                    Receivers.Add(p.ActorNumber);
            }
            RaiseEventOptions RaiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.Others, TargetActors = Receivers.ToArray() };
            PhotonNetwork.RaiseEvent(9, SecondsAndVector3, RaiseEventOptions, SendOptions.SendReliable);
        }
    }
}
