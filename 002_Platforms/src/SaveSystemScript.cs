/*
 * Drives an in-game save browser: it lists the save files in the save directory as buttons, shows
 * a detail panel for the one picked, and loads, overwrites, creates or deletes saves. RefreshSaves
 * rebuilds the list, and each button calls OpenSave, which reads the file, fills the panel and
 * stores the chosen mode, scene and extra settings in the Param_ fields and ExtraParameters.
 * LoadFile, OverwriteSave and DeleteFile then act on that stored selection, so OpenSave must run
 * before them. While the browser exists, SaveSystemStopper freezes time and frees the cursor each
 * frame through the shared static isOn flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using TMPro;
using System.ComponentModel;

public class SaveSystemScript : MonoBehaviour
{
    /// <summary>
    /// True when the browser was opened over the scene that InputManager.IsSchoolScene names.
    /// OpenSave then leaves the current Settings alone and only records the parameters for
    /// LoadFile.
    /// </summary>
    private bool IsSchoolScene;
    public GameObject saveObject;
    public GameObject DownloadName;
    public TMP_Text saveDetails;
    public GameObject saveDetailsObject;
    /// <summary>
    /// Set by OpenSave and reused by OverwriteSave as the display title, so an overwrite keeps the
    /// opened save's name.
    /// </summary>
    private string saveTitle = null;
    /// <summary>
    /// File path with the save directory prefix removed, the form that LoadFile stores and that
    /// DeleteFile and OverwriteSave pass back to SaveSystem.
    /// </summary>
    private string saveFileName = null;
    /// <summary>
    /// Copy of the detail label's text as first shown, holding the {SAVE_NAME}, {FILE_NAME} and
    /// similar placeholders that every OpenSave fills in again.
    /// </summary>
    private string templateDescription;
    public ScrollRect scrollRect;
    public TMP_Text text;
    /// <summary>
    /// One slot per listed save, filled from index 0 by AddSave; it needs at least as many slots as
    /// there are files, since writes are not bounds-checked.
    /// </summary>
    public GameObject[] saves;
    public TMP_Text loadText;
    public Button saveAsButton;
    public Button saveButton;
    /// <summary>
    /// Next free index in saves and the count that ClearSaves walks; its starting value only
    /// matters for the first ClearSaves call.
    /// </summary>
    int save = 1;
    private string Param_CurrentMode;
    private string Param_ModeType;
    private string Param_Scene;
    /// <summary>
    /// Extra key/value settings from a new-format save, applied by LoadFile only when the mode type
    /// is "NULL".
    /// </summary>
    Dictionary<string, object> ExtraParameters = new Dictionary<string, object>();
    public SceneLoader SceneLoader;
    public static GameControllerScript gameController;

    void Start()
    {
        SaveSystemStopper.isOn = true;

        Platform platform = Platforms.CurrentDevice.currentPlatform;
        // Captured before any OpenSave call, because OpenSave overwrites the label text.
        templateDescription = saveDetails.text;
        RefreshSaves();
        if (SceneManager.GetActiveScene().name == InputManager.IsSchoolScene())
        {
            loadText.text = "Resume this save's progress?\n<#FF0000>Remember that any progress made right now will be lost!";
            saveAsButton.gameObject.SetActive(true);
            saveButton.gameObject.SetActive(true);

            IsSchoolScene = true;
        }
    }

    void OnDestroy()
    {
        // Clears the flag set in Start so SaveSystemStopper stops freezing time, and locks the
        // mouse back for the game controller if one is present.
        SaveSystemStopper.isOn = false;   
        GameControllerScript controller = FindObjectOfType<GameControllerScript>();
        if (controller)
        {
            controller.LockMouse();
        }
    }

    public void OpenFolder()
    {
        OpenInFileBrowser(Application.persistentDataPath + "/Saves");
    }

    /// <summary>
    /// On macOS this runs "open" with the quoted path, adding -R to reveal a file in Finder, while
    /// a directory is opened directly. Elsewhere it opens a file URI built from the unmodified
    /// path, so the slash replacement and quoting only affect the macOS branch.
    /// </summary>
    public static void OpenInFileBrowser(string path)
    {
        bool openInsteadOfReveal = false;
        string winPath = path.Replace("\\", "/");
        if (Directory.Exists(winPath))
        {
            openInsteadOfReveal = true;
        }


        if (!winPath.StartsWith("\""))
        {
            winPath = "\"" + winPath;
        }
        if (!winPath.EndsWith("\""))
        {
            winPath = winPath + "\"";
        }

        string arguments = (openInsteadOfReveal ? "" : "-R ") + winPath;

        try
        {
            if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) Process.Start("open", arguments);
            else Application.OpenURL(new System.Uri(path).AbsoluteUri);
        }
        catch (Win32Exception e)
        {
            e.HelpLink = "";
            // just silently skip error
        }
    }

    /// <summary>
    /// Clears the list first, creates the save directory if needed, and then adds one entry per
    /// file. A file ending in .dat or .sdat is read as the old PlayerData type, and any other file
    /// as SchoolSaves.PlayerData.
    /// </summary>
    public void RefreshSaves()
    {
        string saveDirectory = SaveSystem.directoryPath;
        ClearSaves();
        if (!Directory.Exists(saveDirectory))
        {
            Directory.CreateDirectory(saveDirectory);
        }

        BinaryFormatter formatter = new BinaryFormatter();
        // Both this method and OpenSave set SaveSystem.SaveBinder, so deserialization maps types
        // the same way in both places.
        formatter.Binder = new SaveSystem.SaveBinder();
        string[] files = Directory.GetFiles(saveDirectory);
        foreach (string path in files)
        {
            FileStream stream = null;
            try
            {
                stream = new FileStream(path, FileMode.Open);
                if (path.EndsWith(".dat") || path.EndsWith(".sdat"))
                {
                    PlayerData data = formatter.Deserialize(stream) as PlayerData;
                    AddSave(data.name, path, File.GetLastWriteTime(path));
                }
                else
                {
                    SchoolSaves.PlayerData data = formatter.Deserialize(stream) as SchoolSaves.PlayerData;
                    AddSave(data.Name, path, File.GetLastWriteTime(path));
                }
                stream.Close();
            }
            catch (System.Exception)
            {
                if (stream != null) stream.Close();
                AddSave("Unknown Name", path, new System.DateTime(2021, 5, 7, 19, 26, 23));
            }
        }
    }
    
    /// <summary>
    /// The clone copies the template's anchored position, and the listener captures this entry's
    /// fileName. The prefab is expected to hold at least two TMP_Text children, the first for the
    /// title and the second for the date.
    /// </summary>
    private void AddSave(string title, string fileName, System.DateTime createdDate)
    {
        GameObject newObject = Instantiate(saveObject, scrollRect.content.transform);
        newObject.GetComponent<RectTransform>().anchoredPosition = saveObject.GetComponent<RectTransform>().anchoredPosition;
        saves[save] = newObject;
        newObject.GetComponent<Button>().onClick.AddListener(() => { OpenSave(fileName); });
        TMP_Text[] texts = newObject.GetComponentsInChildren<TMP_Text>();
        texts[0].text = title;
        texts[1].text = createdDate.ToLongDateString() + " | " + createdDate.ToLongTimeString();
        save += 1;
    }

    /// <summary>
    /// A missing file only triggers a list refresh. Otherwise the method reads the save, picks a
    /// version label and a problems message, fills the detail panel, and stores the load
    /// parameters. When the browser is not over the school scene, it also writes them to Settings
    /// at once and retargets StarterScript's scene.
    /// </summary>
    public void OpenSave(string path)
    {
        if (!File.Exists(path))
        {
            console.warn("[Save Manager] Save file was deleted: " + path);
            RefreshSaves();
        }
        else 
        {
            console.log("[Save Manager] Opened: " + path);
            // Example: if directoryPath is "D/Saves/" and path is "D/Saves/a.dat", this gives
            // "a.dat".
            saveFileName = path.Replace(SaveSystem.directoryPath, string.Empty);

            FileStream stream = null;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new SaveSystem.SaveBinder();
                stream = new FileStream(path, FileMode.Open);

                // Creation time comes from the file system, not from the save data.
                System.DateTime createdDate = File.GetCreationTime(path);
                System.DateTime updatedDate = File.GetLastWriteTime(path);
                string version;
                string problems = "<#16f51a>Save is up to date! No problems found.";

                if (path.EndsWith(".dat") || path.EndsWith(".sdat"))
                {
                    PlayerData data = formatter.Deserialize(stream) as PlayerData;
                    saveTitle = data.name;
                    version = data.version;
                    if (!IsSchoolScene)
                    {
                        Settings.SetString("CurrentMode", "story");
                        Settings.SetString("ModeType", "Normal");
                        Settings.SetString("ModeSelected", "School");
                        if (FindObjectOfType<StarterScript>())
                        {
                            FindObjectOfType<StarterScript>().sceneLoadAwake.sceneName = "School";
                        }
                    }

                    // Old-format saves carry no mode data, so they always resolve to story mode in
                    // the School scene.
                    Param_CurrentMode = "story";
                    Param_ModeType = "Normal";
                    Param_Scene = "School";

                    ExtraParameters.Clear();

                    // The checks run in order, and a later match overwrites problems. An equal
                    // version keeps the up-to-date text, and zero stamina overrides any version
                    // message. A version string that System.Version cannot parse throws and falls
                    // into the catch branch.
                    if (data.version == "" || data.version == null)
                    {
                        version = "< V1.5";
                        problems = "<#dff516>Save was saved before version 1.5. File was saved in the old save format. You might experience issues once we convert the save file to the new format.";
                    }
                    else
                    {
                        System.Version saveVersion = new System.Version(data.version);
                        if (saveVersion > VersionInput.currentVersion)
                        {
                            problems = "<#c26904>Save was saved on version " + saveVersion + ". The save file may not load properly. File was saved in the old save format. You might experience issues once we convert the save file to the new format.";
                        }
                        if (saveVersion < VersionInput.currentVersion)
                        {
                            problems = "<#dff516>Save was saved on version " + saveVersion + ". File was saved in the old save format. You might experience issues once we convert the save file to the new format.";
                        }
                    }
                    if (data.stamina == 0.0f)
                    {
                        version = "< V1.4";
                        problems = "<#c26904>Save was saved before version 1.4. You'll start up with no stamina. File was saved in the old save format. You might experience issues once we convert the save file to the new format.";
                    }
                }
                else
                {
                    SchoolSaves.PlayerData data = formatter.Deserialize(stream) as SchoolSaves.PlayerData;
                    saveTitle = data.Name;
                    version = data.Version;
                    if (!IsSchoolScene)
                    {
                        // A null field falls back to the story, Normal and School defaults; the
                        // same defaults are used for the Param_ fields below.
                        Settings.SetString("CurrentMode", data.Param_ModeSelected ?? "story");
                        Settings.SetString("ModeType", data.Param_ModeType ?? "Normal");
                        Settings.SetString("ModeSelected", data.Param_Scene ?? "School");
                        // For the "NULL" mode type, without AchievementManager or achievement 17,
                        // and with NULL_FirstTime at 0, Settings are reset to the defaults.
                        // Param_ModeType still stays "NULL", so LoadFile later applies its own
                        // check to the same condition.
                        if (data.Param_ModeType == "NULL")
                        {
                            if (AchievementManager.Instance == null || !AchievementManager.Instance.HasEarned(17))
                            {
                                if (Settings.GetInt("NULL_FirstTime", 0) == 0)
                                {
                                    Settings.SetString("CurrentMode", "story");
                                    Settings.SetString("ModeType", "Normal");
                                    Settings.SetString("ModeSelected", "School");
                                }
                            }

                        }
                        if (FindObjectOfType<StarterScript>())
                        {
                            FindObjectOfType<StarterScript>().sceneLoadAwake.sceneName = data.Param_Scene ?? "School";
                        }
                    }

                    Param_CurrentMode = data.Param_ModeSelected ?? "story";
                    Param_ModeType = data.Param_ModeType ?? "Normal";
                    Param_Scene = data.Param_Scene ?? "School";

                    ExtraParameters.Clear();
                    // Params_Values is read at the same index as Params_Keys, so it must be at
                    // least as long. A duplicate key makes Dictionary.Add throw, which sends the
                    // whole read to the catch branch.
                    if (data.Params_Keys != null && data.Params_Keys.Length > 0)
                    {
                        for (int i = 0; i < data.Params_Keys.Length; i++)
                        {
                            ExtraParameters.Add(data.Params_Keys[i], data.Params_Values[i]);
                        }
                    }

                    if (data.Version == "" || data.Version == null)
                    {
                        version = "< V1.5";
                        problems = "<#dff516>Save was saved before version 1.5. No minor problems found!";
                    }
                    else
                    {
                        System.Version saveVersion = new System.Version(data.Version);
                        if (saveVersion > VersionInput.currentVersion)
                        {
                            problems = "<#c26904>Save was saved on version " + saveVersion + ". The save file may not load properly.";
                        }
                        if (saveVersion < VersionInput.currentVersion)
                        {
                            problems = "<#dff516>Save was saved on version " + saveVersion + ". You may experience small issues.";
                        }
                    }
                    if (data.Stamina == 0.0f)
                    {
                        version = "< V1.4";
                        problems = "<#c26904>Save was saved before version 1.4. You'll start up with no stamina.";
                    }
                }

                // Resets the label to the template first so that the placeholders exist again
                // before they are replaced.
                saveDetails.text = templateDescription;
                saveDetails.text = saveDetails.text.Replace("{SAVE_NAME}", saveTitle).Replace("{FILE_NAME}", saveFileName).Replace("{CREATED_DATE}", GetFullDateTime(createdDate)).Replace("{UPDATED_DATE}", GetFullDateTime(updatedDate)).Replace("{VERSION}", version).Replace("{PROBLEMS}", problems);
                saveDetailsObject.SetActive(true);

                stream.Close();
            }
            catch (System.Exception e)
            {
                if (stream != null) stream.Close();
                InputManager.DisplayException(e, 5f);
                saveTitle = "UNKNOWN TITLE";
                System.DateTime createdDate = File.GetCreationTime(path);
                System.DateTime updatedDate = File.GetLastWriteTime(path);
                string version;
                string problems = "<#ff0000>Unable to read save details. The save may be corrupted.";

                if (!IsSchoolScene)
                {
                    Settings.SetString("CurrentMode", "story");
                    Settings.SetString("ModeType", "Normal");
                    Settings.SetString("ModeSelected", "School");
                    if (FindObjectOfType<StarterScript>())
                    {
                        FindObjectOfType<StarterScript>().sceneLoadAwake.sceneName = "School";
                    }
                }

                Param_CurrentMode = "story";
                Param_ModeType = "Normal";
                Param_Scene = "School";

                ExtraParameters.Clear();

                version = "UNKNOWN VERSION";
                saveDetails.text = templateDescription;
                saveDetails.text = saveDetails.text.Replace("{SAVE_NAME}", saveTitle).Replace("{FILE_NAME}", saveFileName).Replace("{CREATED_DATE}", GetFullDateTime(createdDate)).Replace("{UPDATED_DATE}", GetFullDateTime(updatedDate)).Replace("{VERSION}", version).Replace("{PROBLEMS}", problems);
                saveDetailsObject.SetActive(true);
                console.logException(e);
            }
        }
    }

    private string GetFullDateTime(System.DateTime createdDate)
    {
        return createdDate.ToLongDateString() + " | " + createdDate.ToLongTimeString();
    }

    /// <summary>
    /// Destroys the clones at indices below save and resets the counter, so the next AddSave writes
    /// from index 0.
    /// </summary>
    public void ClearSaves()
    {
        for (int i = 0; i < save; i++)
        {
            Destroy(saves[i], 0);
            saves[i] = null;
        }
        text.text = string.Empty;
        save = 0;
    }

    /// <summary>
    /// Uses the parameters stored by the last OpenSave or OverwriteSave. Under the same "NULL"
    /// condition that OpenSave checks, it deletes the three mode keys and aborts the application
    /// instead of loading.
    /// </summary>
    public void LoadFile()
    {
        if (Param_ModeType == "NULL")
        {
            if (AchievementManager.Instance == null || !AchievementManager.Instance.HasEarned(17))
            {
                if (Settings.GetInt("NULL_FirstTime", 0) == 0)
                {
                    Settings.DeleteKey("CurrentMode");
                    Settings.DeleteKey("ModeType");
                    Settings.DeleteKey("ModeSelected");
                    GameSystem.AbortApplication("null", "NULL_ACCESS_DENIED");
                    return;
                }
            }
        }

        // The file name is stored under the PlayerPrefs key "Save" before the scene load is
        // started.
        PlayerPrefs.SetString("Save", saveFileName);
        SceneLoader.LoadSceneAsync(Param_Scene);
        Settings.SetString("CurrentMode", Param_CurrentMode);
        Settings.SetString("ModeType", Param_ModeType);
        Settings.SetString("ModeSelected", Param_Scene);
        if (Param_ModeType == "NULL")
        {
            // Only int, float, string and bool values are written, matched on their exact runtime
            // type; a value of any other type is skipped.
            foreach (KeyValuePair<string, object> entrySet in ExtraParameters)
            {
                if (entrySet.Value.GetType() == typeof(int))
                {
                    Settings.SetInt(entrySet.Key, (int)entrySet.Value);
                } 
                else if (entrySet.Value.GetType() == typeof(float))
                {
                    Settings.SetFloat(entrySet.Key, (float)entrySet.Value);
                }
                else if (entrySet.Value.GetType() == typeof(string))
                {
                    Settings.SetString(entrySet.Key, (string)entrySet.Value);
                }
                else if (entrySet.Value.GetType() == typeof(bool))
                {
                    Settings.SetBool(entrySet.Key, (bool)entrySet.Value);
                }
            }
        }
    }

    /// <summary>
    /// Builds the file name from the input by removing \ / : * ? and double quotes, turning spaces
    /// into hyphens and cutting it to 10 characters. For example, "My Save: 1" becomes "My-Save-1".
    /// The unmodified input is passed as the save's title.
    /// </summary>
    public void SaveFile(TMP_InputField text)
    {
        string name = text.text.Replace("\\", "").Replace("/", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("\"", "").Replace(" ", "-");
        if (name.Length > 10)
        {
            name = name.Substring(0, 10);
        }
        SaveSystem.SavePlayer(gameController, name, text.text);
        RefreshSaves();
    }

    public void OverwriteSave()
    {
        // Gets the base name by removing "_schoolData.dat" and then any extension. For example,
        // "slot_schoolData.dat" becomes "slot". This needs saveFileName, so a save must have been
        // opened first.
        SchoolSaves.PlayerData data = SaveSystem.SavePlayer(gameController, Path.GetFileNameWithoutExtension(saveFileName.Replace("_schoolData.dat", "")), saveTitle);
        RefreshSaves();

        // Stores the parameters of the data just written, so a following LoadFile uses the new
        // state and not the one read by OpenSave.
        Param_CurrentMode = data.Param_ModeSelected ?? "story";
        Param_ModeType = data.Param_ModeType ?? "Normal";
        Param_Scene = data.Param_Scene ?? "School";

        ExtraParameters.Clear();
        if (data.Params_Keys != null && data.Params_Keys.Length > 0)
        {
            for (int i = 0; i < data.Params_Keys.Length; i++)
            {
                ExtraParameters.Add(data.Params_Keys[i], data.Params_Values[i]);
            }
        }
    }

    public void DeleteFile()
    {
        // Deletes the save last opened, since it relies on saveFileName set by OpenSave.
        SaveSystem.DeletePlayer(saveFileName);
        RefreshSaves();
    }

    public void Close() 
    {
        // Unloads the "SaveSystem" scene by name; OnDestroy above undoes the pause flag and cursor
        // state for objects destroyed with it.
        SceneManager.UnloadSceneAsync("SaveSystem");
    }
}

/// <summary>
/// Each frame while the static isOn flag is set, this keeps the game paused and the cursor free. In
/// multiplayer, time is left running and only the cursor is unlocked.
/// </summary>
public class SaveSystemStopper : MonoBehaviour
{
    public static bool isOn = false;
    public static bool Enabled;

    void Update()
    {
        if (isOn)
        {
            if (!MultiplayerManager.isActive)
            {
                // Time.timeScale is only set to zero here and never restored to a running value.
                Time.timeScale = 0.0f;
            }
            CursorControllerScript.UnlockCursor();
        }
    }

    void OnDestroy()
    {
        // Destroying the stopper also clears the shared flag, so a new stopper does not start
        // frozen.
        isOn = false;
    }
}
