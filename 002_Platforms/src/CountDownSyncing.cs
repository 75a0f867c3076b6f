/*
 * Connects to the event server and, through the public C001 to C003 steps, looks up and joins the
 * event room. On failure it falls back to the Starter scene; otherwise it tracks the synced level
 * load. Status text is shown only on the performance platform. LoadLevelRoutine fills the
 * SceneLoader's progress UI and stores the current player list in MultiplayerManager.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;
using Multiplayer;
using UnityEngine.Networking;

public class CountDownSyncing : MonoBehaviour
{
    private Multiplayer.Client client;
    private MultiplayerManager manager;
    public static bool e001;
    public TMP_Text TextToEdit;
    public TMP_Text _TextToEdit;
    void Awake()
    {
        // Client and MultiplayerManager must sit on the same GameObject as this component.
        client = GetComponent<Multiplayer.Client>();
        manager = GetComponent<MultiplayerManager>();

        SetText("Connecting to master server");
        client.EventServer_Connect();
        manager.isBaldi = false;
        // Reset here and set by LoadLevelRoutine once the active scene changes.
        e001 = false;
    }

    public void SetText(string text)
    {
        if (TextToEdit != null && IsPerformancePlatform())
        {
            TextToEdit.text = text;
        }
    }

    public void C001()
    {
        StartCoroutine(FindRoomRoutine());
    }

    public void C002()
    {
        SceneManager.LoadScene("Starter");
        // The message stays up for 10 seconds.
        InputManager.DisplayEvent("Unable to join room, please check if there's an available server.", Color.red, 10f);
        Destroy(gameObject, 0f);
    }

    public void C003()
    {
        SetText("Waiting for management");
        // With scene syncing on, this client follows the level loads that the room's master client
        // starts.
        PhotonNetwork.AutomaticallySyncScene = true;
        StartCoroutine(LoadLevelRoutine());
    }

    private bool IsPerformancePlatform()
    {
        return GameOptimizer.OptimizationDefault;
    }

    IEnumerator LoadLevelRoutine()
    {
        // The handler is declared as null first, so the lambda can unsubscribe itself and fires
        // only on the first scene change.
        UnityEngine.Events.UnityAction<Scene, Scene> action = null;
        action = (Scene scene1, Scene scene2) =>
        {
            e001 = true;
            SceneManager.activeSceneChanged -= action;
        };
        SceneManager.activeSceneChanged += action;

        // This waits in real time, so it is unaffected by timeScale, before looking up the
        // SceneLoader.
        yield return new WaitForSecondsRealtime(0.08f);

        SceneLoader sl = FindObjectOfType<SceneLoader>();
        float progress = PhotonNetwork.LevelLoadingProgress;

        if (IsPerformancePlatform())
        {
            sl.textProgress.color = Color.white;
        }

        manager.PlayerList = GetLatestPlayerList();
        SetText("Loading level assets");
        while (progress < 1)
        {
            // A raw progress of 0.9 counts as complete: 0.45 becomes 0.5 and shows 50%, while 0.9
            // becomes 1 and ends the loop.
            progress = Mathf.Clamp01(PhotonNetwork.LevelLoadingProgress / 0.9f);
            sl.slider.value = progress;
            float percent = progress * 100f;
            sl.textProgress.text = Mathf.CeilToInt(percent).ToString() + "%";
            yield return null;
        }
        // The final values are forced, so the UI always ends at 100% whatever the last sampled
        // value was.
        sl.slider.value = 1;
        sl.textProgress.text = "100%";
        sl.status.fontStyle = FontStyles.Normal;
        sl.status.text = "!!!";

        Debug.unityLogger.Log("[EVENT MANAGER]", "HERE WE GO!");
    }

    public MultiplayerManager.PlayerListItem[] GetLatestPlayerList()
    {
        var Players = new List<MultiplayerManager.PlayerListItem>();

        var self = new MultiplayerManager.PlayerListItem();
        self.username = PhotonNetwork.LocalPlayer.NickName;
        // The local player is always first; a missing tag becomes an empty string and a missing
        // device becomes "null".
        self.tag = (string)PhotonNetwork.LocalPlayer.CustomProperties["tag"] ?? "";
        self.device = (string)PhotonNetwork.LocalPlayer.CustomProperties["device"] ?? "null";
        Players.Add(self);

        foreach (var player in PhotonNetwork.PlayerListOthers)
        {
            var newUser = new MultiplayerManager.PlayerListItem();
            // The player named SERVER is left out of the list.
            if (player.NickName == "SERVER") continue;
            newUser.username = player.NickName;
            newUser.tag = (player.CustomProperties == null ? "" : (string)player.CustomProperties["tag"]) ?? "";
            // When CustomProperties itself is null, the device is an empty string, because ?? only
            // replaces null.
            newUser.device = (player.CustomProperties == null ? "" : (string)player.CustomProperties["device"]) ?? "null";
            Players.Add(newUser);
        }

        return Players.ToArray();
    }

    IEnumerator FindRoomRoutine()
    {
        SetText("Finding available server");
        string RoomID = "-";
        var req = UnityWebRequest.Get(InputManager.siteRequestUrl + "Event/RoomId");
        yield return req.SendWebRequest();
        // The response body is used as the room id, with "-" when the text is null.
        RoomID = req.downloadHandler.text ?? "-";
        req.Dispose();
        SetText("Joining server");
        client.JoinRoom(RoomID);
    }
}
