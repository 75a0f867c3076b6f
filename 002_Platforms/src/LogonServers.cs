/*
 * Checks server status before showing the logon screen, and rechecks whenever the offline flag
 * changes. Connect shows a connecting panel and requests the status endpoint with the current
 * version. On a transport error or an unavailable status, it shows the failure panel and the
 * message. If the server is available, a saved account and session are passed once to
 * AccountScript and then deleted; otherwise the logon screen appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class LogonServers : MonoBehaviour
{
    private class StatusResponse
    {
        public string message;
        public bool available;
    }

    public GameObject connection;
    public GameObject failure;
    public GameObject logonScreen;
    /// <summary>
    /// Static copy of logonScreen, set in Start, so other code can reach the screen without this
    /// component.
    /// </summary>
    public static GameObject thisLogonScreen;
    /// <summary>
    /// Last offline state seen (true means online); Update reconnects each time
    /// ApplicationConfigure.IsOffline differs from it.
    /// </summary>
    private bool connect;
    
    void Start()
    {
        thisLogonScreen = logonScreen;
        StartConnection();
        connect = true;
    }

    void Update()
    {
        if (ApplicationConfigure.IsOffline && connect)
        {
            connect = false;
            StartConnection();
        }
        if (!ApplicationConfigure.IsOffline && !connect)
        {
            connect = true;
            StartConnection();
        }
    }

    public void StartConnection()
    {
        // Stops any check already running, so only one Connect is active at a time.
        StopAllCoroutines();
        StartCoroutine(Connect());
    }

    private IEnumerator Connect()
    {
        logonScreen.SetActive(false);
        connection.SetActive(true);
        connection.GetComponentInChildren<TMPro.TMP_Text>().text = "Connecting to server";
        failure.SetActive(false);
        UnityWebRequest request = UnityWebRequest.Get(InputManager.siteRequestUrl + "pelretorCommunityStatus?v=" + VersionInput.currentVersion);
        yield return request.SendWebRequest();
        // HTTP error statuses skip this branch, so their body can still be parsed and its message
        // shown.
        if (!string.IsNullOrEmpty(request.error) && request.result != UnityWebRequest.Result.ProtocolError)
        {
            InputManager.DisplayException(new Exception(request.error), 5f);
            connection.SetActive(false);
            failure.SetActive(true);
            yield break;
        }
        StatusResponse response;
        try {
            response = JsonUtility.FromJson <StatusResponse> (request.downloadHandler.text);
            if (response == null) throw new Exception("Non-type JSON response received: " + request.downloadHandler.text.Substring(0, 30));
        }
        catch (Exception e) {
            // Unparseable or null JSON becomes an unavailable status whose message is the raw
            // body.
            response = new StatusResponse() { available = false, message = request.downloadHandler.text ?? "Unable to check the status of PELRETOR Community."};

            Debug.LogError(e);
        }
        if (!response.available) {
            InputManager.DisplayException(new Exception(response.message), 15f);
            connection.SetActive(false);
            failure.SetActive(true);
            yield break;
        }
        console.log(response.message);
        if (Settings.HasKey("Account") & Settings.HasKey("AccountSession"))
        {
            AccountScript.script.StartCoroutine(AccountScript.script.logonFromLaunchProcess(Settings.GetString("Account", ""), Settings.GetString("AccountSession", "")));
            connection.GetComponentInChildren<TMPro.TMP_Text>().text = "Connecting account";
            failure.SetActive(false);
            Settings.DeleteKey("Account");
            Settings.DeleteKey("AccountSession");
        }
        else
        {
            logonScreen.SetActive(true);
            connection.SetActive(false);
            failure.SetActive(false);
        }
        yield break;
    }
}
