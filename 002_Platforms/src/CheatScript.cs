/*
 * Backs the cheat panel. Its public methods, called from UI controls, change items, characters,
 * events, stamina, speed, clones and the player's floor, and most of them set the static cheated
 * flag, which Awake and OnDestroy reset to false. Several of these methods refuse to act while
 * multiplayer is active, and Update removes this component when the multiplayer controller reports
 * the cheat console active. In the scene matching InputManager.IsSchoolScene(), Update also keeps
 * the event buttons' interactable state matched to the random-event timers. Clones are stored in a
 * fixed array that works as a queue: new clones are added at the end and removed from the front.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CheatScript : MonoBehaviour
{
    public Collider playerCollider;
    /// <summary>
    /// Holds 500 slots, but CloneCharacter refuses once 499 clones exist, so indices 0 to 498 are
    /// the only ones written.
    /// </summary>
    GameObject[] ObjectCloned = new GameObject[500];
    public GameObject[] characters = new GameObject[7];
    float playerSpeed;
    bool unlimitedStamina;
    int clonedObjects;
    public bool ClonesInteract;
    public TMP_Text currentTextEdit;
    public TMP_InputField speedField;
    public TMP_Dropdown itemDropdown;
    public RandomEvent schoolEventSystem;
    public TMP_Text objectClones;
    public Button startButton;
    public Button endButton;
    public Button chooseButton;
    public Button rulerBreakageButton;
    Vector3 UpUpPosition,UpPosition,DownPosition;
    /// <summary>
    /// Static, so it is shared by all instances; Awake and OnDestroy both set it back to false.
    /// </summary>
    public static bool cheated;
    /// <summary>
    /// Index of the item slot the dropdown currently reflects; it is set by UpdateSlot and used by
    /// SetItem.
    /// </summary>
    public int slot;
    public void SelectTMPText(TMP_Text text)
    {
        currentTextEdit = text;
    }

    void CheckForUpdateOfSlot()
    {
        UpdateSlot(slot);
    }
    /// <summary>
    /// Outside the matching scene the slot is left unchanged. Otherwise the dropdown is set to that
    /// slot's item id without firing its value-changed listeners.
    /// </summary>
    public void UpdateSlot(int id)
    {
        var gcs = FindObjectOfType<GameControllerScript>();
        if (scene != InputManager.IsSchoolScene())
            return;
        slot = id;
        
        itemDropdown.SetValueWithoutNotify(gcs.item[id]);
        itemDropdown.RefreshShownValue();
    }
    /// <summary>
    /// Gives itemId to the slot most recently chosen through UpdateSlot.
    /// </summary>
    public void SetItem(int itemId)
    {
        cheated = true;
        FindObjectOfType<GameControllerScript>().GetItem(slot, itemId);
    }
    public void AllowFutureClonesIntreaction(bool value)
    {
        ClonesInteract = value;
    }

    /// <summary>
    /// Names and sprites are paired by index, so sprites must be at least as long as names.
    /// </summary>
    public void SetOptions(string[] names, Sprite[] sprites)
    {
        itemDropdown.ClearOptions();
        var options = new List<TMP_Dropdown.OptionData>();
        for (var i = 0; i < names.Length; i++)
        {
            var option = new TMP_Dropdown.OptionData(names[i], sprites[i]);
            options.Add(option);
        }
        itemDropdown.AddOptions(options);
        itemDropdown.RefreshShownValue();
    }
    private void Update()
    {
        if (objectClones != null && objectClones.isActiveAndEnabled)
        {
            objectClones.text = "Clones: " + clonedObjects;
        }
        // Everything below runs only when scene matches InputManager.IsSchoolScene().
        if (scene != InputManager.IsSchoolScene())
            return;
        if(MultiplayerManager.isActive)
             transform.GetChild(0).gameObject.SetActive(false);
        if (scene == InputManager.IsSchoolScene() && startButton.isActiveAndEnabled)
        {
           
            // Unity converts an object to a bool by whether it exists, so the ruler button is
            // usable only while a BaldiScript is found.
            rulerBreakageButton.interactable = FindObjectOfType<BaldiScript>();
            // Start and choose are enabled while eventTimer is above zero, and end is enabled
            // while eventEndTimer is above zero.
            if (schoolEventSystem.eventTimer > 0)
            {
                startButton.interactable = true;
            }
            else
            {
                startButton.interactable = false;
            }
            if (schoolEventSystem.eventEndTimer > 0)
            {
                endButton.interactable = true;
            }
            else
            {
                endButton.interactable = false;
            }
            if (schoolEventSystem.eventTimer > 0)
            {
                chooseButton.interactable = true;
            }
            else
            {
                chooseButton.interactable = false;
            }
        }
        // DestroyImmediate removes only this component, not its GameObject, and OnDestroy then
        // resets cheated.
        if(MultiplayerManager.isActive && MultiplayerManager.instance.gc.cheatConsoleActive)
        {
            MultiplayerManager.instance.gc.cheatConsoleActive = false;
            DestroyImmediate(this);
        }
    }
    public void SetCharacterState(int index)
    {
        cheated = true;
        
        if (characters[index].GetComponent<DisableOnLoad>())
            Destroy(characters[index].GetComponent<DisableOnLoad>(), 0);
        var character = characters[index];
        if (character.activeSelf)
        {
            character.SetActive(false);
        }
        else
        {
            character.SetActive(true);
        }
        // The label describes the action still available. An inactive character shows "Enable …"
        // and an active one shows "Disable …", and "Principal of the Thing" is shortened to
        // "Principal".
        if (character.name == "Principal of the Thing")
        {
            if (!character.activeSelf)
            {
                currentTextEdit.text = "Enable Principal";
            }
            else
            {
                currentTextEdit.text = "Disable Principal";
            }
        }
        else
        {
            if (!character.activeSelf)
            {
                currentTextEdit.text = "Enable " + character.name;
            }
            else
            {
                currentTextEdit.text = "Disable " + character.name;
            }
        }
    }
    /// <summary>
    /// Starts an event only by setting eventTimer to zero.
    /// </summary>
    public void StartEvent()
    {
        if (MultiplayerManager.isActive)
            return;
        cheated=true;
        schoolEventSystem.eventTimer = 0;
    }
    public void EndEvent()
    {
        if (MultiplayerManager.isActive)
            return;
        cheated=true;
        schoolEventSystem.StopEventNOW();
    }
    /// <summary>
    /// Does nothing except mark the session as cheated.
    /// </summary>
    public void Cd()
    {
        cheated = true;
    }
    public void ChooseEvent(int index)
    {
        if (MultiplayerManager.isActive)
            return;
        cheated=true;
        FindObjectOfType<RandomEvent>().ChooseEvent(index);
    }
    /// <summary>
    /// Sets the state directly and updates the label. Unlike the one-argument overload, it neither
    /// sets cheated nor removes DisableOnLoad.
    /// </summary>
    public void SetCharacterState(int index, bool active)
    {
        var character = characters[index];
        characters[index].SetActive(active);
        if (character.name == "Principal of the Thing")
        {
            if (!character.activeSelf)
            {
                currentTextEdit.text = "Enable Principal";
            }
            else
            {
                currentTextEdit.text = "Disable Principal";
            }
        }
        else
        {
            if (!character.activeSelf)
            {
                currentTextEdit.text = "Enable " + character.name;
            }
            else
            {
                currentTextEdit.text = "Disable " + character.name;
            }
        }
    }
    public void SceneLoad(int index)
    {
        SceneManager.LoadScene(index);
    }
    public void SceneLoad(string name)
    {
        SceneManager.LoadScene(name);
    }
    public void SetUnlimitedStamina(bool value)
    {
        if (MultiplayerManager.isActive)
            return;
        cheated=true;
        playerCollider.GetComponent<PlayerScript>().useStamina = !value;
    }
    public void SetUnlimitedItems(bool value)
    {
        if (MultiplayerManager.isActive)
            return;
        cheated=true;
        FindObjectOfType<GameControllerScript>().infiniteItems = value;
    }
    /// <summary>
    /// cheated is set even if parsing fails. An empty field means speed 1, and unparsable text
    /// changes nothing. Run speed is walk speed plus 6, and with FOV on the field of view is walk
    /// speed plus 50; for example, 10 gives run 16 and FOV 60.
    /// </summary>
    public void SetSpeed(string value)
    {
        if (MultiplayerManager.isActive)
            return;
        cheated=true;
        if (value == string.Empty)
            value = "1";
        if (!float.TryParse(value, out var newSpeed))
            return;
        playerCollider.GetComponent<PlayerScript>().walkSpeed = newSpeed;
        playerCollider.GetComponent<PlayerScript>().runSpeed = newSpeed + 6;
        if (FOV.isOn)
            Camera.main.fieldOfView = newSpeed + 50f;
    }
    public bool IsFOVEnabled { get { return FOV.isOn; } }
    public void CloneCharacter(int index)
    {
        if (MultiplayerManager.isActive)
            return;
        cheated = true;
        // Stops at 499 clones so the array index never goes past its 500 slots, and reports the
        // limit as an OverflowException.
        if (clonedObjects >= 499)
        {
            console.error("Cannot clone any more objects.");
            InputManager.DisplayException(new OverflowException("Cannot clone any more objects."), 1f);
            return;
        }
        var original = characters[index];
        var cloned = Instantiate(original);
        // With ClonesInteract on, a clone keeps the original name, so name checks such as the
        // triggers' comparison with "Doctor Reflex" match it. Otherwise a suffix like "(C.3)" is
        // added, using the clone count at that moment.
        cloned.name = ClonesInteract ? original.name : original.name + "(C." + clonedObjects + ")";
        cloned.SetActive(true);
        ObjectCloned[clonedObjects] = cloned;
        clonedObjects++;
    }

    /// <summary>
    /// Removes one clone per frame, always from the front of the queue, until the count reaches
    /// zero.
    /// </summary>
    public IEnumerator DeleteAllClones()
    {
        cheated = true;
        console.log("Deleting all clones...");
        while (clonedObjects > 0)
        {
            DeleteAClone();
            yield return null;
        }
        clonedObjects = 0;
        console.log("Done!");
    }

    private void Awake()
    {
        cheated = false;
    }
    string scene;
    public Toggle FOV;
    void Start()
    {
        scene = SceneManager.GetActiveScene().name;
        // The toggle is loaded from settings before the listener is attached, so loading it
        // neither writes the setting back nor changes the camera.
        FOV.isOn = Settings.GetBool("FOVToggle", true);
        FOV.onValueChanged.AddListener(value =>
        {
            Settings.SetBool("FOVToggle", value);
            // When on, the field of view follows walk speed plus 50, as in SetSpeed; when off, it
            // returns to 60.
            Camera.main.fieldOfView = value ? playerCollider.GetComponent<PlayerScript>().walkSpeed + 50f : 60f;
        });

        if (scene != InputManager.IsSchoolScene())
            return;
        // Elevator collider positions are cached once here, and NavigateUpOrDown uses only their x
        // and z.
        UpUpPosition = GameObject.Find("ElevatorCollider (1) (up)").transform.position;
        UpPosition = GameObject.Find("ElevatorCollider (1)").transform.position;
        DownPosition = GameObject.Find("ElevatorCollider").transform.position;
    }
    private void OnDestroy()
    {
        cheated = false;
    }
    public void ButtonDeleteClones()
    {
        StartCoroutine(DeleteAllClones());
    }
    /// <summary>
    /// The target floor depends on the current height. Going up from y 20 or above lands at y 44,
    /// otherwise at y 24. Going down from y 40 or above lands at y 24, otherwise at y 4. So from y
    /// 24, up leads to 44 and down leads to 4.
    /// </summary>
    public void NavigateUpOrDown(bool up)
    {
        cheated = true;
        if (up)
        {
            if (playerCollider.transform.position.y >= 20f)
            {
                playerCollider.transform.position = new Vector3(UpUpPosition.x, 44, UpUpPosition.z);
            }
            else
            {
                playerCollider.transform.position = new Vector3(UpPosition.x, 24, UpPosition.z);
            }
        }
        else
        {
            if (playerCollider.transform.position.y >= 40f)
            {
                playerCollider.transform.position = new Vector3(UpPosition.x, 24, UpPosition.z);
            }
            else
            {
                playerCollider.transform.position = new Vector3(DownPosition.x, 4, DownPosition.z);
            }
        }
    }
    /// <summary>
    /// Destroys the oldest clone, then shifts the remaining clones down one slot.
    /// </summary>
    private void DeleteAClone()
    {
        Destroy(ObjectCloned[0]);
        DeleteClone();
    }
    /// <summary>
    /// With 3 clones, slots 1 and 2 move to slots 0 and 1, and the count becomes 2.
    /// </summary>
    private void DeleteClone()
    {
        for (int i = 1; i < clonedObjects; i++)
        {
            ObjectCloned[i - 1] = ObjectCloned[i];
        }
        clonedObjects--;
    }
    /// <summary>
    /// Refreshes the speed field without firing its listeners, then refreshes the item dropdown for
    /// the current slot.
    /// </summary>
    public void OnCheatEnable()
    {
        speedField.SetTextWithoutNotify(playerCollider.GetComponent<PlayerScript>().walkSpeed.ToString());
        CheckForUpdateOfSlot();
    }
}
