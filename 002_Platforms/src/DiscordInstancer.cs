/*
 * Keeps one Discord Game SDK connection alive across scenes and publishes a presence activity that
 * describes what the player is doing. Start creates the SDK object once per run, hooks the join,
 * spectate and join-request events, and sends the first activity. After that, every scene change
 * resets the elapsed-time start and rebuilds the activity from the new scene name. Other code can
 * call UpdateActivity through CurrentInstance with extra data (an int[] of progress, a long of
 * seconds left or an int of points) to refine the text. Update pumps SDK callbacks every frame,
 * and that is the only place the event handlers and update replies get to run.
 */
using System;
using UnityEngine;
using Discord;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;

public class DiscordInstancer : MonoBehaviour
{
	Discord.Discord instance;
	ActivityManager manager;
	Discord.Activity activity;
	/// <summary>
	/// Minimum severity of SDK messages that SetLogHook forwards to LogMessage, so informational
	/// SDK messages are dropped.
	/// </summary>
	readonly Discord.LogLevel level = LogLevel.Warn;
	const long CLIENT_ID = 0L;
	/// <summary>
	/// Start of the current scene's session, in milliseconds since the Unix epoch as GetUnix
	/// produces it; OnSceneChanged resets it.
	/// </summary>
	long UNIX_TIMESTAMP = 0;

	/// <summary>
	/// Name of the active scene; the switch in UpdateActivity picks the status text from it.
	/// </summary>
	string CurrentScene = "";

	/// <summary>
	/// Set only after Start succeeds, so it stays unset when the SDK could not start.
	/// </summary>
	public static DiscordInstancer CurrentInstance { get; private set; }

	/// <summary>
	/// Max players of the room last published; Update compares against it and resends the activity
	/// when the room's size limit changes.
	/// </summary>
	int LastMaxPlayersCount;

	/// <summary>
	/// Static so it survives scene loads: once set, every later DiscordInstancer destroys itself,
	/// even after the first one was destroyed by a failure.
	/// </summary>
	static bool HasInitialized = false;

	void Start()
	{
		try
		{
			// A destroyed object compares false, so the static flag is what blocks a second
			// attempt after the first instance is gone.
			if (CurrentInstance || HasInitialized)
			{
				DestroyImmediate(gameObject);
				return;
			}
			// Set before the SDK is created, so a failure below still uses up the one attempt for
			// this run.
			HasInitialized = true;
			// If creation throws, the catch below destroys this object and the game runs on
			// without presence.
			instance = new Discord.Discord(CLIENT_ID, (ulong)Discord.CreateFlags.NoRequireDiscord);
			instance.SetLogHook(level, LogMessage);
			manager = instance.GetActivityManager();
			DontDestroyOnLoad(gameObject);

			// The elapsed timer shown in the panel starts here and restarts in OnSceneChanged.
			UNIX_TIMESTAMP = GetUnix(DateTime.UtcNow);
			CurrentScene = SceneManager.GetActiveScene().name;

			UpdateActivity();

			SceneManager.activeSceneChanged += OnSceneChanged;
			CurrentInstance = this;

			// A request is answered only through the prompt; requests that arrive while
			// multiplayer is inactive or the client has Started are logged and left unanswered.
			manager.OnActivityJoinRequest += (ref Discord.User user) =>
			{
				// A ref parameter cannot be captured by a lambda, so the id is copied for the
				// Accept callback.
				var Id = user.Id;

				LogMessage(LogLevel.Info, "Join request from: " + user.Username);

				if(MultiplayerManager.isActive && !MultiplayerManager.instance.client.Started)
				InputManager.DisplayEvent("Join request from " + user.Username + "\nAllow to join?", 10f, (EventMessage msg) =>
				{
					// Checked again because Accept can be clicked up to 10 seconds later, after
					// multiplayer may have shut down.
					if (MultiplayerManager.isActive)
						manager.SendRequestReply(Id, Discord.ActivityJoinRequestReply.Yes, (Result res) => {
							if(res == Result.Ok)
							{
								LogMessage(LogLevel.Info, "Accepted join request");
							} else
							{
								msg.SetText("Failed to accept join request.");
								LogMessage(LogLevel.Error, "Failed to accept: " + res.ToString());
							}
						});
					// Dismisses the prompt as soon as the reply is sent, without waiting for its
					// result.
					msg.Disappear();
				}, "Accept");
			};

			// Spectate and join both pass the raw secret on unchanged; only its spectate- or join-
			// prefix, built in UpdateActivity, differs between them.
			manager.OnActivitySpectate += (string secret) =>
			{
				LogMessage(LogLevel.Info, "Spectating Discord match");
				InputManager.DisplayEvent("Joining invited game", 10f, null, "OK");
				InputManager.DiscordInteractedJoin(secret);
			};

			manager.OnActivityJoin += (string secret) =>
			{
				LogMessage(LogLevel.Info, "Joining Discord match");
				InputManager.DisplayEvent("Joining invited game", 10f, null, "OK");
				InputManager.DiscordInteractedJoin(secret);
			};

			manager.RegisterCommand("pelretor://");
		} catch(Exception exception) {
			// Exceptions whose message is exactly InternalError are not logged, but every failure
			// destroys the object.
			if(exception.Message != "InternalError")
				Debug.LogException(exception);
			DestroyImmediate(gameObject);
		}
	}

	long GetUnix(DateTime date)
	{
		DateTime origin = DateTime.UnixEpoch;

		// Milliseconds since the Unix epoch, never below 1: the epoch itself gives 0 and is raised
		// to 1, and 2.5 seconds after it gives 2500.
		return Math.Max(1L, Convert.ToInt64((date - origin).TotalMilliseconds));
	}

	/// <summary>
	/// CustomData refines the text: an int[] of {current, total, phase}, where phase 99 means an
	/// ending and 1 means exits; a long of seconds left for hide and seek; or an int of points or a
	/// maze number. Other types are ignored. Does nothing until the SDK is ready, and logs any
	/// exception instead of throwing it.
	/// </summary>
	public void UpdateActivity(object CustomData = null)
	{
		try
		{
			if (manager is null) return;
			switch (CurrentScene)
			{
				case "MM_Connect":
					string multPart = "";
					if (PhotonNetwork.InRoom)
					{
						Room room = PhotonNetwork.CurrentRoom;
						multPart = room.IsOpen ? "Multiplayer (joinable) - Lobby Room" : "Multiplayer - Lobby Room";
						// With findMaster set, id 0 resolves to the master client, so every player
						// in the room builds the same host-nickname-plus-room-name id.
						string roomMd5Id = room.GetPlayer(0, true).NickName + room.Name;
						// The match secret hashes an m-prefixed id, so it differs from the party
						// id, which hashes the bare id.
						Discord.ActivitySecrets secrets = new Discord.ActivitySecrets
						{
							Match = AccountScript.md5hash("m" + roomMd5Id)
						};

						if (room.IsOpen)
						{
							string Visible = "";
							if (room.IsVisible)
							{
								string lobbyName = MultiplayerManager.instance.client.GetLobby().Name;

								if (lobbyName == "Cooperative")
									Visible = "_coop";
								else if (lobbyName == "Competitive")
									Visible = "_comp";
							}

							// Example: an open, visible room abc in region eu and the Cooperative
							// lobby gives join-abc-eu_coop; a hidden room gets no suffix.
							secrets.Join = "join-" + room.Name + "-" + PhotonNetwork.CloudRegion + Visible;
						}

						activity = new Discord.Activity
						{
							Details = multPart,
							State = "In Room",
							Party = new Discord.ActivityParty
							{
								Id = AccountScript.md5hash(roomMd5Id),
								Size = new ActivityPartySize
								{
									CurrentSize = room.PlayerCount,
									MaxSize = room.MaxPlayers
								},
								Privacy = room.IsOpen && room.IsVisible ? ActivityPartyPrivacy.Public : ActivityPartyPrivacy.Private
							},
							Secrets = secrets,
							Timestamps = new Discord.ActivityTimestamps
							{
								Start = UNIX_TIMESTAMP,
							},
							SupportedPlatforms = 1u << 0 | 1u << 1,
							Instance = true
						};
						// Recorded so that Update does not resend just because of this room.
						LastMaxPlayersCount = room.MaxPlayers;
					} else
					{
						activity = new Discord.Activity
						{
							Details = "Multiplayer Hub",
							State = "In Hub",
							Timestamps = new Discord.ActivityTimestamps
							{
								Start = UNIX_TIMESTAMP,
							},
						};
					}
					break;
				case "MM_Disconnected":
					activity = new Discord.Activity
					{
						Details = "Disconnected",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP,
						},
				};
					break;
				case "School":
					string part2 = "";
					string currentMode = Settings.GetString("CurrentMode", "");
					string currentType = Settings.GetString("ModeType", "Normal");
					if (currentMode == "story")
					{
						// Example: {3, 7, 0} gives 3/7 Notebooks, and {2, 4, 1} gives 2/4 Exits.
						if (CustomData != null && CustomData.GetType() == typeof(int[]))
						{
							int[] parsedData = (int[])CustomData;
							if (parsedData[2] == 99)
							{
								part2 += "In an Ending";
							} else if (parsedData[2] == 1)
							{
								part2 += parsedData[0].ToString() + "/" + parsedData[1].ToString() + " Exits";
							} else
							{
								part2 += parsedData[0].ToString() + "/" + parsedData[1].ToString() + " Notebooks";
							}
						} else
						{
							// Without progress data, reads the scene's game controller; four or
							// more exits counts as an ending.
							GameControllerScript gc = FindFirstObjectByType<GameControllerScript>();
							if(gc.exitsReached >= 4)
							{
								part2 += "In an Ending";
							} else if(gc.exitsReached > 0)
							{
								part2 += gc.exitsReached.ToString() + "/4 Exits";
							} else
							{
								part2 += gc.notebooks.ToString() + "/" + gc.maxNotebooks.ToString() + " Notebooks";
							}
						}
						if (currentType == "NULL")
						{
							part2 += " - NULL Style";
						} else if (currentType == "BB")
						{
							part2 += " - Birthday Bash";
						} else
						{
							part2 += " - Story Mode";
						}
					} else if (currentMode == "hideAndSeekGame")
					{
						// Builds its own activity and leaves the switch early, so hide and seek
						// skips the multiplayer and solo branches below.
						part2 = "Hide & Seek with Baldi - Classic Schoolhouse";
						activity = new Discord.Activity
						{
							Details = part2,						
							State = "Round " + PlayerPrefs.GetInt("HAS_Rounds", 1).ToString() + "/" + PlayerPrefs.GetInt("HAS_MRounds", 3).ToString(),
						};

						if (CustomData != null && CustomData.GetType() == typeof(long))
						{
							activity.Timestamps = new Discord.ActivityTimestamps
							{
								Start = UNIX_TIMESTAMP,
								End = GetUnix(DateTime.UtcNow.AddSeconds((long)CustomData))
							};
						}
						else
						{
							activity.Timestamps = new Discord.ActivityTimestamps
							{
								Start = UNIX_TIMESTAMP
							};
						}
						break;
					} else if(currentMode == "endless")
					{
						if(CustomData != null && CustomData.GetType() == typeof(int[]))
						{
							int[] parsedData = (int[])CustomData;

							part2 += parsedData[0].ToString() + "/" + parsedData[1].ToString() + " Notebooks - Endless Mode";
						} else
						{
							part2 = FindFirstObjectByType<GameControllerScript>().notebooks.ToString() + " Notebooks - Endless Mode";
						}
					}
					// In multiplayer the mode text built above is discarded, because part2 is
					// rebuilt from the room state.
					if (MultiplayerManager.isActive && PhotonNetwork.IsConnected)
					{
						Room room = PhotonNetwork.CurrentRoom;
						// Connected but not in a room: returns before sending, so the previous
						// status stays visible.
						if (room is null) return;

						string roomMd5Id = room.GetPlayer(0, true).NickName + room.Name;

						MultiplayerManager.GameSettings settings = MultiplayerManager.instance.CurrentSettings;

						bool SendSpectateJoin = false;

						// A JoinInProgress of 1 never shows the joinable label.
						part2 = room.IsOpen && settings.JoinInProgress != 1 ? "Multiplayer (joinable) - " : "Multiplayer - ";
						if (CustomData != null && CustomData.GetType() == typeof(int[]))
						{
							int[] parsedData = (int[])CustomData;
							// The ending and exits phases drop the joinable label and switch the
							// invite to spectating.
							if (parsedData[2] == 99)
							{
								part2 = "Multiplayer - ";
								SendSpectateJoin = true;
								part2 += "In an Ending";
							} else if (parsedData[2] == 1)
							{
								part2 = "Multiplayer - ";
								SendSpectateJoin = true;
								part2 += parsedData[0].ToString() + "/" + parsedData[1].ToString() + " Exits";
							} else
							{
								part2 += parsedData[0].ToString() + "/" + parsedData[1].ToString() + " Notebooks";
							}
						} else
						{
							// This fallback never sets SendSpectateJoin, so exits read from the
							// controller alone do not switch the invite to spectating.
							GameControllerScript gc = FindFirstObjectByType<GameControllerScript>();
							if (gc.exitsReached > 0)
							{
								part2 = "Multiplayer - ";
								part2 += gc.exitsReached.ToString() + "/4 Exits";
							} else
							{
								part2 += gc.notebooks.ToString() + "/" + gc.maxNotebooks.ToString() + " Notebooks";
							}
						}							

						activity = new Discord.Activity
						{
							Details = part2,
							State = "In Room",
							Party = new Discord.ActivityParty
							{
								Id = AccountScript.md5hash(roomMd5Id),
								Size = new ActivityPartySize
								{
									CurrentSize = room.PlayerCount,
									MaxSize = room.MaxPlayers
								},
								Privacy = room.IsOpen && room.IsVisible ? ActivityPartyPrivacy.Public : ActivityPartyPrivacy.Private
							},
							Timestamps = new Discord.ActivityTimestamps
							{
								Start = UNIX_TIMESTAMP,
							},
							SupportedPlatforms = 1u << 0 | 1u << 1,
							Instance = true
						};
						LastMaxPlayersCount = room.MaxPlayers;

						Discord.ActivitySecrets secrets = new Discord.ActivitySecrets
						{
							Match = AccountScript.md5hash("m" + roomMd5Id)
						};
						if (room.IsOpen)
						{							
							string Visible = "";
							if(room.IsVisible)
							{
								string lobbyName = MultiplayerManager.instance.client.GetLobby().Name;

								if (lobbyName == "Cooperative")
									Visible = "_coop";
								else if (lobbyName == "Competitive")
									Visible = "_comp";
							}

							// Spectate takes priority over join; a closed room or any other
							// JoinInProgress value sends only the match secret.
							if(SendSpectateJoin || settings.JoinInProgress == 1)
							{
								secrets.Spectate = "spectate-" + room.Name + "-" + PhotonNetwork.CloudRegion + Visible;
							} else if(settings.JoinInProgress == 2)
							{
								secrets.Join = "join-" + room.Name + "-" + PhotonNetwork.CloudRegion + Visible;
							}
						}
						activity.Secrets = secrets;
					}	else
					{
						activity = new Discord.Activity {
							Details = part2,
							State = "Classic Schoolhouse",
							Timestamps = new Discord.ActivityTimestamps
							{
								Start = UNIX_TIMESTAMP
							}
						};
					}
					// Here a long only resets the timestamps to start-only; only hide and seek
					// uses the countdown end.
					if (CustomData != null && CustomData.GetType() == typeof(long))
					{
						activity.Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						};
					}
					break;
				case "School_2":
					string part3 = "";
					string currentMode2 = Settings.GetString("CurrentMode", "");
					// Grand Opening repeats the School story and endless text without multiplayer
					// handling or style labels.
					if (currentMode2 == "story")
					{
						if (CustomData != null && CustomData.GetType() == typeof(int[]))
						{
							int[] parsedData = (int[])CustomData;
							if (parsedData[2] == 99)
							{
								part3 += "In an Ending";
							}
							else if (parsedData[2] == 1)
							{
								part3 += parsedData[0].ToString() + "/" + parsedData[1].ToString() + " Exits";
							}
							else
							{
								part3 += parsedData[0].ToString() + "/" + parsedData[1].ToString() + " Notebooks";
							}
						}
						else
						{
							GameControllerScript gc = FindFirstObjectByType<GameControllerScript>();
							if (gc.exitsReached >= 4)
							{
								part3 += "In an Ending";
							}
							else if (gc.exitsReached > 0)
							{
								part3 += gc.exitsReached.ToString() + "/4 Exits";
							}
							else
							{
								part3 += gc.notebooks.ToString() + "/" + gc.maxNotebooks.ToString() + " Notebooks";
							}
						}
						part3 += " - Story Mode";
					} else if (currentMode2 == "hideAndSeekGame")
					{
						part3 = "Hide & Seek with Baldi - Grand Opening";
						activity = new Discord.Activity
						{
							Details = part3,
							State = "Round " + PlayerPrefs.GetInt("HAS_Rounds", 1).ToString() + "/" + PlayerPrefs.GetInt("HAS_MRounds", 3).ToString(),
						};

						if (CustomData != null && CustomData.GetType() == typeof(long))
						{
							activity.Timestamps = new Discord.ActivityTimestamps
							{
								Start = UNIX_TIMESTAMP,
								End = GetUnix(DateTime.UtcNow.AddSeconds((long)CustomData))
							};
						}
						else
						{
							activity.Timestamps = new Discord.ActivityTimestamps
							{
								Start = UNIX_TIMESTAMP
							};
						}
						break;
					}
					else if (currentMode2 == "endless")
					{
						if (CustomData != null && CustomData.GetType() == typeof(int[]))
						{
							int[] parsedData = (int[])CustomData;

							part3 += parsedData[0].ToString() + "/" + parsedData[1].ToString() + " Notebooks - Endless Mode";
						}
						else
						{
							part3 = FindFirstObjectByType<GameControllerScript>().notebooks.ToString() + " Notebooks - Endless Mode";
						}
					}

					// Always rebuilt from part3, so story and endless both end up in this solo
					// state; only hide and seek left earlier.
					activity = new Discord.Activity
					{
						Details = part3,
						State = "Grand Opening",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					if (CustomData != null && CustomData.GetType() == typeof(long))
					{
						activity.Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						};
					}
					break;
				case "HAS Results":
					activity = new Discord.Activity
					{
						Details = "Hide & Seek with Baldi - Results",
						State = "Round " + PlayerPrefs.GetInt("HAS_Rounds", 1).ToString() + "/" + PlayerPrefs.GetInt("HAS_MRounds", 3).ToString(),
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				case "BusCamping":
					activity = new Discord.Activity
					{
						Details = "At a Bus Stop - Camping",
						State = "Camping Mode",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				case "FarmCamping":
					activity = new Discord.Activity
					{
						Details = "At a Bus Stop - " + Settings.GetString("FarmMode", ""),
						State = "Farming Mode",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				case "CampScene":
					activity = new Discord.Activity
					{
						Details = "At a Campsite - Camping Mode",
						State = "0 Points",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					// An int gives the score, so 12 shows 12 Points; otherwise 0 Points stays.
					if(CustomData != null && CustomData.GetType() == typeof(int))
					{
						activity.State = ((int)CustomData).ToString() + " Points";
					}
					break;
				case "FarmScene":
					activity = new Discord.Activity
					{
						Details = "At a Maze - Farming Mode",
						State = "A Maze",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					// An int gives the maze number, so 3 shows Maze 3.
					if (CustomData != null && CustomData.GetType() == typeof(int))
					{
						activity.State = "Maze " + ((int)CustomData).ToString();
					}
					break;
				case "Farm":
					activity = new Discord.Activity
					{
						Details = "At a Barn - Farming Mode",
						State = "0 Points",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					if (CustomData != null && CustomData.GetType() == typeof(int))
					{
						activity.State = ((int)CustomData).ToString() + " Points";
					}
					break;
				case "Loading":
					activity = new Discord.Activity
					{
						Details = "Loading",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				case "Warning":
					activity = new Discord.Activity
					{
						Details = "Warning Screen",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				case "MainMenu":
					activity = new Discord.Activity
					{
						Details = "In the Main Menu",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				case "Starter":
					activity = new Discord.Activity
					{
						Details = "In the Elevator",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				case "Shop":
					activity = new Discord.Activity
					{
						Details = "Shopping",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				case "Logon":
					activity = new Discord.Activity
					{
						Details = "Logging in",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				// These scenes return before any update is sent, so the last published status
				// stays visible.
				case "GameRestarter":
				case "THREEAM":
					return;
				case "GameOver":
				case "GameOver1":
					activity = new Discord.Activity
					{
						Details = "Just Game Over!",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				case "RestartError":
					activity = new Discord.Activity
					{
						Details = "Crashed! - " + GameAbortedScript.errorCode,
						State = "Crashed!",
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
				default:
					// Any unlisted scene is shown by its raw scene name.
					activity = new Discord.Activity
					{
						Details = "In " + CurrentScene,
						Timestamps = new Discord.ActivityTimestamps
						{
							Start = UNIX_TIMESTAMP
						}
					};
					break;
			}

			// The reply arrives through RunCallbacks in Update; NotRunning means the client has
			// gone, so the whole object is torn down.
			manager.UpdateActivity(activity, (Discord.Result result) =>
			{
				if(result == Result.NotRunning)
				{
					NoLongerRunning();
					return;
				}
				if(result != Result.Ok)
				{
					LogMessage(LogLevel.Error, "Failed to update with a status of " + result.ToString());
				}
			});
		} catch (Exception exception) {
			Debug.LogException(exception);
		}
	}

	void OnSceneChanged(Scene lastScene, Scene NewScene)
	{
		// Resetting the start makes the panel's elapsed time count from entry into each scene.
		CurrentScene = NewScene.name;
		UNIX_TIMESTAMP = GetUnix(DateTime.UtcNow);
		UpdateActivity();
	}

	void LogMessage(LogLevel level, string message)
	{
		switch (level)
		{
			case LogLevel.Error:
				Debug.LogError("[Discord RPC] " + message);
				break;
			case LogLevel.Warn:
				Debug.LogWarning("[Discord RPC] " + message);
				break;
			default:
				Debug.Log("[Discord RPC] " + message);
				break;
		}
	}

	void Update()
	{
		if(instance is not null)
		{
			// Must run every frame, because SDK events and update replies are dispatched only from
			// here.
			instance.RunCallbacks();
			// Refreshes only when the room's max players changes; a change in player count alone
			// does not trigger an update here.
			if (PhotonNetwork.IsConnected && PhotonNetwork.InRoom && PhotonNetwork.CurrentRoom.MaxPlayers != LastMaxPlayersCount)
			{
				LastMaxPlayersCount = PhotonNetwork.CurrentRoom.MaxPlayers;
				UpdateActivity();
			}
		}
	}


	void OnDestroy()
	{
		// instance is still null if the SDK constructor threw in Start.
		if (instance != null)
			instance.Dispose();
	}

	void NoLongerRunning()
	{
		LogMessage(LogLevel.Warn, "Discord is no longer running, destroying Discord instance");
		// OnDestroy then disposes the SDK instance.
		DestroyImmediate(gameObject);
	}
}
