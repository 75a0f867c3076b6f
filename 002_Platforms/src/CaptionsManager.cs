/*
 * Shows on-screen captions for playing audio. Caption text is keyed by clip name and is either
 * loaded from Captions.ini in the data folder or kept from the serialized defaults. Each shown
 * caption is a template clone named source:clip. Sources with spatialBlend below 0.5 get a 2D
 * entry under Captions2DManager; the others get a 3D entry under this object, which
 * TransformPosition places on a ring by direction and fades by distance. FixedUpdate polls scene
 * AudioSources for looping-clip captions, while one-shot and custom captions end on DestroyGB
 * timers tracked in DestroyList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Cinemachine;
using UnityEngine.Events;

public class CaptionsManager : MonoBehaviour
{
    /// <summary>
    /// Names of captions tied to a source's assigned clip; FixedUpdate removes them once that
    /// source stops playing, loses the clip or is gone.
    /// </summary>
    private List<string> AudioSourceAndClips = new List<string>();
    /// <summary>
    /// Names of timed 3D captions (one-shots and 3D custom captions); FixedUpdate only repositions
    /// these, since their timers end them.
    /// </summary>
    private List<string> AudioOneShots = new List<string>();
    /// <summary>
    /// Gates both FixedUpdate polling and PlayOneShotWC captions; DestroyAllCaptions(true) can
    /// switch it off, and nothing here switches it back on.
    /// </summary>
    public bool ActivateIntensiveAudioSourceChecking = true;
    public CaptionItem CaptionItems;
    /// <summary>
    /// Door captions held aside while door captions are disabled; they are moved back into
    /// CaptionItems when the setting turns on.
    /// </summary>
    private Dictionary<string, string> DoorCaptions = new Dictionary<string, string>();
    public Transform Captions2DManager;
    /// <summary>
    /// Maps a caption object's name to its pending DestroyGB coroutine, so a replayed one-shot can
    /// find and restart its timer.
    /// </summary>
    public Dictionary<string, Coroutine> DestroyList = new Dictionary<string, Coroutine>();
    private AudioSource[] AudioDevices; 
    public GameObject Template2D, Template3D;
    /// <summary>
    /// Set in Start; the first OnEnable, which runs before Start, therefore skips the door pass and
    /// leaves it to AddDoorCaptions at the end of Start.
    /// </summary>
    private bool Initialized;

    // Door Stuff
    private string GetPositionName(Vector3 Pos)
    {
        // Rounds each axis to a whole number: (12.4, 0, -7.6) gives "12_0_-8".
        return Pos.x.ToString("0") + "_" + Pos.y.ToString("0") + "_" + Pos.z.ToString("0");
    }
    private void Start()
    {

        Initialized = true;
        string pth1 = Application.dataPath;
        try
        {
            // With File other than 1, the file is ignored and the serialized captions stay. With
            // File=1 and Version 2.2, the file is read as is. With Version 2.1, two captions are
            // appended, the version is bumped and the file is re-read. With any other or missing
            // Version, the whole file is rewritten from memory.
            if (File.Exists(Path.Combine(Application.dataPath, "Captions.ini")))
            {
                IniStorage Storage1 = new IniStorage(Path.Combine(Application.dataPath, "Captions.ini"));
                // With no Settings group, the Captions group is read directly without any version
                // handling.
                if (Storage1.ContainsGroup("Settings"))
                {
                    var Settings = Storage1.GetGroup("Settings");
                    if (Settings.Get("File").Get() != "1") // 1 = Auto/Force Upgrade
                    {
                        AddDoorCaptions();
                        return;
                    }
                    else if (Settings.Get("Version") == null || Settings.Get("Version").Get() != "2.2")
                    {
                        if (Settings.Get("Version") == null || Settings.Get("Version").Get() != "2.1")
                        {
                            // The rewrite uses the in-memory defaults and returns without
                            // re-reading, so edits in the old file are replaced.
                            GenerateCaptions(Path.Combine(Application.dataPath, "Captions.ini"));
                            AddDoorCaptions();
                            return;
                        }
                        else
                        {
                            ModifyCaptions(Path.Combine(Application.dataPath, "Captions.ini"));
                            // Re-reading picks up the appended lines; the copies ModifyCaptions
                            // added in memory are discarded by the Clear below anyway.
                            Storage1 = new IniStorage(Path.Combine(Application.dataPath, "Captions.ini")); // Re-read
                        }
                    }
                }

                if (!Storage1.ContainsGroup("Captions"))
                    throw new ArgumentException("Unable to find the 'Captions' group");

                var Cp = Storage1.GetGroup("Captions").ToArray();
                // Clearing before the refill means a key missing from the file has no caption in
                // game, as the generated header warns.
                CaptionItems.Clear();

                foreach (var Pir in Cp)
                {
                    CaptionItems.Add(Pir.Name, Pir.Get());
                }
            }
            else if (Application.dataPath != pth1 || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
            {
                GenerateCaptions(Path.Combine(Application.dataPath, "Captions.ini"));
            } // Else do it in memory

        }
        catch (Exception e)
        {
            // Any failure, including a missing Captions group, falls back to whatever CaptionItems
            // holds at that point; door handling still runs afterwards.
            InputManager.DisplayException(e, 15f, "Captions had trouble loading, default will be used instead!");
            Debug.LogException(e);
        }
        AddDoorCaptions();
    }
    private void AddDoorCaptions()
    {
        // When enabled, each door object gets a _DoorOut_x_y_z name, so its captions have a
        // per-door source:clip name. When disabled, keys starting with door or Doors, and
        // swingdoor_open, move to DoorCaptions, so those clips find no caption.
        if (Settings.GetBool("EnableDoorCaptions", true))
        { 
            foreach(DoorScript Doo in FindObjectsOfType<DoorScript>(true))
                Doo.name = "_DoorOut_" + GetPositionName(Doo.transform.position);
            foreach(SwingingDoorScript Doo in FindObjectsOfType<SwingingDoorScript>(true))
                Doo.name = "_DoorOut_" + GetPositionName(Doo.transform.position);
            return;
        }
        // Find all door captions and add it to the door one
        foreach(KeyValuePair<string, string> CaptionItm in CaptionItems.ToList())
        {
            var Cap = CaptionItm.Key;
            if (Cap.StartsWith("door") || Cap == "swingdoor_open" || Cap.StartsWith("Doors"))
            {
                CaptionItems.Remove(Cap);
                DoorCaptions.Add(CaptionItm.Key, CaptionItm.Value);
            }
        }
    }
    /// <summary>
    /// Adds the two captions to memory only when missing, but always appends them to the file text
    /// and replaces Version=2.1 with Version=2.2. The \n written to the file becomes a real newline
    /// later through Regex.Unescape.
    /// </summary>
    private void ModifyCaptions(string path)
    {
        Debug.Log("[Captions] Written additional captions and upgraded to 2.2");
        string data = File.ReadAllText(path);
        if (!CaptionItems.TryGetValue("BAL_Event_Principal", out _))
            CaptionItems.Add("BAL_Event_Principal", "<color=green><u>Baldi</u>:\nIt looks like Principal is on his break. Let's not do anything malicious while he's enjoying his time.");
        if (!CaptionItems.TryGetValue("BAL_Event_System", out _))
            CaptionItems.Add("BAL_Event_System", "<color=green><u>Baldi</u>:\nAttention! Our system is going to break-");
        data += "\n# 3.0.5 Added Captions\nBAL_Event_Principal=<color=green><u>Baldi</u>:\\nIt looks like Principal is on his break. Let's not do anything malicious while he's enjoying his time.\nBAL_Event_System=<color=green><u>Baldi</u>:\\nAttention! Our system is going to break-";
        data = data.Replace("Version=2.1", "Version=2.2");
        File.WriteAllText(path, data);
    }
    private void OnEnable()
    {
        Captions2DManager.gameObject.SetActive(true);
        Settings.OnSettingChanged += OnDoorCaptionSetting;
        // On a re-enable after Start, this reapplies the current door setting, because changes
        // made while disabled were not received.
        if (Initialized)
            OnDoorCaptionSetting("EnableDoorCaptions", Settings.GetBool("EnableDoorCaptions", true));
    }
    private void OnDoorCaptionSetting(string key, object value)
    {
        if (!Initialized)
            return;
        if (key == "EnableDoorCaptions")
        {
            // Turning the setting on renames the doors to their position names and moves every
            // held caption back, leaving DoorCaptions empty.
            if ((bool)value)
            {
                foreach (DoorScript Doo in FindObjectsOfType<DoorScript>(true))
                    Doo.name = "_DoorOut_" + GetPositionName(Doo.transform.position);
                foreach (SwingingDoorScript Doo in FindObjectsOfType<SwingingDoorScript>(true))
                    Doo.name = "_DoorOut_" + GetPositionName(Doo.transform.position);
                foreach (var Ent in DoorCaptions)
                {
                    CaptionItems.Add(Ent.Key, Ent.Value);
                }
                DoorCaptions.Clear();
                return;
            }

            // Turning the setting off gives every door the same plain _DoorOut name and moves the
            // door keys aside again.
            foreach (DoorScript Doo in FindObjectsOfType<DoorScript>(true))
                Doo.name = "_DoorOut";
            foreach (SwingingDoorScript Doo in FindObjectsOfType<SwingingDoorScript>(true))
                Doo.name = "_DoorOut";
            // Find all door captions and add it to the door one
            foreach (KeyValuePair<string, string> CaptionItm in CaptionItems.ToList())
            {
                var Cap = CaptionItm.Key;
                if (Cap.StartsWith("door") || Cap == "swingdoor_open" || Cap.StartsWith("Doors"))
                {
                    CaptionItems.Remove(Cap);
                    DoorCaptions.Add(CaptionItm.Key, CaptionItm.Value);
                }
            }

        }
    }
    private void OnDisable()
    {
        if (Captions2DManager != null)
        {
            Captions2DManager.gameObject.SetActive(false);
            // Passing true skips the active check, so captions are still cleared while this object
            // is being deactivated.
            DestroyAllCaptions(false, true);
        }
        Settings.OnSettingChanged -= OnDoorCaptionSetting;
    }
    /// <summary>
    /// Writes a fresh INI with File=1, Version=2.2 and one key=value line per current caption.
    /// Nothing is written when CaptionItems is null or empty.
    /// </summary>
    private void GenerateCaptions(string path)
    {
        if (CaptionItems != null && CaptionItems.Count > 0)
        {
            string data = "# !!! Generated by Game !!!\n# This file will be re-generated if deleted.\n# Keep in mind, removing a caption here will remove the caption from the game too.\n\n";
            string opts = "[Settings]\nFile=1\nVersion=2.2\n# 0 = Disabled | 1 = Enabled\n\n[Captions]\n";
            string built = data + opts;
            for (int i = 0; i < CaptionItems.Count; i++)
            {
                var Strg = CaptionItems.Keys.ElementAt(i);
                built += Strg + "=" + CaptionItems[Strg] + "\n";
            }

            built += "# End of caption generation";
            File.WriteAllText(path, built);
        }
    }

    private void FixedUpdate()
    {
        if (ActivateIntensiveAudioSourceChecking)
        {
            // Runs every physics step; a playing source whose clip name is a caption key gets one
            // caption, which follows it while it plays.
            AudioDevices = FindObjectsOfType<AudioSource>();
            foreach (AudioSource AudioDevice in AudioDevices)
            {
                if (AudioDevice.clip != null)
                {
                    // Because the key is built from the object name, two sources with the same
                    // name and clip share one caption entry.
                    if (AudioSourceAndClips.Contains(AudioDevice.name + ":" + AudioDevice.clip.name))
                        if (!AudioDevice.isPlaying)
                        {
                            // The second argument restricts the search to the 2D container for
                            // sources below 0.5 spatial blend; otherwise both containers are
                            // searched.
                            DeleteItem(AudioDevice.name + ":" + AudioDevice.clip.name, AudioDevice.spatialBlend < 0.5f);
                            AudioSourceAndClips.Remove(AudioDevice.name + ":" + AudioDevice.clip.name);
                        }
                        else
                            UpdatePosition(AudioDevice.name + ":" + AudioDevice.clip.name, AudioDevice);
                    else
                    {
                        if (AudioDevice.isPlaying)
                            if (CaptionItems.TryGetValue(AudioDevice.clip.name, out _))
                            {
                                CreateCaptionItem(AudioDevice, AudioDevice.clip, false);
                            }
                    }
                }
            }

            // Captions whose source was destroyed, or whose source now holds another clip, match
            // no current source:clip pair and are removed here.
            var SourceClips = new HashSet<string>(AudioDevices.Where(d => d != null && d.clip != null).Select(d => d.name + ":" + d.clip.name));
            foreach (string Caption in AudioSourceAndClips.ToList())
            {
                if (!SourceClips.Contains(Caption))
                {
                    DeleteItem(Caption, false);
                    AudioSourceAndClips.Remove(Caption);
                }
            }

            foreach (string Caption in AudioOneShots.ToList())
            {
                try
                {
                    // The source is found again by the text before the first colon; if it is
                    // missing or has no AudioSource, the name is dropped, but the caption stays
                    // until its timer ends.
                    var sourceObject = GameObject.Find(Caption.Split(':')[0]);
                    if (sourceObject == null)
                        UpdatePosition(Caption, null, true);
                    else
                        UpdatePosition(Caption, sourceObject.GetComponent<AudioSource>(), true);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
    // This deletes any item that has the specified name
    public void DeleteItem(string Name)
    {
        foreach (Transform child in transform)
        {
            if (child != null)
            {
                if (child.name == Name)
                {
                    Destroy(child.gameObject, 0);
                }
            }
        }
    }
    // Also checks the 2D captions container; the 3D container is only checked when Is2D is false
    public void DeleteItem(string Name, bool Is2D)
    {
        if (!Is2D)
            DeleteItem(Name);
        foreach (Transform child in Captions2DManager)
        {
            if (child != null)
            {
                if (child.name == Name)
                {
                    Destroy(child.gameObject, 0);
                }
            }
        }
    }
    public void DeleteClipCaption(GameObject gb, string Name) // This is used by extensions [EXT]
    {
        // Acts only on looping-clip captions; the name is built from the object name and the given
        // clip name.
        if (AudioSourceAndClips.Contains(gb.name + ":" + Name))
        {
            DeleteItem(gb.name + ":" + Name, false);
            AudioSourceAndClips.Remove(gb.name + ":" + Name);
        }
    }
    public void DeleteOneShotCaption(GameObject gb, string Name) // This is used by extensions [EXT]
    {
        if (AudioOneShots.Contains(gb.name + ":" + Name))
        {
            DeleteItem(gb.name + ":" + Name, false);
            AudioOneShots.Remove(gb.name + ":" + Name);
            // The entry is removed without stopping its coroutine; that coroutine later finds its
            // object gone and leaves DestroyList alone.
            if (DestroyList.ContainsKey(gb.name + ":" + Name))
                DestroyList.Remove(gb.name + ":" + Name);
        }
    }
    public void RemoveFromList(string Name) => AudioSourceAndClips.Remove(Name);

    /// <summary>
    /// Looks up the caption in the container that matches the source's spatial blend. If it is not
    /// found, the name leaves its tracking list, so a caption destroyed elsewhere stops being
    /// tracked. For 2D sources, TransformPosition returns at once, so only the presence check
    /// matters.
    /// </summary>
    public void UpdatePosition(string Name, AudioSource Source, bool IsOneShot = false)
    {
        if (Source == null && IsOneShot)
        {
            AudioOneShots.Remove(Name);
            return;
        }
        bool has = false;
        Transform[] Tr;
        if (Source.spatialBlend < 0.5f)
        {
            Tr = new Transform[Captions2DManager.childCount];
            for (int i = 0; i < Captions2DManager.childCount; i++)
                Tr[i] = Captions2DManager.GetChild(i);
        }
        else
        {
            Tr = new Transform[this.transform.childCount];
            for (int i = 0; i < this.transform.childCount; i++)
                Tr[i] = this.transform.GetChild(i);
        }
        foreach (Transform child in Tr)
        {
            if (child != null)
            {
                if (child.name == Name)
                {
                    has = true;
                    TransformPosition(child.GetComponent<RectTransform>(), Source);
                }
            }
        }
        if (!has)
        {
            if (IsOneShot)
                AudioOneShots.Remove(Name);
            else
                AudioSourceAndClips.Remove(Name);
        }
    }
    public void TransformPosition(RectTransform DeviceBG, AudioSource AudioDevice)
    {
        if (AudioDevice.spatialBlend < 0.5f) // BG is only for 3D
            return;
        var CamPosition = Camera.main.transform;
        var DevicePosition = AudioDevice.transform;
        // Alpha
        float distance = (Mathf.Clamp(Vector3.Distance(DevicePosition.position, CamPosition.position), AudioDevice.minDistance, AudioDevice.maxDistance) - AudioDevice.minDistance) / (AudioDevice.maxDistance - AudioDevice.minDistance); // 0 = Full / 1 = Nothing
        DeviceBG.GetComponent<CanvasGroup>().alpha = (1 - distance) / 0.9f;
        // Arrow
        const float radius = 155.55556f;
        // With the camera at yaw 0 and the source straight to its right (+x), atan2(0, -d) is
        // 180°, plus 0 plus 180 gives 360°, placing the caption at (155.6, 0). A source straight
        // ahead (+z) gives -90+180 = 90°, which is the top of the ring.
        float thetaX = Mathf.Atan2(CamPosition.position.z - DevicePosition.position.z, CamPosition.position.x - DevicePosition.position.x) * Mathf.Rad2Deg + CamPosition.eulerAngles.y + 180f;
        DeviceBG.anchoredPosition = new Vector3(Mathf.Cos(thetaX * Mathf.Deg2Rad) * radius, Mathf.Sin(thetaX * Mathf.Deg2Rad) * radius, 0);
        // Size
        float Scale = Mathf.Max(1 - distance, 0f);
        DeviceBG.localScale = new Vector3(Scale, Scale, 1);
    }
    // Custom Captions Extension
    public void CreateCustomCaption(AudioSource PlayedSource, string Key, float Duration = 5f, float Scheduled = 0f)
    {
        // Shows a caption for any key, not only a clip name, after an optional delay.
        StartCoroutine(ScheduleCaption(PlayedSource, Key, Duration, Scheduled));
    }
    private IEnumerator ScheduleCaption(AudioSource PlayedSource, string Key, float Duration, float Schedule)
    {
        // The wait is realtime, so it ignores timeScale; both the delay and the duration are
        // divided by pitch, so pitch 2 halves both.
        yield return new WaitForSecondsRealtime(Schedule / PlayedSource.pitch);
        if (!CaptionItems.TryGetValue(Key, out _))
            yield break;

        if (PlayedSource.spatialBlend >= 0.5f) // 3D [Using 0.5 uses 2D and 3D]
        {
            GameObject Spawn = Instantiate(Template3D, this.transform);
            Spawn.SetActive(true);
            if (CaptionItems.TryGetValue(Key, out var value))
                Spawn.GetComponentInChildren<TMP_Text>().text = Regex.Unescape(value);

            Spawn.name = PlayedSource.name + ":" + Key;
            TransformPosition(Spawn.GetComponent<RectTransform>(), PlayedSource);
            // Indexer assignment replaces an earlier entry with the same name; the older coroutine
            // still runs and destroys its own object.
            DestroyList[Spawn.name] = StartCoroutine(DestroyGB(Spawn, Duration / PlayedSource.pitch));
            AudioOneShots.Add(Spawn.name);
        }
        else // 2D
        {
            GameObject Spawn = Instantiate(Template2D, Captions2DManager);
            Spawn.SetActive(true);
            if (CaptionItems.TryGetValue(Key, out var value))
                Spawn.GetComponentInChildren<TMP_Text>().text = Regex.Unescape(value);

            Spawn.name = PlayedSource.name + ":" + Key;
            // 2D custom captions are tracked only in DestroyList, so nothing repositions them and
            // only the timer ends them.
            DestroyList[Spawn.name] = StartCoroutine(DestroyGB(Spawn, Duration / PlayedSource.pitch));
        }
    }
    // This creates the caption items in the main canvas
    public void CreateCaptionItem(AudioSource PlayedSource, AudioClip PlayedClip, bool IsOneShot)
    {
        // For one-shots, the caption lives for the clip length divided by pitch, floored at 0.1; a
        // pitch of 0.05 therefore waits ten times the clip length. Looping captions stay until
        // FixedUpdate sees the source stop.
        if (PlayedSource.spatialBlend >= 0.5f) // 3D [Using 0.5 uses 2D and 3D]
        {
            GameObject Spawn = Instantiate(Template3D, this.transform);
            Spawn.SetActive(true);
            if (CaptionItems.TryGetValue(PlayedClip.name, out var value))
                Spawn.GetComponentInChildren<TMP_Text>().text = Regex.Unescape(value);

            Spawn.name = PlayedSource.name + ":" + PlayedClip.name;
            TransformPosition(Spawn.GetComponent<RectTransform>(), PlayedSource);
            if (IsOneShot)
            {
                // Dictionary.Add throws on a duplicate name, which is why PlayOneShotWC checks
                // DestroyList before calling here.
                DestroyList.Add(Spawn.name, StartCoroutine(DestroyGB(Spawn, PlayedClip.length / Math.Max(0.1f, PlayedSource.pitch))));
                AudioOneShots.Add(Spawn.name);
            }
            else
                AudioSourceAndClips.Add(Spawn.name);
        }
        else
        {
            Animate2DCaption(PlayedSource, PlayedClip, IsOneShot);
        }
    }
    // Multi AudioSource support using PlayOneShot
    public IEnumerator DestroyGB(GameObject GB, float Length)
    {
        yield return new WaitForSecondsRealtime(Length);
        // The name is read before Destroy so the matching DestroyList entry can be removed; if the
        // object is already gone, the name stays empty and no entry is touched.
        string preDestroyGbName = "";
        if (GB != null)
            preDestroyGbName = GB.name;
        if (GB != null)
            Destroy(GB, 0);
        if (preDestroyGbName != "" && DestroyList.Keys.Contains(preDestroyGbName))
            DestroyList.Remove(preDestroyGbName);
    }
    public void DestroyScheduledCaptions()
    {
        // Stopping all coroutines also cancels pending ScheduleCaption delays. The objects are
        // then found by name, and GameObject.Find returns only the first active match.
        StopAllCoroutines();
        for (int i = 0; i < DestroyList.Count; i++)
        {
            var captionObject = GameObject.Find(DestroyList.Keys.ElementAt(i));
            if (captionObject != null)
                Destroy(captionObject, 0);
        }
        DestroyList.Clear();
    }
    public void DestroyAllCaptions(bool DisableNewCaptions = false)
    {
        DestroyAllCaptions(DisableNewCaptions, false);
    }
    private void DestroyAllCaptions(bool DisableNewCaptions, bool IgnoreActiveCheck)
    {
        if (!IgnoreActiveCheck && !gameObject.activeSelf)
            return;
        // This can only turn polling off: if polling is already off it stays off, and passing
        // false leaves it on.
        if (ActivateIntensiveAudioSourceChecking)
            ActivateIntensiveAudioSourceChecking = !DisableNewCaptions;
        AudioSourceAndClips.Clear();
        AudioOneShots.Clear();
        foreach (Transform child in transform)
        {
            // Children still carrying a template's name survive, so a template kept inside a
            // container is preserved; spawned captions are always renamed to source:clip.
            if (child.gameObject.name != Template3D.name)
                Destroy(child.gameObject, 0);
        }
        foreach (Transform child in Captions2DManager)
        {
            if (child.gameObject.name != Template2D.name)
                Destroy(child.gameObject, 0);
        }
        if (IgnoreActiveCheck)
        {
            StopAllCoroutines();
            DestroyList.Clear();
            return; // Disabling the UI will kill the algorithm so, no point.
        }
        DestroyScheduledCaptions();
    }
    public void DestroyAllCaptions2D()
    {
        if (!gameObject.activeSelf)
            return;
        // Clears only the 2D container and removes each name from every tracking collection;
        // dropped DestroyList coroutines keep running but find their objects gone.
        foreach (Transform child in Captions2DManager)
        {
            if (AudioSourceAndClips.Contains(child.gameObject.name))
                AudioSourceAndClips.Remove(child.gameObject.name);
            if (AudioOneShots.Contains(child.gameObject.name))
                AudioOneShots.Remove(child.gameObject.name);

            if (child.gameObject.name != Template2D.name)
            {
                if (DestroyList.ContainsKey(child.gameObject.name))
                    DestroyList.Remove(child.gameObject.name);
                Destroy(child.gameObject, 0);
            }
        }
    }

    // This creates the caption items in the 2D captions container
    public void Animate2DCaption(AudioSource PlayedSource, AudioClip PlayedClip, bool IsOneShot)
    {
        // Follows the same naming and lifetime rules as CreateCaptionItem, but the caption is
        // parented to the 2D container and never repositioned.
        GameObject Spawn = Instantiate(Template2D, Captions2DManager);
        Spawn.SetActive(true);
        if (CaptionItems.TryGetValue(PlayedClip.name, out var value))
            Spawn.GetComponentInChildren<TMP_Text>().text = Regex.Unescape(value);

        Spawn.name = PlayedSource.name + ":" + PlayedClip.name;
        if (IsOneShot)
        {
            DestroyList.Add(Spawn.name, StartCoroutine(DestroyGB(Spawn, PlayedClip.length / Math.Max(0.1f, PlayedSource.pitch))));
            AudioOneShots.Add(Spawn.name);
        }
        else
            AudioSourceAndClips.Add(Spawn.name);
    }
}
public static class CaptionExtensions
{
    /// <summary>
    /// Caches the first manager found; once it is destroyed, Unity's bool check turns false and the
    /// next call looks it up again.
    /// </summary>
    private static CaptionsManager CM;
    // [EXT] - Methods to play one-shot sounds together with their captions.
    public static void PlayOneShotWC(this AudioSource source, AudioClip clip)
    {
        if (!CM)
            CM = UnityEngine.Object.FindObjectOfType<CaptionsManager>();

        if (CM && CM.isActiveAndEnabled && CM.ActivateIntensiveAudioSourceChecking && source != null && clip != null && CM.CaptionItems.TryGetValue(clip.name, out _))
        {
            if (CM.DestroyList.Keys.Contains(source.name + ":" + clip.name))
            {
                CM.StopCoroutine(CM.DestroyList[source.name + ":" + clip.name]);
                CM.DestroyList.Remove(source.name + ":" + clip.name);
                // If the caption object is already gone, the stale entry is just dropped; this
                // call shows nothing, and the next play creates a fresh caption.
                if (GameObject.Find(source.name + ":" + clip.name) != null)
                    CM.DestroyList[source.name + ":" + clip.name] = CM.StartCoroutine(CM.DestroyGB(GameObject.Find(source.name + ":" + clip.name), clip.length / Math.Max(0.1f, source.pitch))); // Restart timer
            }
            else
                CM.CreateCaptionItem(source, clip, true);
        }
        if (source != null) // Rare Case
            source.PlayOneShot(clip);
    }
    /// <summary>
    /// Same as the overload above, with Volume passed only to PlayOneShot; volume does not change
    /// the caption.
    /// </summary>
    public static void PlayOneShotWC(this AudioSource source, AudioClip clip, float Volume)
    {
        if (!CM)
            CM = UnityEngine.Object.FindObjectOfType<CaptionsManager>();
        if (CM && CM.isActiveAndEnabled && CM.ActivateIntensiveAudioSourceChecking && source != null && clip != null && CM.CaptionItems.TryGetValue(clip.name, out _))
        {
            if (CM.DestroyList.Keys.Contains(source.name + ":" + clip.name))
            {
                CM.StopCoroutine(CM.DestroyList[source.name + ":" + clip.name]);
                CM.DestroyList.Remove(source.name + ":" + clip.name);
                if (GameObject.Find(source.name + ":" + clip.name) != null)
                    CM.DestroyList[source.name + ":" + clip.name] = CM.StartCoroutine(CM.DestroyGB(GameObject.Find(source.name + ":" + clip.name), clip.length / Math.Max(0.1f, source.pitch))); // Restart timer
            }
            else
                CM.CreateCaptionItem(source, clip, true);
        }
        if (source != null) // Rare Case
            source.PlayOneShot(clip, Volume);
    }
}
[Serializable]
public class CaptionItem : SerializableDictionary<string, string> { }
