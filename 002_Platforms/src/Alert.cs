/*
 * Fetches an alert message from the game's site when the scene starts. If the reply body is not
 * empty, it shows the message object with that text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;

public class Alert : MonoBehaviour
{
    public GameObject message;
    public TMP_Text text;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(GetAlert());
    }

    IEnumerator GetAlert()
    {
        UnityWebRequest request = UnityWebRequest.Get(InputManager.siteRequestUrl + "alertMessage");
        yield return request.SendWebRequest();
        // Only connection errors stop here; any other result goes on to read the body.
        if (request.result == UnityWebRequest.Result.ConnectionError)
        {
            console.error("Unable to receive alert message: " + request.error);
            yield break;
        }
        string response = request.downloadHandler.text;
        if (response != "")
        {
            message.SetActive(true);
            text.text = response;
        }
    }
}
