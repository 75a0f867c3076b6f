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
        using (UnityWebRequest request = UnityWebRequest.Get(InputManager.siteRequestUrl + "alertMessage"))
        {
            yield return request.SendWebRequest();
            // Any result other than success stops here; only a successful reply goes on to read the body.
            if (request.result != UnityWebRequest.Result.Success)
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
}
