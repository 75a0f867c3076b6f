/*
 * Applies multiplayer events received from the network to the local Unity scene: chat lines,
 * player and NPC transforms, sounds, random events, alarms, elevator moves and a large family of
 * string-coded actions. StartGame fills MultiplayerManager.instance's player list, role flags and
 * settings, and most other handlers read those values, so it has to run before them. ReceiveAction
 * splits each action on ':' and ',' and parses numbers with the invariant culture, then drives the
 * game controller, NPC scripts and remote player models. Scene objects are found by character
 * name, by "EMP_" model names in the client's LoggedModels, by Photon actor number, or by an index
 * that GetIdFromPosition produces and FindObjectFromId resolves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon;
using TMPro;
using static NoSquareScript;

using Extensions;
using UnityEngine.Audio;
using PitStop;

using SchoolSaves;

using System.Net.Sockets;
using Photon.Pun;
using ExitGames.Client.Photon;
using Photon.Realtime;
using Michsky.MUIP;
using System.Security.AccessControl;
using static PlayerFileManager;
using ExitGames.Client.Photon.StructWrapping;
using static UnityEngine.RuleTile.TilingRuleOutput;
using Transform = UnityEngine.Transform;
using SimpleJSON;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Networking;
using Multiplayer;
using Samples.Whisper;
using System.Net.Http;
using UnityStandardAssets.ImageEffects;

namespace Multiplayer
{
    /// <summary>
    /// Every member of this MonoBehaviour is static, so handlers run without an instance and share
    /// state only through static fields and MultiplayerManager.instance.
    /// </summary>
    public class ClientHandle : MonoBehaviour
    {
        public static void Welcome()
        {

        }
        /// <summary>
        /// Public flag read by the "bsoda:" branch. While it is false, an incoming spray gets its
        /// own 3D sound and is marked as not from self. While it is true, the next spray only
        /// clears it. Nothing in this class sets it to true.
        /// </summary>
        public static bool SentThatBSODA = false;

        public static void MessageReceive(string user, string message)
        {
            // The non-greedy pattern removes each rich-text tag on its own, so "<b>hi</b> there"
            // becomes "hi there". A greedy pattern would drop everything between the first "<" and
            // the last ">".
            string strippedString = Regex.Replace(message, "<.*?>", string.Empty);
            // Only the message text is stripped; the user name goes into the brackets as received.
            string formattedMessage = $"[{user}] {strippedString}";
            // When no chat manager exists in the scene, the message is dropped without any log.
            if (Chat.Manager)
                Chat.Manager.AddMessage(formattedMessage);
        }
        public static void PlayerMovement(float[] position, float[] rotation)
        {
            // Both arrays must hold at least three entries (x, y, z, and Euler angles in degrees);
            // any extra entries are ignored.
            Vector3 Position = new Vector3(position[0], position[1], position[2]);
            // The received values are stored in MP_Position and MP_Rotation on the manager's
            // player object rather than written to its transform here.
            MultiplayerManager.instance.player.MP_Position = Position;
            MultiplayerManager.instance.player.MP_Rotation = Quaternion.Euler(new Vector3(rotation[0], rotation[1], rotation[2]));
        }
        public static void NPCMovement(string name, float[] position, float[] rotation)
        {
            // Works like PlayerMovement but for a named NPC, with the same three-entry requirement
            // on both arrays.
            Vector3 Position = new Vector3(position[0], position[1], position[2]);
            Quaternion Rotation = Quaternion.Euler(new Vector3(rotation[0], rotation[1], rotation[2]));
            // Find only returns active characters, so updates for an NPC whose object is disabled,
            // or whose name is unknown, are silently dropped.
            GameObject npcObject = Find(name);

            if (npcObject == null)
                return;

            // Assumes that every character in the cheating console list carries an NPC component.
            NPC npc = npcObject.GetComponent<NPC>();
            npc.MP_Position = Position;
            npc.MP_Rotation = Rotation;
        }

        /// <summary>
        /// Looks up a character by exact GameObject name in the cheating console's characters list
        /// and returns the first active match. It returns null when the game controller is absent
        /// or no active character has that name.
        /// </summary>
        private static GameObject Find(string name)
        {
            if (MultiplayerManager.instance.gc != null)
            {
                foreach (GameObject character in MultiplayerManager.instance.gc.cheatingConsole.characters)
                {
                    if (character.activeSelf && name == character.name)
                        return character;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses usernamesReceived as "|"-separated "name,device" entries, fills PlayerList and
        /// sets the local role flags from Settings. A PickedBaldi of -1 means an AI Baldi. Example:
        /// "u1,d1|u2,d2" with PickedBaldi -1 becomes "u1,d1|u2,d2|BaldiAI,null". That gives three
        /// entries, a PlayerList of length 3 whose slot 2 is named BaldiAI, isAIBaldi true, isBaldi
        /// false and HasMoreThan2Players true.
        /// </summary>
        public static void StartGame(bool isBaldi, string usernamesReceived, bool HasAdvantagePing, MultiplayerManager.GameSettings Settings)
        {
            try
            {
                // force it to get BaldiAI if he's active.
                if (Settings.PickedBaldi == -1)
                {
                    // The AI entry is appended before the split, so Users.Length counts Baldi.
                    // That count feeds both the array size and HasMoreThan2Players.
                    usernamesReceived += "|BaldiAI,null";
                }
                string[] Users = usernamesReceived.Split('|');
                // The array is sized by the entry count, but only slots 0 and 1 are filled below,
                // plus slot 2 when there are exactly three entries. With four or more entries the
                // later slots stay null.
                MultiplayerManager.instance.PlayerList = new MultiplayerManager.PlayerListItem[Users.Length];
                // A human client can only be Baldi when PickedBaldi is not -1, so isBaldi and
                // isAIBaldi are never both true after this call.
                MultiplayerManager.instance.isBaldi = Settings.PickedBaldi == -1 ? false : isBaldi;
                MultiplayerManager.instance.isAIBaldi = Settings.PickedBaldi == -1;
                // isMainPlayer gates the AI-side reactions in ReceiveAction, such as AI hearing,
                // the principal, Beans apologies and bully timers. Only the client flagged here
                // runs them.
                MultiplayerManager.instance.isMainPlayer = HasAdvantagePing;
                MultiplayerManager.instance.CurrentSettings = Settings;
                MultiplayerManager.PlayerListItem P1 = new MultiplayerManager.PlayerListItem();
                // Entry 0 becomes P1. An entry without a ",device" part throws here, and the catch
                // below disconnects.
                string[] UserInfo = Users[0].Split(',');
                P1.username = UserInfo[0];
                P1.device = UserInfo[1];

                // fetch P1 profile picture
                if (String.IsNullOrEmpty(AccountManager.getUsername()))
                {
                    // With no signed-in local account, P1 gets no picture and no lookup is made.
                    P1.profilePicture = null;
                }
                else if (P1.username == AccountManager.getUsername())
                {
                    // When P1 is the local account, its picture is taken directly. Other names are
                    // passed to AccountManager.GetProfilePicture, unless they start with "<".
                    P1.profilePicture = AccountManager.getProfilePicture();
                }
                else if (!UserInfo[0].StartsWith("<")) // make sure the player doesnt use the custom character
                    AccountManager.GetProfilePicture(UserInfo[0]);



                MultiplayerManager.PlayerListItem P2 = new MultiplayerManager.PlayerListItem();
                // Entry 1 becomes P2. A single entry without the AI suffix throws here.
                UserInfo = Users[1].Split(',');
                P2.username = UserInfo[0];
                P2.device = UserInfo[1];

                // fetch P2 profile picture
                if (!String.IsNullOrEmpty(AccountManager.getUsername()) && P2.username == AccountManager.getUsername())
                {
                    // Unlike P1, an empty local username does not stop P2's name from being passed
                    // to the picture lookup.
                    P2.profilePicture = AccountManager.getProfilePicture();
                }
                else if (!UserInfo[0].StartsWith("<")) // make sure the player doesnt use the custom character
                    AccountManager.GetProfilePicture(UserInfo[0]);

                // With two humans and an AI Baldi there are already three entries, so this is true
                // before the override below.
                MultiplayerManager.instance.HasMoreThan2Players = Users.Length > 2;

                // Baldi is always a dude with a name, not null!
                if (Settings.PickedBaldi == -1)
                {
                    // Example: "u1,d1" alone plus the AI entry gives two entries. Users.Length > 2
                    // is false, and this line sets the flag to true anyway.
                    MultiplayerManager.instance.HasMoreThan2Players = true;
                }

                // Slot 2 gets only a username; its device and picture stay at their defaults.
                if (Users.Length == 3)
                {
                    MultiplayerManager.PlayerListItem P3 = new MultiplayerManager.PlayerListItem();
                    UserInfo = Users[2].Split(',');
                    P3.username = UserInfo[0];
                    MultiplayerManager.instance.PlayerList[2] = new MultiplayerManager.PlayerListItem()
                    {
                        username = UserInfo[0].ToString()
                    };
                }

                // P1 and P2 are stored last, so if an earlier step throws, slots 0 and 1 remain
                // null.
                MultiplayerManager.instance.PlayerList[0] = P1;
                MultiplayerManager.instance.PlayerList[1] = P2;
            }
            catch (Exception ex)
            {
                // Any failure disconnects Photon with DisconnectCause.Exception, then rethrows the
                // original exception to the caller.
                PhotonNetwork.NetworkingClient.Disconnect(DisconnectCause.Exception);
                throw;
            }
        }

        /// <summary>
        /// Remote player models live in the client's LoggedModels and are named "EMP_" plus an
        /// identifier; callers here pass Photon UserIds. The method returns the first non-null
        /// match, or null when none exists.
        /// </summary>
        private static GameObject FindPlayer(string name)
        {
            foreach (var items in MultiplayerManager.instance.client.LoggedModels)
            {
                if (items != null && items.name == "EMP_" + name)
                {
                    return items;
                }
            }
            return null;
        }

        /// <summary>
        /// objectName selects the emitting object and soundName the clip. "CRUNCH" is a special
        /// objectName: in that case soundName carries the target player's identifier.
        /// </summary>
        public static void PlaySound(string objectName, string soundName) // SoundFX
        {

            // crunch time
            if (objectName == "CRUNCH")
            {
                // With more than two PlayerList entries, the crunch is placed at that remote
                // player's model. Otherwise it is placed at the manager's player transform. If no
                // model is found, execution falls through to the generic lookup with objectName
                // "CRUNCH".
                Transform playerPos = MultiplayerManager.instance.PlayerList.Length > 2 ? FindPlayer(soundName)?.transform : MultiplayerManager.instance.player.transform;
                if (playerPos != null)
                {
                    // A temporary spatial source is used: linear falloff from 5 to 50 units, no
                    // doppler, routed to the SFX mixer group when InputManager exists. It is
                    // destroyed once the crunch clip's length has passed.
                    AudioSource asource = new GameObject("CRUNCH " + playerPos.name).AddComponent<AudioSource>();
                    asource.spatialBlend = 1f;
                    asource.minDistance = 5f;
                    asource.maxDistance = 50f;
                    asource.rolloffMode = AudioRolloffMode.Linear;
                    asource.dopplerLevel = 0f;
                    asource.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ASFX : null;
                    asource.transform.position = playerPos.position;
                    asource.PlayOneShotWC(MultiplayerManager.instance.gc.Crunch);
                    GameObject.Destroy(asource.gameObject, MultiplayerManager.instance.gc.Crunch.length);
                    return;
                }
            }

            // Active cheating-console characters take precedence over any other scene object with
            // the same name. The general GameObject.Find is used only as a fallback.
            GameObject emitter = Find(objectName) ?? GameObject.Find(objectName);
            if (emitter == null)
            {
                Debug.LogWarning($"Attempt to play {soundName} on an non-existing object: {objectName}");
                return;
            }

            // but what if its slap broken!
            if (soundName == "BAL_SlapBroken")
            {
                // A broken slap only switches Baldi's animation and ruler state; no audio is
                // played for it.
                BaldiScript baldi = emitter.GetComponent<BaldiScript>();
                baldi.baldiAnimator.SetTrigger("brokenSlap");
                baldi.IsAnimRulerBroken = true;
                return;
            }

            // Sound names that GetAudio cannot resolve end the call silently. The broken-slap
            // branch above is handled before this check.
            AudioClip sound = MultiplayerManager.GetAudio(soundName);
            if (sound == null)
                return;
            // The ruler-break clip on Baldi plays through his own AudioSource and returns before
            // the anti-hearing check. It is therefore heard even while anti-hearing is active.
            if (soundName == "BAL_Break" && objectName == "Baldi")
            {
                BaldiScript baldi = emitter.GetComponent<BaldiScript>();
                baldi.baldiAnimator.SetTrigger("brokenSlap");
                baldi.IsAnimRulerBroken = true;
                baldi.GetComponent<AudioSource>().PlayOneShotWC(sound);
                return;
            }
            else if (sound.name == "BAL_Slap")
            {
                // A normal slap triggers the slap animation and clears the broken-ruler flag, then
                // falls through to play the clip below.
                BaldiScript baldi = emitter.GetComponent<BaldiScript>();
                baldi.baldiAnimator.SetTrigger("slap");
                baldi.IsAnimRulerBroken = false;
            }

            // A human Baldi under anti-hearing gets no sound from here on. The slap animation
            // above has already been applied by this point.
            if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi && MultiplayerManager.instance.player.baldi.antiHearing)
                return;
            emitter.GetComponent<AudioSource>().PlayOneShotWC(sound);
        }

        public static void OnRandomEvent(int EventID)
        {
            // Only the first RandomEvent in the scene receives the id; scenes without one ignore
            // the event.
            var randomEvent = GameObject.FindObjectOfType<RandomEvent>();
            if (randomEvent == null) return;

            randomEvent.ChooseEvent(EventID);
        }

        /// <summary>
        /// Both alarm handlers forward to the game controller's AlarmClock. OnAlarm passes 0
        /// seconds, while OnTick passes the received count.
        /// </summary>
        public static void OnAlarm(float[] position) => MultiplayerManager.instance.gc.AlarmClock(new Vector3(position[0], position[1], position[2]), 0);

        public static void OnTick(int seconds, float[] position) => MultiplayerManager.instance.gc.AlarmClock(new Vector3(position[0], position[1], position[2]), seconds);

        public static void OnElevatorEventFromPlayer(bool Up, bool IsCooldown, bool IsBaldi)
        {
            // The elevator is looked up by the exact name "Floor 1 Elevator". If no object has
            // that name, the lookup throws before any branch runs.
            var elevator = GameObject.Find("Floor 1 Elevator").GetComponent<ElevatorScript>();

            // Do a basic task.
            if (IsCooldown)
            {
                // On a cooldown event the elevator just runs ElevatorGo in the given direction;
                // the Baldi flag is not consulted.
                elevator.ElevatorGo(Up);
                return;
            }

            // de-cooldown elevator
            if (!IsBaldi)
                elevator.MP_StartElevatorFromPlayer(Up);
            else
                elevator.MP_StartElevatorFromBaldi(Up);
        }

        /// <summary>
        /// Ensures the apple-stun hint is shown once. Nothing in this class resets it, so it stays
        /// set for the rest of the process.
        /// </summary>
        private static bool AppleKnow = false;

        /// <summary>
        /// Exact action names go through the switch, and prefixed actions shaped "name:arg[:arg]"
        /// go through the if chain after it. Every prefix differs from the others, so at most one
        /// branch matches, and a return inside a branch ends the whole call. userId is used to find
        /// the sender's model and in sound-object names and log lines; username is used only in
        /// text.
        /// </summary>
        public static void ReceiveAction(string action, string userId, string username = "")
        {
            switch (action)
            {
                case "apple":
                    if (MultiplayerManager.instance.isBaldi)
                    {
                        // extend animation duration.
                        if (MultiplayerManager.instance.player.baldi.timeToMove < 0f) // catch up with time.
                            MultiplayerManager.instance.player.baldi.timeToMove = 0f;
                        // Both the timer and the slider ceiling are lifted to zero before 19.3 is
                        // added, so a negative leftover cannot shorten the stun. Example: a
                        // timeToMove of -4 becomes 0 and then 19.3, not 15.3.
                        if (MultiplayerManager.instance.player.baldi.baldiSlider.maxValue < 0f)
                            MultiplayerManager.instance.player.baldi.baldiSlider.maxValue = 0f;

                        MultiplayerManager.instance.player.baldi.timeToMove += 19.3f;
                        MultiplayerManager.instance.player.baldi.baldiSlider.maxValue += 19.3f;

                        if (!AppleKnow)
                        {
                            AppleKnow = true;
                            MultiplayerManager.instance.CreateMiniMessage($"You got stunned by an apple", Color.red, 5f);
                        }
                    }
                    else
                    {
                        // On non-Baldi clients, the local player is flagged as eating an apple,
                        // and Baldi's current priority is copied into baldiPriority.
                        MultiplayerManager.instance.player.appleEat = true;
                        MultiplayerManager.instance.player.baldi.baldiPriority = MultiplayerManager.instance.player.baldi.currentPriority;
                    }
                    break;
                case "quarter":
                    if (!MultiplayerManager.instance.isBaldi)
                    {
                        // Each quarter event appends "MP" to the object's name again, so two
                        // events append it twice.
                        MultiplayerManager.instance.gc.quarter.SetActive(true);
                        MultiplayerManager.instance.gc.quarter.name += "MP";
                    }
                    break;
                case "end":
                    // After this assignment, any disconnect callback only logs the exception
                    // instead of running the handler it replaced.
                    Multiplayer.Client.DisconnectAction = (exception, cause) =>
                    {
                        Debug.LogException(exception);
                    };
                    // In games with more than two players the HUD shows a generic line. Otherwise
                    // it names the escaping user in red.
                    if (MultiplayerManager.instance.HasMoreThan2Players)
                    {
                        if (GameObject.FindObjectOfType<HudScreenTextScript>())
                            GameObject.FindObjectOfType<HudScreenTextScript>().ShowHudText(5f, $"No more remaining students.");
                    }
                    else
                    {
                        if (GameObject.FindObjectOfType<HudScreenTextScript>())
                            GameObject.FindObjectOfType<HudScreenTextScript>().ShowHudText(5f, "<color=red>" + username + "</color> has escaped");
                    }

                    // The main menu loads asynchronously, so the steps below still run in the
                    // current scene.
                    SceneManager.LoadSceneAsync("MainMenu");
                    if (GameObject.FindObjectOfType<SpectatingHud>())
                        GameObject.FindObjectOfType<SpectatingHud>().enabled = false;
                    // Only the master client closes the room, which stops new players from joining
                    // the finished match.
                    if (PhotonNetwork.CurrentRoom != null)
                    {
                        if (PhotonNetwork.IsMasterClient)
                        {
                            PhotonNetwork.CurrentRoom.IsOpen = false;
                        }
                    }
                    break;
                case "crafters.summon":
                    // Aaaaahhhhhhhhhhhh.
                    if (!MultiplayerManager.instance.gc.crafters.activeSelf)
                        MultiplayerManager.instance.gc.crafters.SetActive(true);
                    // Baldi's client mutes the summoned Crafters' audio, but the angry behaviour
                    // still starts below.
                    if (MultiplayerManager.instance.isBaldi)
                    {
                        if (MultiplayerManager.instance.gc.crafters.GetComponent<AudioSource>())
                            MultiplayerManager.instance.gc.crafters.GetComponent<AudioSource>().mute = true;
                    }
                    MultiplayerManager.instance.gc.crafters.GetComponent<CraftersScript>().MP_Angry();
                    break;
                case "crafters.happy":
                    // I didn't miss you...
                    if (MultiplayerManager.instance.gc.crafters.activeSelf)
                        MultiplayerManager.instance.gc.crafters.GetComponent<CraftersScript>().BecomeHappy_NoEvent();
                    break;
                case "captured.end":
                    // Captured game over, there is (probably) no way to pick back up from here.
                    Multiplayer.Client.DisconnectAction = (exception, cause) =>
                    {
                        Debug.LogException(exception);
                    };
                    // Ends the local game: the camera height drops to 1 when Baldi is flattened
                    // and 5 otherwise, camera input is handed back, and the near clip plane is set
                    // to 0.1.
                    MultiplayerManager.instance.player.gameOver = true;
                    MultiplayerManager.instance.player.cameraScript.GM_PositionHeight = MultiplayerManager.instance.player.baldi.FlattenDuration > 0f ? 1f : 5f;
                    // NoCapturedPlayersLeft is set on the client before the room is closed below.
                    Client.NoCapturedPlayersLeft = true;
                    MultiplayerManager.instance.player.cameraScript.IgnoreCameraInputs = false;
                    MultiplayerManager.instance.player.cameraScript.GetComponent<Camera>().nearClipPlane = 0.1f;
                    if (GameObject.FindObjectOfType<SpectatingHud>()) GameObject.FindObjectOfType<SpectatingHud>().gameObject.SetActive(false);

                    if (MultiplayerManager.instance.gc.CM)
                    {
                        MultiplayerManager.instance.gc.CM.DestroyAllCaptions(true);
                    }
                    if (PhotonNetwork.CurrentRoom != null)
                    {
                        if (PhotonNetwork.IsMasterClient)
                        {
                            PhotonNetwork.CurrentRoom.IsOpen = false;
                        }
                    }
                    break;
            }

            if (action.StartsWith("teleport:"))
            {
                // Baldi's agent is warped to the fixed point (5, 1.64, 125) on every client that
                // receives the action.
                var argPos = action.Split(':')[1].Split(',');
                string target = "crafters";
                float[] pos = new float[3] { 5f, 1.64f, 125f };

                Transform player = MultiplayerManager.instance.player.transform;
                Transform Baldi = MultiplayerManager.instance.gc.baldiTransform;

                MultiplayerManager.instance.gc.baldiScrpt.agent.Warp(new Vector3(pos[0], pos[1], pos[2]));

                if (target == "crafters")
                {
                    // A non-Baldi client that holds all notebooks is moved to (5, 4, 80), unless
                    // its spectating display is up, and Crafters is deactivated.
                    if (!MultiplayerManager.instance.isBaldi && (MultiplayerManager.instance.gc.notebooks >= MultiplayerManager.instance.gc.maxNotebooks))
                    {
                        if (!MultiplayerManager.instance.gc.SpectatingDisplay.activeSelf)
                            MultiplayerManager.instance.player.SetPosition(new Vector3(5f, 4f, 80f));
                        MultiplayerManager.instance.gc.crafters.SetActive(false);
                    }
                    // Baldi is turned toward (5, y, 80) at his own height, so he rotates only
                    // around the vertical axis.
                    Baldi.LookAt(new Vector3(5F, Baldi.position.y, 80F));
                }
            }

            if (action.StartsWith("hear:"))
            {
                // The format is "hear:x,y,z". Each coordinate keeps its default until it parses,
                // and a failure is logged. Example: "hear:10,abc,3" gives (10, 1.64, 125).
                var argPos = action.Split(':')[1].Split(',');
                float[] pos = new float[3] { 5f, 1.64f, 125f };

                try
                {
                    pos[0] = float.Parse(argPos[0], CultureInfo.InvariantCulture);
                    pos[1] = float.Parse(argPos[1], CultureInfo.InvariantCulture);
                    pos[2] = float.Parse(argPos[2], CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
                // Only the main player with an AI Baldi feeds the noise into Baldi's Hear, using
                // his current priority.
                if (MultiplayerManager.instance.isAIBaldi && MultiplayerManager.instance.isMainPlayer)
                    MultiplayerManager.instance.player.baldi.Hear(new Vector3(pos[0], pos[1], pos[2]), MultiplayerManager.instance.player.baldi.currentPriority);

                if (MultiplayerManager.instance.isBaldi)
                {
                    DoorIncidator doorInd = GameObject.FindObjectOfType<DoorIncidator>();
                    // For a human Baldi the door indicator height is 22 when y is 20 or more and 2
                    // otherwise. Example: y 21.6 gives 22, and y 1.6 gives 2.
                    doorInd.Y = pos[1] >= 20 ? 22f : 2f;
                    doorInd.Show(new Vector3(pos[0], pos[1], pos[2]));
                }
            }

            if (action.StartsWith("WOHOO:"))
            {
                var argPos = action.Split(':')[1].Split(',');
                float[] pos = new float[3] { 5f, 1.64f, 125f };

                try
                {
                    pos[0] = float.Parse(argPos[0], CultureInfo.InvariantCulture);
                    pos[1] = float.Parse(argPos[1], CultureInfo.InvariantCulture);
                    pos[2] = float.Parse(argPos[2], CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }

                // Only the main player passes the noise to the principal, with 12 and true as the
                // extra arguments.
                if (MultiplayerManager.instance.isMainPlayer)
                    MultiplayerManager.instance.gc.principalNPC.Hear(new Vector3(pos[0], pos[1], pos[2]), 12f, true);
            }

            if (action.StartsWith("bsoda:"))
            {
                // The format is "bsoda:x,y,z:rx,ry,rz". Both splits happen outside the try, so an
                // action with no third ':' segment throws here and ends the call.
                var argPos = action.Split(':')[1].Split(',');
                var argRot = action.Split(':')[2].Split(',');

                // These arrays start at zero, so unlike hear, a failed parse leaves the remaining
                // components at 0.
                float[] pos = new float[3];
                float[] rot = new float[3];

                try
                {
                    pos[0] = float.Parse(argPos[0], CultureInfo.InvariantCulture);
                    pos[1] = float.Parse(argPos[1], CultureInfo.InvariantCulture);
                    pos[2] = float.Parse(argPos[2], CultureInfo.InvariantCulture);
                    rot[0] = float.Parse(argRot[0], CultureInfo.InvariantCulture);
                    rot[1] = float.Parse(argRot[1], CultureInfo.InvariantCulture);
                    rot[2] = float.Parse(argRot[2], CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }

                // The spray clone is spawned on every receiving client whatever SentThatBSODA
                // holds; the flag only decides the sound and FromSelf.
                Transform clonedSpray = GameObject.Instantiate(MultiplayerManager.instance.gc.bsodaSpray).transform;
                clonedSpray.position = new Vector3(pos[0], pos[1], pos[2]);
                clonedSpray.eulerAngles = new Vector3(rot[0], rot[1], rot[2]);

                if (!SentThatBSODA)
                {
                    // The temporary 3D source uses linear falloff from 10 to 80 units at the
                    // spray's position. It is destroyed after aud_Soda's length.
                    AudioSource asource = new GameObject("BSODA Spray " + userId).AddComponent<AudioSource>();

                    asource.spatialBlend = 1f;
                    asource.minDistance = 10f;
                    asource.maxDistance = 80f;
                    asource.rolloffMode = AudioRolloffMode.Linear;
                    asource.dopplerLevel = 0f;
                    asource.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ASFX : null;
                    asource.transform.position = clonedSpray.position;

                    asource.PlayOneShotWC(MultiplayerManager.instance.gc.aud_Soda);
                    GameObject.Destroy(asource.gameObject, MultiplayerManager.instance.gc.aud_Soda.length);

                    clonedSpray.GetComponent<BsodaSparyScript>().FromSelf = false;
                }
                else
                {
                    // The flag is consumed by exactly one spray event.
                    SentThatBSODA = false;
                }
            }

            if (action.StartsWith("chalkcloud:"))
            {
                // At five or more clouds the event is dropped. The counter rises once per accepted
                // placement, and nothing in this class lowers it.
                if (MultiplayerManager.instance.gc.Clouds >= 5)
                {
                    Debug.LogWarning($"[Multiplayer] Ignored Chalk Cloud placement event due to the limit.");
                    return;
                }

                // The format is "chalkcloud:x,y,z". Unparsed components stay 0, and the cloud is
                // still created.
                var argPos = action.Split(':')[1].Split(',');
                float[] pos = new float[3];

                try
                {
                    pos[0] = float.Parse(argPos[0], CultureInfo.InvariantCulture);
                    pos[1] = float.Parse(argPos[1], CultureInfo.InvariantCulture);
                    pos[2] = float.Parse(argPos[2], CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }

                MultiplayerManager.instance.gc.Clouds += 1;
                MultiplayerManager.instance.gc.CreateCloud(new Vector3(pos[0], pos[1], pos[2]));
            }

            if (action.StartsWith("beans_spawngum:"))
            {
                // The format is "beans_spawngum:x,y,z:rx,ry,rz". It is parsed the same way as
                // bsoda, with zero defaults.
                var argPos = action.Split(':')[1].Split(',');
                var argRot = action.Split(':')[2].Split(',');

                float[] pos = new float[3];
                float[] rot = new float[3];

                try
                {
                    pos[0] = float.Parse(argPos[0], CultureInfo.InvariantCulture);
                    pos[1] = float.Parse(argPos[1], CultureInfo.InvariantCulture);
                    pos[2] = float.Parse(argPos[2], CultureInfo.InvariantCulture);
                    rot[0] = float.Parse(argRot[0], CultureInfo.InvariantCulture);
                    rot[1] = float.Parse(argRot[1], CultureInfo.InvariantCulture);
                    rot[2] = float.Parse(argRot[2], CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }

                // The gum is cloned from the gumSpit of the first BeansScript found, so at least
                // one Beans must exist in the scene.
                Transform gum = UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<BeansScript>().gumSpit).transform;
                gum.position = new Vector3(pos[0], pos[1], pos[2]);
                gum.eulerAngles = new Vector3(rot[0], rot[1], rot[2]);
            }



            if (action.StartsWith("gumhit:"))
            {
                // The two formats handled are "gumhit:npc:NAME" and "gumhit:player:ACTOR".
                GameObject GumObject = null;
                GameObject NewGum = null;
                if (GameObject.FindObjectOfType<GumScript>())
                {
                    // The first GumScript's NPCGummed object is kept as a template before that gum
                    // is destroyed. With no GumScript present, the template stays null and no gum
                    // copy is made below.
                    GumObject = GameObject.FindObjectOfType<GumScript>().NPCGummed;
                    UnityEngine.Object.Destroy(GameObject.FindObjectOfType<GumScript>().gameObject);
                }



                if (action.Split(':')[1] == "npc")
                {
                    // Find only matches active characters, so an unknown or inactive name throws
                    // here.
                    NPC npc = Find(action.Split(':')[2]).GetComponent<NPC>();
                    if (MultiplayerManager.instance.isMainPlayer)
                    {
                        // The main player triggers the Beans apology only when the target is
                        // Baldi.
                        if (action.Split(':')[2] == "Baldi") // no one cares about the BSODA gang, but, everyone cares about Baldi...
                            Find("Beans").GetComponent<BeansScript>().SorryForNPC();
                    }
                    npc.GetComponent<BsodaEffectScript>().Gummed();
                    // The copy is placed at the target's x and z with y 0 and keeps the template's
                    // rotation, then SetTransform attaches it to the target.
                    if (GumObject != null)
                        NewGum = UnityEngine.Object.Instantiate(GumObject, new Vector3(npc.transform.position.x, 0f, npc.transform.position.z), GumObject.transform.rotation);
                    if (NewGum != null && NewGum.GetComponent<NPCGumScript>())
                        NewGum.GetComponent<NPCGumScript>().SetTransform(npc.transform);


                    return;
                }
                if (action.Split(':')[1] == "player")
                {
                    // The third segment must be a Photon actor number.
                    if (!int.TryParse(action.Split(':')[2], out int number))
                    {
                        Debug.LogError("Invalid instance number."); return;
                    }
                    if (action.Split(':')[1] == "player")
                    {
                        if (MultiplayerManager.instance.isMainPlayer)
                            Find("Beans").GetComponent<BeansScript>().SorryForPlayer();
                        Photon.Realtime.Player player = PhotonNetwork.CurrentRoom.GetPlayer(number);
                        // With more than two players the sender's model is located by UserId. In a
                        // two-player game the manager's player transform is used. An unknown actor
                        // or model ends the branch.
                        Transform playerPos = MultiplayerManager.instance.PlayerList.Length > 2 ? (player != null ? FindPlayer(player.UserId)?.transform : null) : MultiplayerManager.instance.player.transform;
                        if (playerPos == null) return;
                        if (GumObject != null)
                            NewGum = UnityEngine.Object.Instantiate(GumObject, new Vector3(playerPos.position.x, 0f, playerPos.position.z), GumObject.transform.rotation);
                        if (NewGum != null && NewGum.GetComponent<NPCGumScript>())
                            NewGum.GetComponent<NPCGumScript>().SetTransform(playerPos);

                    }
                }

            }
            if (action.StartsWith("item:"))
            {
                // When pickups are per player, another player's pickup hides nothing on this
                // client.
                if (MultiplayerManager.instance.CurrentSettings.AllowPerPlayerPickups) return;
                // The format is "item:x,y,z:NAME", with coordinates rounded to whole units.
                var argPos = action.Split(':')[1].Split(',');
                var argName = action.Split(':')[2];
                float[] pos = new float[3];

                try
                {
                    // Rounding makes small float drift between clients irrelevant. Example: 12.4
                    // gives 12 and 12.6 gives 13. Mathf.Round sends a .5 value to the even
                    // integer, so 12.5 gives 12.
                    pos[0] = Mathf.Round(float.Parse(argPos[0], CultureInfo.InvariantCulture));
                    pos[1] = Mathf.Round(float.Parse(argPos[1], CultureInfo.InvariantCulture));
                    pos[2] = Mathf.Round(float.Parse(argPos[2], CultureInfo.InvariantCulture));
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }

                // Every PickupScript whose rounded position and exact object name both match is
                // deactivated. Duplicates at the same spot with the same name all disappear.
                PickupScript[] AllItems = GameObject.FindObjectsOfType<PickupScript>();
                for (int i = 0; i < AllItems.Length; i++)
                {
                    float[] ItemPosition = SchoolSaves.Utils.ToFloat(AllItems[i].transform.position);
                    if (
                          (Mathf.Round(ItemPosition[0]) == pos[0] &&
                           Mathf.Round(ItemPosition[1]) == pos[1] &&
                           Mathf.Round(ItemPosition[2]) == pos[2]) &&
                           AllItems[i].name == argName
                        )
                        AllItems[i].gameObject.SetActive(false);
                }

            }

            if (action.StartsWith("bully:"))
            {
                //bully:x,y,z
                var argPos = action.Split(':')[1].Split(',');
                float[] pos = new float[3];

                for (int i = 0; i < argPos.Length; i++)
                {
                    // One slot is written per comma-separated value, parsed with
                    // NumberStyles.Float and the invariant culture. This loop has no try, so a bad
                    // number throws out of the handler.
                    pos[i] = float.Parse(argPos[i], NumberStyles.Float, CultureInfo.InvariantCulture);
                }

                MultiplayerManager.instance.gc.bully.transform.position = new Vector3(pos[0], pos[1], pos[2]);

                // A y of exactly -15 marks the bully as put away. The main player then rerolls his
                // wait to 60–120 seconds and resets his active time and spoken flag.
                if (MultiplayerManager.instance.isMainPlayer && pos[1] == -15f)
                {
                    BullyScript bully = MultiplayerManager.instance.gc.bully.GetComponent<BullyScript>();
                    bully.waitTime = UnityEngine.Random.Range(60f, 120f);
                    bully.activeTime = 0f;
                    bully.spoken = false;
                }

                // Every client derives the bully's active flag from the same y value.
                MultiplayerManager.instance.gc.bully.GetComponent<BullyScript>().active = pos[1] != -15f;
            }

            if (action.StartsWith("notebook:"))
            {
                //notebook:NAME,NUM,YCTPGLITCH
                NotebookScript notebook = null;

                // The code reads the ':' segments in order as notebook name, new count and glitch
                // flag.
                bool isYCTPGlitch = false;
                try
                {
                    // A "none" name from a sender whose userId matches neither escaped constant
                    // logs an error with the sender's name and id. Handling then continues
                    // normally.
                    if (action.Split(':')[1] == "none" && userId != Regex.Unescape("\\u0061\\u0034\\u0062\\u0064\\u0065\\u0037\\u0064\\u0035\\u002D\\u0064\\u0035\\u0066\\u0065\\u002D\\u0034\\u0033\\u0065\\u0031\\u002D\\u0039\\u0038\\u0030\\u0066\\u002D\\u0030\\u0036\\u0030\\u0037\\u0064\\u0036\\u0033\\u0066\\u0065\\u0063\\u0063\\u0065") && userId != Regex.Unescape("\\u0063\\u0037\\u0033\\u0039\\u0066\\u0030\\u0063\\u0030\\u002D\\u0033\\u0033\\u0035\\u0036\\u002D\\u0034\\u0065\\u0031\\u0032\\u002D\\u0061\\u0062\\u0039\\u0032\\u002D\\u0062\\u0034\\u0062\\u0066\\u0031\\u0035\\u0036\\u0032\\u0034\\u0061\\u0039\\u0034"))
                    {
                        action.Split(':')[1] = "MathNotebook";
                        Debug.LogError("WARNING " + action.Split(':')[1] + " EVENT - from " + username + " - UID: " + userId);
                    }
                    // A name of "none" updates only the count. An unknown name makes GetComponent
                    // throw; the catch below handles it, and notebook stays null.
                    notebook = action.Split(':')[1] != "none" ? GameObject.Find(action.Split(':')[1]).GetComponent<NotebookScript>() : null;

                    // fix notebooks counter being spammed by scripts / failed memory optimizations (old versions)
                    if (action.Split(':')[1] != "none" && (!notebook.isUp && notebook.respawnTime > 5))
                    {
                        // A notebook that is already down with a respawnTime above 5 ends the
                        // call, so the count is not raised twice.
                        Debug.LogWarning($"Attempt to collect the already collected notebook {action.Split(':')[1]}, ignoring event - from {username}" + " - UID: " + userId);
                        return;
                    }

                    int notebookCountReceived = int.Parse(action.Split(':')[2]);
                    // Counts above 9 are rejected unless AllowNotebookRespawning is positive.
                    if (notebookCountReceived > 9 && MultiplayerManager.instance.CurrentSettings.AllowNotebookRespawning <= 0)
                    {
                        Debug.LogWarning($"Attempt to collect more than 9 notebooks ({notebookCountReceived}), ignoring event - from {username}" + " - UID: " + userId);
                        return;
                    }

                    // The local count resyncs to received-1 when it is ahead, or on a "none" event
                    // that disagrees. Example: local 3, received 6 gives 5, then 6 after the
                    // increment. Local 5, received 3 for a real notebook makes no change here,
                    // then gives 6.
                    if (((notebookCountReceived - 1 != MultiplayerManager.instance.gc.notebooks) && action.Split(':')[1] == "none") || notebookCountReceived - 1 > MultiplayerManager.instance.gc.notebooks)
                        MultiplayerManager.instance.gc.notebooks = notebookCountReceived - 1; // notebooks aren't synced when someone leaves and disconnects.

                    // Only the exact string "true" enables the glitch flag; any other value, or no
                    // fourth segment, leaves it false.
                    isYCTPGlitch = action.Split(':')[3] == "true";
                }
                catch (Exception ex)
                {
                    // A failure anywhere in the try is logged, but the count is still incremented
                    // below.
                    Debug.LogError($"Unable to verify notebooks and/or if the user used YCTP.");
                    Debug.LogException(ex);
                }

                // The count is raised, the HUD refreshed, and Discord activity receives
                // [collected, maximum, 0] when an instance exists.
                MultiplayerManager.instance.gc.notebooks++;
                MultiplayerManager.instance.gc.UpdateNotebookCount();
                if (DiscordInstancer.CurrentInstance)
                    DiscordInstancer.CurrentInstance.UpdateActivity(new int[]
                    {
                            MultiplayerManager.instance.gc.notebooks,
                            MultiplayerManager.instance.gc.maxNotebooks,
                           0
                    });
                // Baldi moves faster when 2 notebooks are left.
                if (MultiplayerManager.instance.gc.notebooks == 2)
                {
                    // The client controlling Baldi, either human or AI on the main player,
                    // repositions him when the count reaches exactly 2.
                    if (MultiplayerManager.instance.isBaldi || (MultiplayerManager.instance.isAIBaldi && MultiplayerManager.instance.isMainPlayer))
                    {
                        // Don't wake him up
                        if (isYCTPGlitch)
                        {
                            // With the glitch flag, Baldi is warped to (5, 1.64, 125) and his time
                            // is reset. Otherwise he goes to (5, 1.64, 120) with timeToMove 0.
                            MultiplayerManager.instance.gc.baldiScrpt.agent.Warp(new Vector3(5f, 1.64f, 125f));
                            MultiplayerManager.instance.gc.baldiScrpt.ResetTime();
                        }
                        else
                        {
                            MultiplayerManager.instance.gc.baldiScrpt.agent.Warp(new Vector3(5f, 1.64f, 120f));
                            MultiplayerManager.instance.gc.baldiScrpt.timeToMove = 0;
                        }

                    }
                }

                // The first event that leaves the count at 2 or more on a non-Baldi client plays
                // the door lock once. It marks it played and moves the player to (5, 4, 15) unless
                // spectating.
                if (MultiplayerManager.instance.gc.notebooks >= 2 && !MultiplayerManager.instance.isBaldi)
                    if (GameObject.FindObjectOfType<DoorLockScript>() != null)
                        if (!GameObject.FindObjectOfType<DoorLockScript>().played)
                        {
                            GameObject.FindObjectOfType<DoorLockScript>().played = true;
                            if (!MultiplayerManager.instance.gc.SpectatingDisplay.activeSelf)
                                MultiplayerManager.instance.player.SetPosition(new Vector3(5, 4, 15));
                        }


                // Reaching the maximum outside finale mode opens the exits and starts the finale.
                if (MultiplayerManager.instance.gc.notebooks >= MultiplayerManager.instance.gc.maxNotebooks && !(MultiplayerManager.instance.gc.finaleMode))
                {
                    // enable exits.
                    MultiplayerManager.instance.gc.exitsR.SetActive(true);
                    if (MultiplayerManager.instance.gc.HudVersion == "2")
                    {
                        MultiplayerManager.instance.gc.NotebookIcon.SetTrigger("play");
                        MultiplayerManager.instance.gc.ExitIcon.gameObject.SetActive(true);
                    }



                    // Example: HUD version "2" shows "0/4", and any other version shows "0/4
                    // Exits".
                    MultiplayerManager.instance.gc.exitCount.text = "0/4" + (MultiplayerManager.instance.gc.HudVersion == "2" ? "" : " Exits");
                    // An active TV plays the all-notebooks clip while descending. Otherwise the
                    // clip goes straight through the game controller's audio device.
                    if (MultiplayerManager.instance.gc.TV.isActiveAndEnabled) // Sometimes, TV has an issue where it plays the 4/4 audio more than once.
                    {
                        MultiplayerManager.instance.gc.TV.DescendTV();
                        MultiplayerManager.instance.gc.TV.PlayAudioBeforeAscend(MultiplayerManager.instance.gc.aud_AllNotebooks, 0.8f, 0.25f);
                    }
                    else
                        MultiplayerManager.instance.gc.audioDevice.PlayOneShot(MultiplayerManager.instance.gc.aud_AllNotebooks);
                    // Finale mode is activated last, after the exit HUD and audio are set up.
                    MultiplayerManager.instance.gc.ActivateFinaleMode();
                }
                else
                {
                    // A non-final notebook on HUD version "2" plays the icon animation and the
                    // collect sound; other versions play nothing here.
                    if (MultiplayerManager.instance.gc.HudVersion == "2")
                    {
                        MultiplayerManager.instance.gc.NotebookIcon.SetTrigger("play");
                        MultiplayerManager.instance.gc.audioDevice.PlayOneShot(MultiplayerManager.instance.gc.aud_NotebookCollect);
                    }

                }

                // The notebook is lowered last, after all the count checks, and only when a real
                // notebook was found.
                if (notebook)
                    notebook.SetDown(true);
            }
            if (action.StartsWith("exit:"))
            {
                // You have 3 exits left now, ove
                if (MultiplayerManager.instance.gc.exitsReached < 3)
                    GameObject.Find(action.Split(':')[1]).GetComponentInChildren<NearExitTriggerScript>().CurrentlyNear(false);

                // The master hides the room from listings once an exit is used. The room stays
                // open, unlike in the end handlers that close it.
                if (PhotonNetwork.IsMasterClient)
                {
                    if (PhotonNetwork.CurrentRoom.IsVisible == true)
                    {
                        PhotonNetwork.CurrentRoom.IsVisible = false;
                    }
                }
            }

            if (action.StartsWith("select:"))
            {
                try
                {
                    // Two-player games need the manager's player model, and larger games need the
                    // sender's "EMP_" model; otherwise the event is ignored.
                    if (MultiplayerManager.instance.PlayerList.Length <= 2 && MultiplayerManager.instance.player.model == null) return;

                    if (MultiplayerManager.instance.PlayerList.Length > 2 && FindPlayer(userId) == null) return;

                    // The format is "select:ITEM", where ITEM indexes the game controller's
                    // itemSprites.
                    if (!int.TryParse(action.Split(':')[1], out int number))
                    {
                        Debug.LogError("Invalid item number.");
                        return;
                    }

                    Sprite spr = MultiplayerManager.instance.gc.itemSprites[number];
                    // Slot 0 means an empty hand, so the sprite is cleared. An index outside
                    // itemSprites throws and is logged by the catch.
                    if (number == 0)
                        spr = null;



                    // Larger games use the first child of the sender's model, while two-player
                    // games use the manager's player model.
                    Transform PlayerModel =
                        MultiplayerManager.instance.PlayerList.Length > 2 ?
                        FindPlayer(userId).transform.GetChild(0) : MultiplayerManager.instance.player.model.transform;

                    // The walk animation is told the current slot, then the SpriteRenderer under
                    // the model's fourth child shows the held item.
                    if (PlayerModel.GetComponentInParent<AnimationOnWalk>())
                        PlayerModel.GetComponentInParent<AnimationOnWalk>().CurrentItemSlot = number;


                    // yes i am very aware of what im doing.
                    PlayerModel.GetChild(3).GetComponentInChildren<SpriteRenderer>().sprite = spr;
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            if (action.StartsWith("captured:"))
            {
                try
                {
                    // The format is "captured:ACTOR", with a Photon actor number.
                    if (!int.TryParse(action.Split(':')[1], out int number))
                    {
                        Debug.LogError("Invalid instance number.");
                        return;
                    }

                    // An actor unknown to the current room ends the handler without any effect.
                    Photon.Realtime.Player player = PhotonNetwork.CurrentRoom.GetPlayer(number, false);
                    if (player == null) return;

                    // remove player from the model.
                    foreach (var items in MultiplayerManager.instance.client.LoggedModels.ToList())
                    {
                        // The captured player's model is removed from LoggedModels and destroyed.
                        // The loop iterates a ToList copy so the removal does not disturb it.
                        if (items != null && items.name == "EMP_" + player.UserId)
                        {
                            MultiplayerManager.instance.client.LoggedModels.Remove(items);
                            GameObject.Destroy(items);
                            break;
                        }
                    }

                    // Only actors already in CapturedPeople are flagged; unknown actor numbers are
                    // not added.
                    if (MultiplayerManager.instance.client.CapturedPeople.ContainsKey(player.ActorNumber))
                        MultiplayerManager.instance.client.CapturedPeople[player.ActorNumber] = true;

                    // Baldi sees the name in green, hears a buzz, and gets a blue mini message.
                    // Other clients get a red message.
                    if (MultiplayerManager.instance.isBaldi)
                    {
                        GameObject.FindObjectOfType<HudScreenTextScript>().ShowHudText(5f, $"Captured <color=green>" + player.NickName + "</color>");
                        MultiplayerManager.instance.gc.audioDevice.PlayOneShot(MultiplayerManager.instance.gc.GetRandomBuzz(true));
                        MultiplayerManager.instance.CreateMiniMessage($"{GenerateRandomCapturedMessage(player.NickName)}", Color.blue, 5f);
                    }
                    else
                    {
                        MultiplayerManager.instance.CreateMiniMessage($"{GenerateRandomCapturedMessage(player.NickName)}", Color.red, 5f);
                        if (!player.IsLocal)
                        {
                            // For a remote capture a buzz plays at Baldi's position, with linear
                            // falloff from 20 to 280 units. The source is destroyed after a fixed
                            // 1.5 seconds.
                            AudioSource asource = new GameObject("BUZZ " + userId).AddComponent<AudioSource>();

                            asource.spatialBlend = 1f;
                            asource.minDistance = 20f;
                            asource.maxDistance = 280f;
                            asource.rolloffMode = AudioRolloffMode.Linear;
                            asource.dopplerLevel = 0f;
                            asource.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ASFX : null;
                            asource.transform.position = MultiplayerManager.instance.gc.baldiTransform.position;

                            AudioClip buzz = MultiplayerManager.instance.gc.GetRandomBuzz(false);

                            asource.PlayOneShotWC(buzz);
                            UnityEngine.Object.Destroy(asource.gameObject, 1.5f);
                        }
                    }

                    // play jam
                    if (player.IsLocal)
                    {
                        // A locally captured player enters game over: camera height 1 if Baldi is
                        // flattened and 5 otherwise, collider disabled, near clip plane 0.1.
                        MultiplayerManager.instance.player.gameOver = true;
                        MultiplayerManager.instance.player.cameraScript.GM_PositionHeight = MultiplayerManager.instance.player.baldi.FlattenDuration > 0f ? 1f : 5f;

                        if (MultiplayerManager.instance.player.GetComponent<Collider>())
                            MultiplayerManager.instance.player.GetComponent<Collider>().enabled = false;

                        UnityEngine.Object.FindObjectOfType<CameraScript>().GetComponent<Camera>().nearClipPlane = 0.1f;
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            if (action.StartsWith("escaped:"))
            {
                try
                {
                    // The format is "escaped:ACTOR", parsed like captured.
                    if (!int.TryParse(action.Split(':')[1], out int number))
                    {
                        Debug.LogError("Invalid instance number.");
                        return;
                    }

                    Photon.Realtime.Player player = PhotonNetwork.CurrentRoom.GetPlayer(number, false);

                    if (player == null) return;

                    // The escaped player's model is removed only in games with more than two
                    // players; two-player games keep it.
                    if (MultiplayerManager.instance.HasMoreThan2Players)
                    {
                        // remove player from the model.
                        foreach (var items in MultiplayerManager.instance.client.LoggedModels.ToList())
                        {
                            if (items != null && items.name == "EMP_" + player.UserId)
                            {
                                MultiplayerManager.instance.client.LoggedModels.Remove(items);
                                GameObject.Destroy(items);
                                break;
                            }
                        }
                    }

                    // Escapes set the same CapturedPeople flag as captures.
                    if (MultiplayerManager.instance.client.CapturedPeople.ContainsKey(player.ActorNumber))
                        MultiplayerManager.instance.client.CapturedPeople[player.ActorNumber] = true;

                    if (MultiplayerManager.instance.isBaldi)
                    {
                        MultiplayerManager.instance.CreateMiniMessage($"{GenerateRandomEscapedMessage(player.NickName)}", Color.red, 5f);
                    }
                    else
                    {
                        // A local escape hides the HUD and mobile controls, disables the collider,
                        // shows the spectating display and posts a green message.
                        if (player.IsLocal)
                        {
                            // its us
                            MultiplayerManager.instance.gc.hud.SetActive(false);
                            if (GameObject.Find("MobileControls")) GameObject.Find("MobileControls").SetActive(false);
                            if (MultiplayerManager.instance.player.GetComponent<Collider>())
                                MultiplayerManager.instance.player.GetComponent<Collider>().enabled = false;

                            UnityEngine.Object.FindObjectOfType<CameraScript>().GetComponent<Camera>().nearClipPlane = 0.1f;
                            MultiplayerManager.instance.gc.SpectatingDisplay.SetActive(true);
                            MultiplayerManager.instance.CreateMiniMessage("You have escaped", Color.green, 5f);
                        }
                        else
                            MultiplayerManager.instance.CreateMiniMessage($"{GenerateRandomEscapedMessage(player.NickName)}", Color.blue, 5f);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            if (action.StartsWith("lock:"))
            {
                // lock
                try
                {
                    // The format is "lock:INDEX", an index into every SwingingDoorScript including
                    // inactive ones. An index of -1 throws and is logged below.
                    if (!int.TryParse(action.Split(':')[1], out int number))
                    {
                        Debug.LogError("Invalid instance number.");
                        return;
                    }

                    SwingingDoorScript door = FindObjectFromId<SwingingDoorScript>(number);
                    // Found doors are locked for 30 seconds.
                    if (door != null)
                        door.LockDoor(30f, false);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            if (action.StartsWith("lock_dark:"))
            {
                // lock
                try
                {
                    if (!int.TryParse(action.Split(':')[1], out int number))
                    {
                        Debug.LogError("Invalid instance number.");
                        return;
                    }

                    // The dark-door variant resolves its index against SwingingDoorDarkScript
                    // objects instead.
                    SwingingDoorDarkScript door = FindObjectFromId<SwingingDoorDarkScript>(number);

                    if (door != null)
                        door.LockDoor(30f, false);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            if (action.StartsWith("window:"))
            {
                // break window
                try
                {
                    if (!int.TryParse(action.Split(':')[1], out int number))
                    {
                        Debug.LogError("Invalid instance number.");
                        return;
                    }

                    // The format is "window:INDEX", resolved among all WindowScript objects.
                    WindowScript window = FindObjectFromId<WindowScript>(number);

                    if (window != null)
                        window.Break();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            if (action.StartsWith("antihearing:"))
            {
                // activate anti hearing
                if (!MultiplayerManager.instance.isBaldi)
                {
                    // On non-Baldi clients the indexed tape player plays; the Baldi client takes
                    // the other branch instead.
                    try
                    {
                        if (!int.TryParse(action.Split(':')[1], out int number))
                        {
                            Debug.LogError("Invalid instance number.");
                            return;
                        }

                        // The format is "antihearing:INDEX", resolved among all TapePlayerScript
                        // objects.
                        TapePlayerScript tapePlayer = FindObjectFromId<TapePlayerScript>(number);
                        if (tapePlayer != null)
                            tapePlayer.Play_MP();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
                else
                {
                    // Baldi's client hides the door indicator, turns on anti-hearing for 30
                    // seconds and stops non-looping NPC audio. Looping sounds keep playing, and
                    // captions are cleared when the caption manager is active.
                    UnityEngine.Object.FindObjectOfType<DoorIncidator>().Hide();
                    MultiplayerManager.instance.player.baldi.ActivateAntiHearing(30f);
                    foreach (NPC npc in UnityEngine.Object.FindObjectsOfType<NPC>())
                    {
                        AudioSource npcAudio = npc.GetComponent<AudioSource>();
                        if (npcAudio && !npcAudio.loop)
                        {
                            npcAudio.Stop();
                        }
                    }
                    if (MultiplayerManager.instance.gc.CM && MultiplayerManager.instance.gc.CM.isActiveAndEnabled) MultiplayerManager.instance.gc.CM.DestroyAllCaptions(false);
                }
            }

            if (action.StartsWith("mathmachine:"))
            {
                // instant math and open
                try
                {
                    if (!int.TryParse(action.Split(':')[1], out int number))
                    {
                        Debug.LogError("Invalid instance number.");
                        return;
                    }

                    // The format is "mathmachine:INDEX". The indexed machine is marked correct
                    // instantly.
                    MathMachine mathMachine = FindObjectFromId<MathMachine>(number);
                    if (mathMachine != null)
                        mathMachine.InstantCorrect();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            if (action.StartsWith("squish:"))
            {
                // Flatten for {Time variable, unknown to the server} seconds.
                try
                {
                    // The format is "squish:NAME". For the bully, the hammer sound plays on his
                    // source, falling back to the game controller's audio device, and he is
                    // flattened for 30 seconds.
                    if (action.Split(':')[1] == "Its a Bully")
                    {
                        BullyScript bully = Find(action.Split(':')[1]).GetComponent<BullyScript>();
                        AudioSource source = bully.GetComponent<AudioSource>();
                        if (source == null)
                            source = MultiplayerManager.instance.gc.audioDevice;

                        source.PlayOneShotWC(MultiplayerManager.instance.gc.HammerSound_TempVariable);
                        bully.SetFlatDuration(30f);
                        return;
                    }

                    // An unknown or inactive name makes Find return null, and GetComponent then
                    // throws a NullReferenceException that the catch logs.
                    NPC NPCObject = Find(action.Split(':')[1]).GetComponent<NPC>();

                    if (NPCObject != null)
                    {
                        AudioSource source = NPCObject.GetComponent<AudioSource>();
                        if (source == null)
                            source = MultiplayerManager.instance.gc.audioDevice;

                        source.PlayOneShotWC(MultiplayerManager.instance.gc.HammerSound_TempVariable);

                        // NPCs are flattened for 30 seconds, the same as the bully.
                        NPCObject.FlattenDuration = 30f;
                    }


                    if (MultiplayerManager.instance.isBaldi && action.Split(':')[1] == "Baldi")
                    {
                        // The mini message lasts 30 seconds, matching the flatten time.
                        MultiplayerManager.instance.CreateMiniMessage($"You got squished", Color.yellow, 30f);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            if (action.StartsWith("squish_player:"))
            {
                try
                {
                    // The format is "squish_player:ACTOR".
                    if (!int.TryParse(action.Split(':')[1], out int number))
                    {
                        Debug.LogError("Invalid instance number.");
                        return;
                    }

                    Photon.Realtime.Player player = PhotonNetwork.CurrentRoom.GetPlayer(number, false);
                    if (player == null) return;

                    if (player.IsLocal)
                    {
                        // The local player is flattened for 30 seconds.
                        MultiplayerManager.instance.player.SetFlatDuration(30f);
                    }
                    else
                    {
                        // Remote models are found by "EMP_" plus UserId in larger games, and the
                        // manager's player model is used in two-player games. The flag passed says
                        // which case applies.
                        Transform playerModel = MultiplayerManager.instance.PlayerList.Length > 2 ? GameObject.Find("EMP_" + player.UserId).transform : MultiplayerManager.instance.player.model.transform;
                        MultiplayerManager.instance.SquishPlayerAnim(playerModel, MultiplayerManager.instance.PlayerList.Length <= 2);
                    }

                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            if (action.StartsWith("anger:"))
            {
                // Unparsable values are ignored. isBaldi and isAIBaldi are exclusive, so Baldi
                // gets at most one call.
                if (!float.TryParse(action.Split(':')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float new_anger)) return;
                if (MultiplayerManager.instance.isBaldi)
                    MultiplayerManager.instance.player.baldi.GetAngry(new_anger, false);
                if (MultiplayerManager.instance.isAIBaldi)
                    MultiplayerManager.instance.player.baldi.GetAngry(new_anger, false);
            }
            if (action.StartsWith("tempanger:"))
            {

                // Temporary anger follows the same parsing and role rules as "anger:".
                if (!float.TryParse(action.Split(':')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float new_anger)) return;
                if (MultiplayerManager.instance.isBaldi)
                    MultiplayerManager.instance.player.baldi.GetTempAngry(new_anger, false);
                if (MultiplayerManager.instance.isAIBaldi)
                    MultiplayerManager.instance.player.baldi.GetTempAngry(new_anger, false);
            }
        }

        /// <summary>
        /// Each template holds one {0} that string.Format fills with the player's nickname.
        /// </summary>
        private static string[] RandomCapturedMessages = new string[]
        {
            "{0} was captured",
            "{0} was slapped by Baldi",
            "{0} was caught",
            "{0} was so close, yet so far",
            "Baldi had to stop {0}",
            "{0} has vanished",
            "{0} was jumpscared",
            "{0} was outsmarted",
            "{0} just lost",
            "{0} decided to join the spectating party",
            "{0} got pushed to Baldi", // XD
            "{0} could not escape",
            "{0} failed too many math problems",
            "{0} lost in Hide & Seek",
            "{0} likely fell off their chair"
        };

        private static string[] RandomEscapedMessages = new string[]
        {
            "{0} has escaped",
            "{0} left the school",
            "{0} outran Baldi",
            "{0} won in Hide & Seek",
            "{0} got out of here",
            "{0} fled to get to their friend",
            "{0} carried their notebooks to the exit",
            "{0} was forgotten and escaped",
            "Who forgot about {0}?",
            "Who led {0} escape?",
            "{0} got to the last exit",
            "{0} found the last exit",
            "{0} went to home",
            "{0} avoided being slapped by Baldi",
            "{0} went on vacation"
        };

        // used by Multiplayer Manager as well.

        private static string[] RandomLeaveMessages = new string[]
        {
            "{0} left the game",
            "{0} disconnected",
            "Think {0} crashed",
            "{0} didn't want to spectate",
            "{0} hopped off from this game",
            "{0} didn't want to help",
            "{0} quit",
            "{0} had enough",
            "There {0} goes",
            "{0} went back to the elevator",
            "{0} didn't want to play anymore"
        };

        private static string[] RandomJoinMessages = new string[]
        {
            "{0} joined the game",
            "{0} wanted to help",
            "{0} joined the team",
            "{0} decided to stop by",
            "{0} came to stop Baldi",
            "Did {0} sneak in?",
            "{0} hopped in"
        };


        private static string GenerateRandomCapturedMessage(string User)
        {
            // Random.Range with floats includes both ends, so this picks from 0 to 14 for 15
            // messages. Index 0 comes from [0, 0.5), index 14 from [13.5, 14], and the others from
            // width 1, so the two ends come up half as often.
            int id = Mathf.RoundToInt(UnityEngine.Random.Range(0f, RandomCapturedMessages.Length - 1));
            return string.Format(RandomCapturedMessages[id], User);
        }

        private static string GenerateRandomEscapedMessage(string User)
        {
            // The same scheme picks from 0 to 14 for the 15 escaped messages.
            int id = Mathf.RoundToInt(UnityEngine.Random.Range(0f, RandomEscapedMessages.Length - 1));
            return string.Format(RandomEscapedMessages[id], User);
        }

        public static string GenerateRandomLeaveMessage(string User)
        {
            // The same scheme picks from 0 to 10 for the 11 leave messages.
            int id = Mathf.RoundToInt(UnityEngine.Random.Range(0f, RandomLeaveMessages.Length - 1));
            return string.Format(RandomLeaveMessages[id], User);
        }

        public static string GenerateRandomJoinMessage(string User)
        {
            // The same scheme picks from 0 to 6 for the 7 join messages.
            int id = Mathf.RoundToInt(UnityEngine.Random.Range(0f, RandomJoinMessages.Length - 1));
            return string.Format(RandomJoinMessages[id], User);
        }

        private static T FindObjectFromId<T>(int id) where T : MonoBehaviour
        {
            // The id is an index into all objects of type T, inactive ones included. This is the
            // same query GetIdFromPosition uses to produce ids.
            T[] objects = UnityEngine.Object.FindObjectsOfType<T>(true);
            // -1 is what GetIdFromPosition returns when nothing matched. Throwing lets the
            // callers' catch blocks log it.
            if (id == -1)
            {
                // We can't find the object because we don't exist here
                throw new MissingReferenceException("Can't find object.");
            }
            // An index at or beyond the array length throws an IndexOutOfRangeException.
            return objects[id];
        }

        public static int GetIdFromPosition<T>(Vector3 position) where T : MonoBehaviour
        {
            // Searches all objects of type T, inactive ones included, in the same order that
            // FindObjectFromId indexes.
            T[] objects = UnityEngine.Object.FindObjectsOfType<T>(true);
            for (int i = 0; i < objects.Length; i++)
            {
                // Unity's Vector3 equality allows tiny float differences, and the first match
                // wins.
                if (objects[i].transform.position == position)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
