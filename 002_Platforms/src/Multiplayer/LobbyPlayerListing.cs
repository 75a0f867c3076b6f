/*
 * Drives the lobby screen for a Photon room. Start wires each settings control to a listener that
 * turns a dropdown index or typed number into a Settings field, clamping numbers while typing and
 * again when editing ends. OnEnable and the room callbacks call UpdateList, which rebuilds
 * CustomBaldiDropdown and fills three slots for the other players. Those slots start
 * FetchProfilePicture coroutines, which queue one at a time because AccountManager returns results
 * in shared static fields. Host choices for room size and game start go to MultiplayerManager's
 * client.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SchoolSaves;
using SchoolSaves.Data;
using Photon.Pun;
using Photon.Realtime;

namespace Multiplayer
{
    public class LobbyPlayerListing : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// Holds the match settings chosen by the host. In this class, only the listeners
        /// registered in Start and EnableCharacter write to it.
        /// </summary>
        public MultiplayerManager.GameSettings Settings = new MultiplayerManager.GameSettings();
        /// <summary>
        /// True while one FetchProfilePicture coroutine waits on AccountManager. Other coroutines
        /// loop until it clears, since they all read the same static result fields.
        /// </summary>
        private bool CurrentlyFetchingProfilePicture = false;
        /// <summary>
        /// Slots for the first three entries of PhotonNetwork.PlayerListOthers; the local player
        /// never gets a slot here.
        /// </summary>
        public GameObject Player_1;
        public GameObject Player_2;
        public GameObject Player_3;
        /// <summary>
        /// Shown only when the room holds more than the four people covered by the local player and
        /// the three slots.
        /// </summary>
        public TMP_Text MorePlayerCount;
        public GameObject HostControls;
        public GameObject SettingsPanel;
        public GameObject CharacterEnabler;
        public GameObject GoButton;

        [Header("Settings Items")]
        public TMP_Dropdown MaxPlayerDropdown;
        public TMP_Dropdown RandomEventsDropdown;
        public TMP_Dropdown SecondFloorDropdown;
        public TMP_Dropdown NotebooksDropdown;
        public TMP_InputField NotebooksCustomField;
        public TMP_Dropdown CustomBaldiDropdown;
        public TMP_Dropdown InProgressDropdown;
        public TMP_Dropdown YCTPDropdown;
        public TMP_Dropdown BSODAFriendlyFireDropdown;
        public TMP_Dropdown NotebookRespawningDropdown;
        public TMP_Dropdown PerPlayerPickupsDropdown;
        public TMP_InputField BaldiSpeedField;
        public TMP_Dropdown InfiniteItemsDropdown;
        public TMP_InputField PlayerSpeedField;
        public TMP_InputField InfiniteCooldownField;

        /// <summary>
        /// None of these listeners run at registration, so Settings keeps the values it was
        /// constructed with until the host changes a control.
        /// </summary>
        private void Start()
        {
            // settings init
            RandomEventsDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                // Index 0 means on here. In the friendly-fire, per-player pickup and infinite item
                // dropdowns, index 1 means on.
                Settings.RandomEvents = Index == 0 ? true : false;
            });

            SecondFloorDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                // As with random events, index 0 turns the second floor on.
                Settings.SecondFloor = Index == 0;

                // add to the amount of notebooks to collect
                List<string> NotebookCollectOptions = new List<string>();

                // Option i stands for a count of i + 1, so "Automatic" sits at index 0 and "7" at
                // index 6. The second floor adds "8" and "9" at indexes 7 and 8.
                NotebookCollectOptions.AddRange(new string[]{
                    "Automatic",
                    "2",
                    "3",
                    "4",
                    "5",
                    "6",
                    "7"
                });

                if (Settings.SecondFloor)
                {
                    NotebookCollectOptions.AddRange(new string[]{
                        "8",
                        "9"
                    });
                }

                // The old index is kept and clamped to the new list. For example, turning the
                // second floor off while "9" (index 8) is chosen leaves seven options, so the
                // choice drops to index 6, "7".
                int index = NotebooksDropdown.value;

                NotebooksDropdown.ClearOptions();
                NotebooksDropdown.AddOptions(NotebookCollectOptions);
                // Assigning through the value property fires onValueChanged when the index
                // changes, so the notebook listener below recomputes Settings.Notebooks.
                NotebooksDropdown.value = (int)Mathf.Clamp(index, 0, NotebookCollectOptions.Count - 1);
                NotebooksDropdown.RefreshShownValue();
            });

            // Notebook Collection Amount
            NotebooksDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                // With respawning on, the custom field owns Settings.Notebooks, so the dropdown
                // writes it only while respawning is off.
                if (Settings.AllowNotebookRespawning <= 0)
                {
                    // Index 0 gives -1 for automatic; any other index gives index + 1, so index 3
                    // gives 4.
                    Settings.Notebooks = Index == 0 ? -1 : Index + 1;
                }

                // The field mirrors the choice without notify, so its own listener does not run
                // and overwrite Notebooks.
                if (Index == 0)
                {
                    NotebooksCustomField.SetTextWithoutNotify("");
                }
                else
                {
                    NotebooksCustomField.SetTextWithoutNotify((Index + 1).ToString());
                }
            });

            NotebooksCustomField.onValueChanged.AddListener(delegate (string Text)
            {
                int index;
                // This applies only with respawning on. A value under 1 becomes 2 and one over 100
                // becomes 100, and both are written back to the field. For example, "150" stores
                // 100, while "1" passes as 1 until editing ends. Unparsable text, such as an empty
                // field, stores -1.
                if (Settings.AllowNotebookRespawning > 0 && int.TryParse(Text, out index))
                {
                    if (index < 1) // min notebook count
                    {
                        index = 2;
                        NotebooksCustomField.SetTextWithoutNotify("2");
                    };

                    if (index > 100) // max notebook count
                    {
                        index = 100;
                        NotebooksCustomField.SetTextWithoutNotify("100");
                    };

                    Settings.Notebooks = index;
                }
                else if (Settings.AllowNotebookRespawning > 0)
                {
                    Settings.Notebooks = -1;
                }
            });

            NotebooksCustomField.onEndEdit.AddListener(delegate (string Text)
            {
                int index;
                if (!int.TryParse(Text, out index))
                {
                    // Without respawning, the field is hidden and its text is left alone, so
                    // nothing changes.
                    if (Settings.AllowNotebookRespawning > 0) // if default dont reset
                    {
                        NotebooksCustomField.SetTextWithoutNotify("");
                        Settings.Notebooks = -1;
                    }
                    return;
                }

                // Raises anything under 2 to 2 once editing ends, catching the 1 that the typing
                // listener lets through.
                if (Settings.AllowNotebookRespawning > 0 && index < 2)
                {
                    index = 2;

                    NotebooksCustomField.SetTextWithoutNotify("2");
                    Settings.Notebooks = 2;
                }
            });

            // The options come from UpdateList: 0 is Random, 1 is AI, 2 is the local player, then
            // PhotonNetwork.PlayerListOthers in order. So index 4 picks the second other player's
            // actor number.
            CustomBaldiDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                if (Index <= 1)
                {
                    Settings.PickedBaldi = Index - 2; // -2 = random, -1 = NPC
                }
                else
                {
                    Player[] PlayerList = PhotonNetwork.PlayerListOthers;
                    // The Index - 3 lookup assumes the dropdown was rebuilt from the current
                    // PlayerListOthers.
                    Settings.PickedBaldi = Index == 2 ? PhotonNetwork.LocalPlayer.ActorNumber : (PlayerList[Index - 3]).ActorNumber;
                }
            });

            InProgressDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                Settings.JoinInProgress = Index;
            });

            YCTPDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                Settings.YCTPUsage = Index;
            });

            NotebookRespawningDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                // Indexes 1 to 4 give 15, 30, 60 and 120. Index 0, or any other, gives 0, which
                // counts as respawning off in the checks that follow.
                switch (Index)
                {
                    case 1:
                        Settings.AllowNotebookRespawning = 15;
                        break;
                    case 2:
                        Settings.AllowNotebookRespawning = 30;
                        break;
                    case 3:
                        Settings.AllowNotebookRespawning = 60;
                        break;
                    case 4:
                        Settings.AllowNotebookRespawning = 120;
                        break;
                    default:
                        Settings.AllowNotebookRespawning = 0;
                        break;
                }

                // Only one notebook control is visible at a time. Invoking the shown control's
                // listener recomputes Settings.Notebooks under the new mode; for example, turning
                // respawning on with an empty field sets Notebooks to -1.
                if (Settings.AllowNotebookRespawning > 0)
                {
                    NotebooksCustomField.gameObject.SetActive(true);
                    NotebooksDropdown.gameObject.SetActive(false);
                    NotebooksCustomField.onValueChanged.Invoke(NotebooksCustomField.text);
                }
                else
                {
                    NotebooksCustomField.gameObject.SetActive(false);
                    NotebooksDropdown.gameObject.SetActive(true);
                    NotebooksDropdown.onValueChanged.Invoke(NotebooksDropdown.value);
                }
            });

            BSODAFriendlyFireDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                // Index 1 means on.
                Settings.AllowBSODAFriendlyFire = Index == 1;
            });

            PerPlayerPickupsDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                Settings.AllowPerPlayerPickups = Index == 1;
            });

            BaldiSpeedField.onValueChanged.AddListener(delegate (string Text)
            {
                // 0.06 - default
                // setting by value default to -1 fun :D
                float index;
                // While typing, negative values reset to 0.06 and values over 50 cap at 50, both
                // written back to the field. Values from 0 up to 0.06 are kept until editing ends.
                // Unparsable text stores -1.
                if (float.TryParse(Text, out index))
                {
                    if (index < 0) // default
                    {
                        index = 0.06f;
                        BaldiSpeedField.SetTextWithoutNotify("0.06");
                    };

                    if (index > 50f) // limit
                    {
                        index = 50f;
                        BaldiSpeedField.SetTextWithoutNotify("50");
                    };

                    Settings.BaldiSpeed = index;
                }
                else
                    Settings.BaldiSpeed = -1;
            });

            BaldiSpeedField.onEndEdit.AddListener(delegate (string Text)
            {
                float index;
                // Empty or unparsable text clears the field and stores -1.
                if (!float.TryParse(Text, out index))
                {
                    BaldiSpeedField.SetTextWithoutNotify("");
                    Settings.BaldiSpeed = -1;
                    return;
                }
                // Values from 0.06 to 50 are not written here, because the typing listener already
                // stored them. For example, "0.02" stored while typing becomes 0.06 now.
                if (index < 0.06f) // default
                {
                    index = 0.06f;

                    BaldiSpeedField.SetTextWithoutNotify("0.06");
                    Settings.BaldiSpeed = index;
                }
                if (index > 50f) // limit
                {
                    index = 50f;

                    BaldiSpeedField.SetTextWithoutNotify("50");
                    Settings.BaldiSpeed = index;
                }
            });

            PlayerSpeedField.onValueChanged.AddListener(delegate (string Text)
            {
                // 10 = default
                // 0 is not valid (cant move at all)
                float index;
                // Unparsable text leaves Settings.PlayerSpeed unchanged while typing; the end-edit
                // listener stores 10 in that case.
                if (float.TryParse(Text, out index))
                {
                    if (index < 0) // default
                    {
                        index = 10f;
                        PlayerSpeedField.SetTextWithoutNotify("10");
                    };

                    if (index > 100f) // limit
                    {
                        index = 100f;
                        PlayerSpeedField.SetTextWithoutNotify("100");
                    };

                    Settings.PlayerSpeed = index;
                }
            });

            // Once editing ends, anything below 10 rises to 10 and anything above 100 caps at 100.
            // For example, "5" stored while typing becomes 10 here.
            PlayerSpeedField.onEndEdit.AddListener(delegate (string Text)
            {
                float index;
                if (!float.TryParse(Text, out index))
                {
                    PlayerSpeedField.SetTextWithoutNotify("10");
                    Settings.PlayerSpeed = 10f;
                    return;
                }
                if (index < 10) // default
                {
                    index = 10f;

                    PlayerSpeedField.SetTextWithoutNotify("10");
                    Settings.PlayerSpeed = index;
                    return;
                }
                if (index > 100f) // limit
                {
                    index = 100f;

                    PlayerSpeedField.SetTextWithoutNotify("100");
                    Settings.PlayerSpeed = index;
                }
            });

            InfiniteItemsDropdown.onValueChanged.AddListener(delegate (int Index)
            {
                Settings.AllowInfiniteItems = Index == 1;
                // The cooldown field's parent is shown only while infinite items are on.
                InfiniteCooldownField.transform.parent.gameObject.SetActive(Settings.AllowInfiniteItems);
            });
            InfiniteCooldownField.onValueChanged.AddListener(delegate (string Text)
            {
                // 0 - default
                float index;
                // Keeps the cooldown within 0 to 30 while typing and writes the clamped text back;
                // unparsable text stores 0.
                if (float.TryParse(Text, out index))
                {
                    if (index < 0) // default
                    {
                        index = 0f;
                        InfiniteCooldownField.SetTextWithoutNotify("0");
                    };

                    if (index > 30f) // limit
                    {
                        index = 30f;
                        InfiniteCooldownField.SetTextWithoutNotify("30");
                    };

                    Settings.InfiniteItemCooldown = index;
                }
                else
                    Settings.InfiniteItemCooldown = 0;
            });

            // Applies the same 0 to 30 bounds when editing ends, and resets unparsable text to "0"
            // so the field is not left empty.
            InfiniteCooldownField.onEndEdit.AddListener(delegate (string Text)
            {
                float index;
                if (!float.TryParse(Text, out index))
                {
                    InfiniteCooldownField.SetTextWithoutNotify("0");
                    Settings.InfiniteItemCooldown = 0;
                    return;
                }
                if (index < 0) // default
                {
                    index = 0f;

                    InfiniteCooldownField.SetTextWithoutNotify("0");
                    Settings.InfiniteItemCooldown = index;
                    return;
                }
                if (index > 30f) // limit
                {
                    index = 30f;

                    InfiniteCooldownField.SetTextWithoutNotify("30");
                    Settings.InfiniteItemCooldown = index;
                }
            });
        }

        /// <summary>
        /// Each time the lobby is shown, it refreshes the player list and hides the host-only
        /// controls. Update turns the host controls and Go button back on when the room state
        /// allows.
        /// </summary>
        public override void OnEnable()
        {
            base.OnEnable();
            UpdateList();

            // Index 2 falls to the default case of OnMaxPlayersChanged, a room of 4. Because this
            // is set without notify, no room size is sent.
            MaxPlayerDropdown.SetValueWithoutNotify(2);
            MaxPlayerDropdown.RefreshShownValue();

            HostControls.SetActive(false);
            SettingsPanel.SetActive(false);
            CharacterEnabler.SetActive(false);
            GoButton.SetActive(false);
        }

        private void Update()
        {
            if (PhotonNetwork.InRoom)
            {
                // Both controls change only while the room is not visible; otherwise they keep the
                // state OnEnable or an earlier frame left.
                if(!PhotonNetwork.CurrentRoom.IsVisible)
                {
                    // Host controls need the master client, an open room and a game that has not
                    // Started.
                    HostControls.SetActive(PhotonNetwork.IsMasterClient && PhotonNetwork.CurrentRoom.IsOpen && !MultiplayerManager.instance.client.Started);
                
                    // The Go button appears once the room holds two or more players.
                    GoButton.SetActive(PhotonNetwork.CurrentRoom.PlayerCount > 1);
                }
            }
        }
        /// <summary>
        /// Maps the dropdown index to a room size: 0 gives 2, 1 gives 3, 3 gives 8, 4 gives 12, 5
        /// gives 16, and anything else, including 2, gives 4. The call does nothing outside a room
        /// or on a non-master client.
        /// </summary>
        public void OnMaxPlayersChanged(int index)
        {
            if (!PhotonNetwork.InRoom || !PhotonNetwork.IsMasterClient)
                return;

            switch (index)
            {
                case 0:
                    {
                        MultiplayerManager.instance.client.SetMaxPlayers(2);
                        break;
                    }
                case 1:
                    {
                        MultiplayerManager.instance.client.SetMaxPlayers(3);
                        break;
                    }
                case 3:
                    {
                        MultiplayerManager.instance.client.SetMaxPlayers(8);
                        break;
                    }
                case 4:
                    {
                        MultiplayerManager.instance.client.SetMaxPlayers(12);
                        break;
                    }
                case 5:
                    {
                        MultiplayerManager.instance.client.SetMaxPlayers(16);
                        break;
                    }
                default:
                    {
                        MultiplayerManager.instance.client.SetMaxPlayers(4);
                        break;
                    }
            }
        }

        

        /// <summary>
        /// Flips the flag at index i, so each click toggles that character; i must fall inside the
        /// CharacterActivated array.
        /// </summary>
        public void EnableCharacter(int i)
        {
            Settings.CharacterActivated[i] = !Settings.CharacterActivated[i];
        }

        public void StartTheGame()
        {
            // Requires at least two players, the same rule that shows the Go button.
            if (PhotonNetwork.CurrentRoom.PlayerCount <= 1)
                return;

            MultiplayerManager.instance.client.StartPreGame();
        }

        public override void OnJoinedRoom()
        {
            UpdateList();
        }

        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            UpdateList();
        }

        public override void OnPlayerLeftRoom(Player newPlayer)
        {
            UpdateList();
        }

        /// <summary>
        /// Rebuilds everything from the current Photon state, so it can run on any join, leave or
        /// enable without tracking what changed.
        /// </summary>
        private void UpdateList()
        {
            Player[] PlayerList;
            if (PhotonNetwork.InRoom)
            {
                // The text is set even while hidden. For example, 6 players show "(+2 Players)",
                // since the local player and the three slots cover four.
                MorePlayerCount.gameObject.SetActive(PhotonNetwork.CurrentRoom.PlayerCount - 4 > 0 ? true : false);
                MorePlayerCount.text = string.Format("(+{0} Players)", PhotonNetwork.CurrentRoom.PlayerCount - 4);

                PlayerList = PhotonNetwork.PlayerListOthers;

                // Keeps the previous choice and clamps it to the rebuilt list. The assignment
                // fires onValueChanged only when the index changes.
                int index2 = CustomBaldiDropdown.value;
                CustomBaldiDropdown.ClearOptions();

                List<string> names = new List<string>();

                names.AddRange(new string[]{
                    "Random",
                    "AI",
                    "<color=green>" + PhotonNetwork.LocalPlayer.NickName + "</color>"
                });

                foreach (var i in PlayerList)
                {
                    names.Add(i.NickName);
                }

                CustomBaldiDropdown.AddOptions(names);
                CustomBaldiDropdown.value = (int)Mathf.Clamp(index2, 0, names.Count - 1);
                CustomBaldiDropdown.RefreshShownValue();

                // really dumb way of hardcoding this dude
                if (PlayerList.Length + 1 >= 7)
                {
                    // PlayerList excludes the local player, so Length + 1 is the room total. Seven
                    // or more shows 9, four to six shows 8, and fewer shows 7.
                    NotebooksCustomField.placeholder.GetComponent<TMP_Text>().text = "Default: 9 (2-100)";
                }
                else if (PlayerList.Length + 1 >= 4)
                {
                    NotebooksCustomField.placeholder.GetComponent<TMP_Text>().text = "Default: 8 (2-100)";
                }
                else
                {
                    NotebooksCustomField.placeholder.GetComponent<TMP_Text>().text = "Default: 7 (2-100)";
                }
            } else
            {
                // Outside a room, every slot is hidden and cleared, and the method returns before
                // the slot updates that read PlayerList.
                MorePlayerCount.gameObject.SetActive(false);
                Player_1.SetActive(false);
                Player_2.SetActive(false);
                Player_3.SetActive(false);

                Player_1.GetComponentInChildren<TMP_Text>(true).text = "";
                Player_1.GetComponentInChildren<RawImage>(true).texture = null;
                Player_2.GetComponentInChildren<TMP_Text>(true).text = "";
                Player_2.GetComponentInChildren<RawImage>(true).texture = null;
                Player_3.GetComponentInChildren<TMP_Text>(true).text = "";
                Player_3.GetComponentInChildren<RawImage>(true).texture = null;
                return;
            }

            // Player_1
            if (PlayerList.Length >= 1)
            {
                // A slot refetches when it was hidden, or when its shown name, with colour tags
                // removed, differs from the player now in that position. Tags are removed because
                // FetchProfilePicture replaces the text with a coloured version.
                if (!Player_1.activeSelf || (Player_1.GetComponentInChildren<TMP_Text>().text != "" && RemoveTags(Player_1.GetComponentInChildren<TMP_Text>().text) != RemoveTags(PlayerList[0].NickName)))
                {
                    
                    // StartCoroutine runs the fetch up to its first yield before the next line, so
                    // the plain nickname set below is later replaced by the coloured name when the
                    // fetch succeeds.
                    StartCoroutine(FetchProfilePicture(PlayerList[0].NickName, Player_1.GetComponentInChildren<RawImage>(true), Player_1.GetComponentInChildren<TMP_Text>(true)));

                    Player_1.GetComponentInChildren<TMP_Text>(true).text = PlayerList[0].NickName != null ? PlayerList[0].NickName : "(null)";
                }
                Player_1.SetActive(true);
            } else
            {
                Player_1.SetActive(false);
                Player_1.GetComponentInChildren<TMP_Text>(true).text = "";
                Player_1.GetComponentInChildren<RawImage>(true).texture = null;
            }

            // Player_2
            if (PlayerList.Length >= 2)
            {
                // The second and third slots follow the same rule for PlayerList entries 1 and 2.
                if (!Player_2.activeSelf || (Player_2.GetComponentInChildren<TMP_Text>().text != "" && RemoveTags(Player_2.GetComponentInChildren<TMP_Text>().text) != RemoveTags(PlayerList[1].NickName)))
                {
                    StartCoroutine(FetchProfilePicture(PlayerList[1].NickName, Player_2.GetComponentInChildren<RawImage>(true), Player_2.GetComponentInChildren<TMP_Text>(true)));

                    Player_2.GetComponentInChildren<TMP_Text>(true).text = PlayerList[1].NickName != null ? PlayerList[1].NickName : "(null)";
                }
                Player_2.SetActive(true);
            }
            else
            {
                Player_2.SetActive(false);
                Player_2.GetComponentInChildren<TMP_Text>(true).text = "";
                Player_2.GetComponentInChildren<RawImage>(true).texture = null;
            }

            // Player_3
            if (PlayerList.Length >= 3)
            {
                if (!Player_3.activeSelf || (Player_3.GetComponentInChildren<TMP_Text>().text != "" && RemoveTags(Player_3.GetComponentInChildren<TMP_Text>().text) != RemoveTags(PlayerList[2].NickName)))
                {
                    StartCoroutine(FetchProfilePicture(PlayerList[2].NickName, Player_3.GetComponentInChildren<RawImage>(true), Player_3.GetComponentInChildren<TMP_Text>(true)));

                    Player_3.GetComponentInChildren<TMP_Text>(true).text = PlayerList[2].NickName != null ? PlayerList[2].NickName : "(null)";
                }
                Player_3.SetActive(true);
            }
            else
            {
                Player_3.SetActive(false);
                Player_3.GetComponentInChildren<TMP_Text>(true).text = "";
                Player_3.GetComponentInChildren<RawImage>(true).texture = null;
            }
        }

        public static string RemoveTags(string text)
        {
            // The lazy pattern removes each tag on its own. For example,
            // "<color=green>abc</color>" becomes "abc", instead of losing everything between the
            // first < and the last >.
            return Regex.Replace(text, "<.*?>", string.Empty);
        }

        private IEnumerator FetchProfilePicture(string username, RawImage ProfilePicture, TMP_Text UsernameText)
        {
            // Waits its turn, so only one request to AccountManager is in flight at a time.
            while (CurrentlyFetchingProfilePicture)
                yield return null;

            // Names that start with a tag get the default picture and are never looked up.
            if (username.StartsWith("<"))
            {
                ProfilePicture.texture = MultiplayerManager.instance.Default;

                yield break;
            }

            AccountManager.GetProfilePicture(username);

            // No yield falls between the wait above and this line, so no other coroutine can start
            // a request before the flag is set.
            CurrentlyFetchingProfilePicture = true;
            float Timeout = 15f;
            // Polls each frame for up to 15 seconds of unscaled time, so a paused or slowed
            // timeScale does not stretch the wait.
            while (Timeout > 0f && AccountManager.RetrievingProfilePicture)
            {
                Timeout -= Time.unscaledDeltaTime;

                yield return null;
            }
            // The flag is cleared before the results are read, but with no yield in between, so
            // the next queued coroutine cannot replace LatestGotProfilePicture first.
            CurrentlyFetchingProfilePicture = false;

            // Timeout only reaches 0 or below when the loop ran out of time; otherwise retrieval
            // finished and its result is used.
            if (Timeout <= 0f)
            {
                ProfilePicture.texture = MultiplayerManager.instance.Default;
                // On timeout, the default picture and a 5-second error are shown, and the name
                // keeps its plain text.
                InputManager.DisplayException(new System.Exception("Profile picture for " + username + " is unavailable at this time."), 5f);
                yield break;
            }
            ProfilePicture.texture = AccountManager.LatestGotProfilePicture;
            UsernameText.text = NameTagColor(AccountManager.LatestUserTag, username);
        }

        private string NameTagColor(string tag, string user)
        {
            // Tags match case-insensitively. For example, "Helper" puts "<color=#2f98ad>" before
            // the name, "yt" adds a red suffix after it, and unknown tags return the name
            // unchanged.
            switch (tag.ToLower())
            {
                case "creator":
                    return "<color=green>" + user;
                case "helper":
                    return "<color=#2f98ad>" + user;
                case "dev":
                case "verified":
                    return "<color=blue>" + user;
                case "yt":
                    return user + " <color=red>YT";
                case "supporter":
                    return "<color=yellow>" + user;
                default:
                    return user;
            }
        }
    }
}
