/*
 * Shows a painting fetched from the game's site and cached as a PNG in persistent storage. Start
 * begins the download and at once shows any cached copy. The coroutine asks the site for JSON
 * naming an image URL, downloads that image, overwrites the cache and reloads the painting. The
 * newest image therefore appears once downloaded and serves as the fallback on the next launch.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.IO;

public class ArtPainting : MonoBehaviour
{
    public RawImage painting;

    private Texture2D loadedTexture;

    private string path
    {
        get
        {
            return Application.persistentDataPath + "/art_image.png";
        }
    }

    void Start()
    {
        StartCoroutine(getImage());
        ReloadPaintingFromSource();
    }

    IEnumerator getImage()
    {
        using UnityWebRequest request = UnityWebRequest.Get(InputManager.siteRequestUrl + "elevatorArtImage");
        yield return request.SendWebRequest();
        if (request.result == UnityWebRequest.Result.ConnectionError)
        {
            console.error("Receiving paint error: " + request.error);
            yield break;
        }

        HTTPResponse response;

        // try to get proper json
        try
        {
            // JsonUtility fills the public fields by name. Unparseable or null replies become a
            // failed response with error code 99, so one check below covers both cases.
            response = JsonUtility.FromJson<HTTPResponse>(request.downloadHandler.text);
            if (response == null)
                throw new System.Exception("Non-JSON response");
        }
        catch (System.Exception ex)
        {
            response = new HTTPResponse()
            {
                error = "INVALID JSON RESPONSE: " + ex.Message,
                errorCode = 99,
                success = false
            };
        }

        if (!response.success)
        {
            console.error("Receiving paint error: " + "(Error Code " + response.errorCode + ") " + response.error);
            yield break;
        }

        using UnityWebRequest paintingRequest = UnityWebRequestTexture.GetTexture(response.imageurl);
        yield return paintingRequest.SendWebRequest();
        if (paintingRequest.result != UnityWebRequest.Result.Success)
        {
            console.error("Receiving paint error: " + paintingRequest.error);

            yield break;
        }

        // The texture is re-encoded, so the cache is always PNG whatever format the server sent.
        Texture2D downloadedTexture = ((DownloadHandlerTexture)paintingRequest.downloadHandler).texture;
        File.WriteAllBytes(path, downloadedTexture.EncodeToPNG());
        Destroy(downloadedTexture);
        ReloadPaintingFromSource();
    }

    void ReloadPaintingFromSource()
    {
        if (!File.Exists(path))
            return;

        // The new texture takes its starting size from the current painting texture, which must be
        // set. LoadImage then resizes it to the file's dimensions.
        Texture2D myTexture = new Texture2D(painting.texture.width, painting.texture.height, TextureFormat.RGBA32, false);
        myTexture.LoadImage(File.ReadAllBytes(path));
        // Point filtering keeps pixels sharp when the image is scaled.
        myTexture.filterMode = FilterMode.Point;
        painting.texture = myTexture;
        if (loadedTexture != null)
            Destroy(loadedTexture);
        loadedTexture = myTexture;
    }

    class HTTPResponse
    {
        public bool success;
        public int errorCode;
        public string error;
        public string imageurl;
        public int s;
    }
}
