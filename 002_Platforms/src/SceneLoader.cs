/*
 * Loads scenes behind a progress slider and percentage text, optionally holding activation until
 * ReadyToLoad is called. LoadSceneAsync hands the work to AsyncLoadOperation, which for starter
 * scenes may first run CheckForNewSchoolhouse to fetch, cache and load content bundles into the
 * static LoadedBundle. Progress is shown as load progress divided by 0.9, since Unity's load stops
 * at 0.9 while activation is disallowed. The SkipUpdatesAndGaps setting drops the short real-time
 * pauses and lets starter scenes activate as soon as they load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    public Slider slider;

    public TMP_Text textProgress;

    /// <summary>
    /// Set by ReadyToLoad; AsyncLoadOperation polls it each frame before letting a held scene
    /// activate.
    /// </summary>
    public bool LoadResult;

    public bool isLoadingStarterScenes;

    public bool dontLoadWhenNotReady;

    public GameObject loadButton;

    /// <summary>
    /// Static, so a bundle loaded once survives scene changes and lets CheckForNewSchoolhouse skip
    /// the online check.
    /// </summary>
    public static AssetBundle LoadedBundle;

    public TMP_Text status;

    public GameObject loadText;

    /// <summary>
    /// Scene progress scaled to 0..1; the starter loop stops once it reaches 1.
    /// </summary>
    private float progress;

    public void ReadyToLoad()
    {
        this.LoadResult = true;
    }

    public void LoadScene(string scene)
    {
        this.LoadScene(false, scene);
    }

    /// <summary>
    /// Loads on top of the open scenes, with no progress display.
    /// </summary>
    public void AddScene(string scene)
    {
        SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
    }

    public void LoadSceneAsync(string scene)
    {
        this.LoadScene(true, scene);
    }

    /// <summary>
    /// For starter scenes no operation is started here; AsyncLoadOperation starts it later, after
    /// any content check. Otherwise the load begins immediately and the coroutine only tracks it.
    /// </summary>
    private void LoadScene(bool async, string scene)
    {
        if (async)
        {
            if (this.isLoadingStarterScenes)
            {
                if (!this.dontLoadWhenNotReady)
                {
                    base.StartCoroutine(this.AsyncLoadOperation(null, false, scene));
                    return;
                }
                base.StartCoroutine(this.AsyncLoadOperation(null, true, scene));
                return;
            }
            else
            {
                if (!this.dontLoadWhenNotReady)
                {
                    base.StartCoroutine(this.AsyncLoadOperation(SceneManager.LoadSceneAsync(scene), false, scene));
                    return;
                }
                base.StartCoroutine(this.AsyncLoadOperation(SceneManager.LoadSceneAsync(scene), true, scene));
                return;
            }
        }
        else
        {
            SceneManager.LoadScene(scene);
        }
    }

    private IEnumerator AsyncLoadOperation(AsyncOperation sceneLoaderStatus, bool dontLoadUntilReady, string scene)
    {
        if (this.isLoadingStarterScenes)
        {
            // A null operation marks a call from LoadScene, the only route that runs the content
            // check, and the check applies only to School_2.
            if (sceneLoaderStatus == null && scene == "School_2")
            {
                yield return StartCoroutine(CheckForNewSchoolhouse());
            }
            // LoadedBundle still null means the check or load failed, so the player is warned that
            // the level may be outdated.
            if (scene == "School_2" && LoadedBundle == null)
            {
                InputManager.DisplayEvent("The Grand Opening Schoolhouse may be outdated, as we are unable to update it at this time.", 5f);
            }
            // Short pauses show each status; WaitForSecondsRealtime keeps them independent of
            // timeScale.
            if (sceneLoaderStatus == null)
            {
                this.status.text = "Waiting for management";
                if (!Settings.GetBool("SkipUpdatesAndGaps", false))
                {
                    yield return new WaitForSecondsRealtime(0.35f);
                }
            }
            this.status.text = "Loading level assets";
            if (!Settings.GetBool("SkipUpdatesAndGaps", false))
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            sceneLoaderStatus = SceneManager.LoadSceneAsync(scene);
            // Activation is held unless SkipUpdatesAndGaps is on, so the scene stays at 0.9
            // progress until released below.
            sceneLoaderStatus.allowSceneActivation = Settings.GetBool("SkipUpdatesAndGaps", false);
            while (this.progress < 1f)
            {
                // E.g. raw progress 0.45 shows 50%; at 0.9 the value reaches 1 and the loop ends.
                this.progress = Mathf.Clamp01(sceneLoaderStatus.progress / 0.9f);
                this.slider.value = this.progress;
                float percent = this.progress * 100f;
                this.textProgress.text = Mathf.CeilToInt(percent).ToString() + "%";
                yield return null;
            }
            // With dontLoadWhenNotReady the load button appears and the scene waits for
            // ReadyToLoad.
            if (dontLoadUntilReady)
            {
                this.slider.value = this.slider.maxValue;
                this.status.text = "Waiting for confirmation...";
                this.loadButton.SetActive(true);
                while (!this.LoadResult)
                {
                    yield return null;
                }
                this.status.fontStyle = FontStyles.Normal;
                this.status.text = SceneLoader.GetRandomText();
                this.loadButton.SetActive(false);
                if (!Settings.GetBool("SkipUpdatesAndGaps", false))
                {
                    yield return new WaitForSecondsRealtime(0.15f);
                }
                // Releasing activation lets the held scene finish and replace the current one.
                sceneLoaderStatus.allowSceneActivation = true;
                yield break;
            }
            this.status.fontStyle = FontStyles.Normal;
            this.status.text = SceneLoader.GetRandomText();
            if (!Settings.GetBool("SkipUpdatesAndGaps", false))
            {
                yield return new WaitForSecondsRealtime(0.15f);
            }
            sceneLoaderStatus.allowSceneActivation = true;
            yield break;
        }
        // A held load waits for 0.9, the highest value reached before activation; otherwise the
        // loop runs until isDone.
        sceneLoaderStatus.allowSceneActivation = !dontLoadUntilReady;
        while (!sceneLoaderStatus.isDone && !dontLoadUntilReady || sceneLoaderStatus.progress < 0.9f && dontLoadUntilReady)
        {
            this.progress = Mathf.Clamp01(sceneLoaderStatus.progress / 0.9f);
            this.slider.value = this.progress;
            float percent = this.progress * 100f;
            this.textProgress.text = Mathf.FloorToInt(percent).ToString() + "%";
            yield return null;
        }
        if (dontLoadUntilReady)
        {
            this.textProgress.text = "Ready!";
            this.slider.value = this.slider.maxValue;
            this.loadText.SetActive(false);
            this.loadButton.SetActive(true);
            while (!this.LoadResult)
            {
                yield return null;
            }
            this.textProgress.text = "LOADING";
            this.loadText.SetActive(true);
            this.loadButton.SetActive(false);
            sceneLoaderStatus.allowSceneActivation = true;
        }
        yield break;
    }

    /// <summary>
    /// Formats a byte count with a 1024-based suffix, e.g. 1536 gives place 1 and 1.5, so 1.5 KB.
    /// Zero returns early because the logarithm of zero isn't finite; the sign is put back after
    /// scaling the absolute value.
    /// </summary>
    private static string BytesToString(long byteCount)
    {
        string[] suffix = 
        {
            " B",
            " KB",
            " MB",
            " GB",
            " TB",
            " PB",
            " EB"
        };
        if (byteCount == 0L)
            return "0" + suffix[0];
        long bytes = System.Math.Abs(byteCount);
        int place = System.Convert.ToInt32(System.Math.Floor(System.Math.Log(bytes, 1024)));
        double scaled = System.Math.Round(bytes / System.Math.Pow(1024, place), 1);
        return (System.Math.Sign(byteCount) * scaled).ToString() + suffix[place];
    }

    /// <summary>
    /// Makes sure the schoolhouse content bundles are on disk and loaded, storing the main one in
    /// LoadedBundle. Offline it loads only what a saved CRC file vouches for; online it asks the
    /// site for current URLs and CRC, downloads both files when the local copy is missing or its
    /// saved CRC differs, and otherwise loads the local copy. A failure ends the coroutine with
    /// LoadedBundle left as it was.
    /// </summary>
    private IEnumerator CheckForNewSchoolhouse()
    {
        string Path = System.IO.Path.Combine(Application.persistentDataPath, "v30_cache");

        string CrcPath = System.IO.Path.Combine(Application.persistentDataPath, "crc");

        string AssetPath = System.IO.Path.Combine(Application.persistentDataPath, "v30_textures");

        // Without a saved CRC file nothing is loaded offline.
        if (ApplicationConfigure.IsOffline)
        {
            if (File.Exists(CrcPath))
            {
                // Passing the saved CRC makes Unity reject a bundle file whose contents don't
                // match it.
                uint Crc = uint.Parse(System.IO.File.ReadAllText(CrcPath));

                var offlineAssetReq = AssetBundle.LoadFromFileAsync(Path, Crc);

                this.status.text = "Loading content (1/2)";

                // Progress over 0.9 is clamped, matching the scene progress display.
                while (!offlineAssetReq.isDone)
                {
                    this.slider.value = Mathf.Clamp01(offlineAssetReq.progress / 0.9f);
                    this.textProgress.text = (Mathf.Clamp01(offlineAssetReq.progress / 0.9f) * 100f).ToString("0") + "%";
                    yield return null;
                }

                SceneLoader.LoadedBundle = offlineAssetReq.assetBundle;

                // A CRC of 0 skips Unity's check for the textures bundle.
                AssetBundleCreateRequest offlineAssetsReq = AssetBundle.LoadFromFileAsync(AssetPath, 0);

                this.status.text = "Loading content (2/2)";

                while (!offlineAssetsReq.isDone)
                {
                    this.slider.value = Mathf.Clamp01(offlineAssetsReq.progress / 0.9f);
                    this.textProgress.text = (Mathf.Clamp01(offlineAssetsReq.progress / 0.9f) * 100f).ToString("0") + "%";
                    yield return null;
                }

                this.slider.value = 0f;

                this.textProgress.text = "0%";

                if (SceneLoader.LoadedBundle != null)
                {
                    InputManager.DisplayEvent("The Grand Opening Schoolhouse may be outdated, as we are unable to update it at this time.", 5f);
                }
            }
            yield break;
        }

        // A bundle already loaded this session is reused without asking the server.
        if (SceneLoader.LoadedBundle)
        {
            yield break;
        }

        bool CanContinue = true;

        this.status.text = "Checking schoolhouse updates";

        // Sends the app version and the value from CurrentDevice.CheckDevice as query parameters.
        UnityWebRequest ContentRetrieveReq = UnityWebRequest.Get(InputManager.siteRequestUrl + "RetrieveTemporaryContent?v=" + Application.version + "&d=" + Platforms.CurrentDevice.CheckDevice(false).ToString());

        yield return ContentRetrieveReq.SendWebRequest();

        ContentResponse response;

        try
        {
            // A failed request or a reply with success false shows an error and returns, leaving
            // LoadedBundle null for the caller's warning.
            if (ContentRetrieveReq.result != UnityWebRequest.Result.Success)
            {
                InputManager.DisplayException(new System.Exception("Web server connection failed"), 5f);
                yield break;
            }

            // JsonUtility fills ContentResponse by field name.
            response = JsonUtility.FromJson<ContentResponse>(ContentRetrieveReq.downloadHandler.text);

            if (!response.success)
            {
                InputManager.DisplayException(new System.Exception(response.error ?? "Fail"), 5f);
                yield break;
            }
        }
        catch (System.Exception ex)
        {
            InputManager.DisplayException(ex, 15f);
            yield break;
        }

        // Downloads when the bundle file is missing, or when the saved CRC file is missing or
        // differs from the server's.
        if (!File.Exists(Path) || (!File.Exists(CrcPath) || File.ReadAllText(CrcPath) != response.crc) && CanContinue)
        {
            this.status.text = "Preparing to update";

            UnityWebRequest SizeRetrieveReq = UnityWebRequest.Head(response.url);

            yield return SizeRetrieveReq.SendWebRequest();

            // Stays 0 when the HEAD response has no Content-Length; the loop below then shows only
            // bytes received and keeps looking for the header on the download itself.
            long SizeLength = 0;

            try
            {
                if (SizeRetrieveReq.GetResponseHeaders().ContainsKey("Content-Length"))
                {
                    SizeLength = long.Parse(SizeRetrieveReq.GetResponseHeader("Content-Length"));
                }
            }
            catch (System.Exception ex)
            {
                InputManager.DisplayException(ex, 15f);
                yield break;
            }

            this.status.text = "Downloading update";

            UnityWebRequest DownloadReq = UnityWebRequest.Get(response.url);

            DownloadReq.downloadHandler = new DownloadHandlerFile(Path);

            // Not yielded on; the loop polls isDone so it can update the display every frame.
            DownloadReq.SendWebRequest();

            while (!DownloadReq.isDone)
            {
                if (SizeLength == 0)
                {
                    this.textProgress.text = "(" + BytesToString((long)DownloadReq.downloadedBytes) + ")";

                    if (DownloadReq.GetResponseHeaders() != null && DownloadReq.GetResponseHeaders().ContainsKey("Content-Length"))
                    {
                        SizeLength = long.Parse(DownloadReq.GetResponseHeader("Content-Length"));
                    }
                }
                else
                {
                    this.status.text = "Downloading update (" + BytesToString(SizeLength) + ")";

                    this.slider.value = DownloadReq.downloadProgress;

                    this.textProgress.text = (DownloadReq.downloadProgress * 100f).ToString("0") + "% (" + BytesToString((long)DownloadReq.downloadedBytes) + ")";
                }
                yield return null;
            }

            this.slider.value = DownloadReq.downloadProgress;

            this.textProgress.text = (DownloadReq.downloadProgress * 100f).ToString("0") + "% (" + BytesToString((long)DownloadReq.downloadedBytes) + ")";

            yield return new WaitForSecondsRealtime(0.1f);

            this.status.text = "Downloading new content";

            UnityWebRequest AssetDownloadReq = UnityWebRequest.Get(response.assets);

            AssetDownloadReq.downloadHandler = new DownloadHandlerFile(AssetPath);

            AssetDownloadReq.SendWebRequest();

            SizeLength = 0;

            while (!AssetDownloadReq.isDone)
            {
                this.slider.value = AssetDownloadReq.downloadProgress;

                this.textProgress.text = (AssetDownloadReq.downloadProgress * 100f).ToString("0") + "%";
                
                yield return null;
            }
            this.slider.value = 0f;

            this.textProgress.text = "0% (1)";

            // Loading with the server's CRC checks the new download; each of the two loads fills
            // half the slider.
            AssetBundleCreateRequest assetReq = AssetBundle.LoadFromFileAsync(Path, uint.Parse(response.crc));

            this.status.text = "Loading new content (1/2)";

            while (!assetReq.isDone)
            {
                // E.g. bundle progress 0.45 clamps to 0.5 and shows 25%.
                this.slider.value = Mathf.Clamp01(assetReq.progress / 0.9f) / 2f;

                this.textProgress.text = (Mathf.Clamp01(assetReq.progress / 0.9f) / 2f * 100f).ToString("0") + "% (1)";
                yield return null;
            }

            SceneLoader.LoadedBundle = assetReq.assetBundle;

            AssetBundleCreateRequest assetsReq = AssetBundle.LoadFromFileAsync(AssetPath, 0);

            this.status.text = "Loading new content (2/2)";

            while (!assetsReq.isDone)
            {
                // The second load fills from 50% to 100%.
                this.slider.value = 0.5f + Mathf.Clamp01(assetsReq.progress / 0.9f) / 2f;

                this.textProgress.text = ((0.5f + Mathf.Clamp01(assetsReq.progress / 0.9f) / 2f) * 100f).ToString("0") + "% (2)";
                yield return null;
            }

            try
            {
                // The CRC is saved only after the bundle loaded, so a failed load leaves the next
                // run downloading again.
                if (SceneLoader.LoadedBundle) File.WriteAllText(CrcPath, response.crc);

            } catch (System.Exception) { }

            this.slider.value = 0f;

            this.textProgress.text = "0%";

            yield break;
        }
        else
        {
            // Reached when the bundle file exists and its saved CRC matches the server's.
            uint Crc = uint.Parse(File.Exists(CrcPath) ? File.ReadAllText(CrcPath) : "1");

            AssetBundleCreateRequest assetReq = AssetBundle.LoadFromFileAsync(Path, Crc);

            this.status.text = "Loading new content (1/2)";

            while (!assetReq.isDone)
            {
                this.slider.value = Mathf.Clamp01(assetReq.progress / 0.9f);
                this.textProgress.text = (Mathf.Clamp01(assetReq.progress / 0.9f) * 100f).ToString("0") + "%";
                yield return null;
            }

            SceneLoader.LoadedBundle = assetReq.assetBundle;

            AssetBundleCreateRequest assetsReq = AssetBundle.LoadFromFileAsync(AssetPath, 0);

            this.status.text = "Loading new content (2/2)";

            while (!assetsReq.isDone)
            {
                this.slider.value = Mathf.Clamp01(assetsReq.progress / 0.9f);

                this.textProgress.text = (Mathf.Clamp01(assetsReq.progress / 0.9f) * 100f).ToString("0") + "%";
                yield return null;
            }

            this.slider.value = 0f;

            this.textProgress.text = "0%";
        }
    }

    /// <summary>
    /// Shape of the site's JSON reply; crc is a decimal string parsed to uint.
    /// </summary>
    private class ContentResponse
    {
        public string url;

        public string assets;

        public string error;

        public bool success;

        public string crc;
    }

    /// <summary>
    /// Picks one rich-text message by rounding a random float between 0 and the last index, e.g.
    /// 3.4 gives the fourth.
    /// </summary>
    public static string GetRandomText()
    {
        string[] messages = new string[]
        {
            "<color=blue>HERE WE <b><color=#FF00CD>GO!</color></b></color>",
            "<color=purple>LET'S <b><color=#FF00CD>GO!</color></b></color>",
            "<color=#FF00CD>GET <b><color=red>READY</color></b></color>",
            "<color=green><b>GO!</b></color>",
            "<color=yellow><b>HELLO</b></color>",
            "<color=green>IT'S</color> <color=blue><b>DONE!</b></color>",
            "<color=red>READY FOR <b><color=#FF00CD>FUN?</color></b></color>",
            "<color=green>GOOD <color=yellow>LUCK!</color></color>"
        };
        return messages[Mathf.RoundToInt(UnityEngine.Random.Range(0f, (float)(messages.Length - 1)))];
    }
}
