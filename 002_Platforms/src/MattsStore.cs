/*
 * Runs a shop trigger that holds a coin balance, Bucks. The balance is loaded from CoinSaveSystem
 * or from a JSON save file in a sibling persistent-data folder. With IsOpen false the store only
 * tracks the player: touching it hides its grandparent, and passing a set position also closes the
 * application. With IsOpen true, Start fills each collab item with a distinct random entry,
 * entering the trigger toggles the animated coin display, and Buy writes the reduced balance back
 * to whichever store it was loaded from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleJSON;
using TMPro;

public class MattsStore : MonoBehaviour
{
    // Bucks
    private int Bucks;
    public TMP_Text Text;
    public AudioSource Matt;

    // GameData Controls
    private String SaveFilePath;
    public bool Loaded;
    private JSONNode Json;

    // Display Control
    private float displayNumber;
    private float deltaSpeed;
    private bool updateShop;

    // Audio
    [Header("Matt's Voicelines")]
    public AudioClip MattWelcome;
    public AudioClip MattPurchase;
    public AudioClip MattNotEnough;

    // Matt's Mesh Controls/Info
    public Animator MattAnim;
    private bool FirstTime = false;
    public bool IsOpen = false;
    private Transform player;

    [SerializeField]
    [Header("Collab Items")]
    private CollabItem[] collabItems;

    [SerializeField]
    private int[] RandomItems;

    [SerializeField]
    private int[] Costs;

    [SerializeField]
    private Sprite[] ItemTextures;

    void Start()
    {
        if (IsOpen == false) {
            player = FindObjectOfType<PlayerScript>().transform;
        } else {
            List<int> alreadyLoadedItems = new List<int>();
            for(int i = 0; i < collabItems.Length; i++)
            {
                // Redraws until it finds an unused id, so RandomItems needs at least as many
                // distinct values as collabItems has entries, or the loop never ends. Costs and
                // ItemTextures are read at the same index, so they must line up with RandomItems.
                int itemToLoadIndex = UnityEngine.Random.Range(0, RandomItems.Length);
                int itemToLoad = RandomItems[itemToLoadIndex];
                while (alreadyLoadedItems.Contains(itemToLoad))
                {
                    itemToLoadIndex = UnityEngine.Random.Range(0, RandomItems.Length);
                    itemToLoad = RandomItems[itemToLoadIndex];
                }
                alreadyLoadedItems.Add(itemToLoad);
                collabItems[i].Cost = Costs[itemToLoadIndex];
                collabItems[i].CostText.text = Costs[itemToLoadIndex].ToString();
                collabItems[i].sprite.sprite = ItemTextures[itemToLoadIndex];
                collabItems[i].Item = itemToLoad;
            }
        }

        // On Android and WebGL only CoinSaveSystem is used. If reading the file throws, Bucks
        // falls back to CoinSaveSystem before the exception is rethrown, and Loaded stays false,
        // so Buy also uses CoinSaveSystem.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WebGLPlayer) {
            Bucks = Mathf.Clamp(CoinSaveSystem.Load(), 0, 9999);
        } else {
            try {
                AttemptToLoadBaldiBucks();
            } catch (Exception) {
                Bucks = Mathf.Clamp(CoinSaveSystem.Load(), 0, 9999);
                throw;
            }
        }

    }

    void Update()
    {   
        if (updateShop) {
            CoinUpdate();
        }
        // In a closed store, a player at y ≥ 20 and z < −127.5 hides the shop and calls
        // closeApplication.
        if (IsOpen == false && player.position.y >= 20f && player.position.z < -127.50f) {
            transform.parent.parent.gameObject.SetActive(false);
            ApplicationConfigure.closeApplication();
        }
    }
    void FixedUpdate() {
        // The "Talking" flag follows whether the voice source is playing.
        MattAnim.SetBool("Talking", Matt.isPlaying);
    }

    /// <summary>
    /// Eases the displayed number toward Bucks. The speed is fixed on the first moving frame at
    /// twice the gap: showing 100 with Bucks at 40 gives 120 per second, so it arrives in about 0.5
    /// seconds. The last step snaps to the exact value, and the speed resets to 0 once they match.
    /// </summary>
    void CoinUpdate() {
        Text.text = displayNumber.ToString("0");
        if (displayNumber > Bucks) {
            if (deltaSpeed == 0) {
                deltaSpeed = (displayNumber - Bucks) * 2f;
            }
            if (displayNumber - Bucks < Time.deltaTime * deltaSpeed) {
                displayNumber = Bucks;
            } else {
                displayNumber -= Time.deltaTime * deltaSpeed;
            }
        } else if (displayNumber < Bucks) {
            if (deltaSpeed == 0) {
                deltaSpeed = (Bucks - displayNumber) * 2f;
            }
            if (Bucks - displayNumber < Time.deltaTime * deltaSpeed) {
                displayNumber = Bucks;
            } else {
                displayNumber += Time.deltaTime * deltaSpeed;
            }
        } else {
            deltaSpeed = 0f;
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.name == "Player") {
            if (IsOpen == false) {
                transform.parent.parent.gameObject.SetActive(false);
                return;
            }
            // Each player entry flips FirstTime, so odd entries open the shop and start the
            // counter, and even entries close it.
            FirstTime = !FirstTime;
            updateShop = FirstTime;
            Matt.Stop();
            if (FirstTime) {
                Matt.PlayOneShotWC(MattWelcome);
            }
            // On closing, the display is set to the balance, so the next opening starts at the
            // current value with no count-up.
            if (FirstTime == false) {
                displayNumber = Bucks;
            }
        }
    }

    /// <summary>
    /// After stripping a trailing separator, the path drops productName + companyName + 1
    /// characters, the "Company/Product" tail. For example "/data/Co/Game" loses 2 + 4 + 1 = 7
    /// characters, leaving "/data/", and a fixed folder pair is appended.
    /// </summary>
    private void AttemptToLoadBaldiBucks() {
        string persistentDataPath = Application.persistentDataPath;
        if (persistentDataPath.EndsWith("/") || persistentDataPath.EndsWith("\\")) {
            persistentDataPath = persistentDataPath.Substring(0, persistentDataPath.Length - 1);
        }
        persistentDataPath = persistentDataPath.Substring(0, persistentDataPath.Length - (Application.productName.Length + Application.companyName.Length + 1)) + String.Format("SampleStudio{0}Baldi's Fun New School Plus Ultimate Edition{1}", Path.DirectorySeparatorChar, Path.DirectorySeparatorChar);
        // With no such folder the balance is 0 and Loaded stays false.
        if (!Directory.Exists(persistentDataPath)) {
            Debug.Log("This user hasn't played BFNSUE+");
            Bucks = 0;
            return;
        }
        SaveFilePath = String.Format("{0}Saves{1}PlayerSaveFile.bfnsplusue", persistentDataPath, Path.DirectorySeparatorChar);
        JSONNode json = JSON.Parse(File.ReadAllText(SaveFilePath));
        // The parsed tree is kept in Json so Buy can rewrite the same file with the updated
        // fields.
        Bucks = Mathf.Clamp(json["currentBaldiBucks"].AsInt, 0, 9999);
        Loaded = true;
        Json = json;
    }

    public int Get() {
        return this.Bucks;
    }

    /// <summary>
    /// Subtracts Cost from the balance. After a file load it updates "currentBaldiBucks", adds Cost
    /// to "spentBaldiBucks" and rewrites the whole file; an error while updating the spent total is
    /// swallowed so the write still happens. Otherwise it subtracts Cost from CoinSaveSystem's
    /// stored value, not from Bucks.
    /// </summary>
    public void Buy(int Cost) {
        Bucks -= Cost;
        if (Loaded) {
            Json["currentBaldiBucks"] = Bucks;
            try {
                Json["spentBaldiBucks"] = Json["spentBaldiBucks"].AsInt + Cost;
            } catch {

            }

            File.WriteAllText(SaveFilePath, Json.ToString());
        } else CoinSaveSystem.Save(CoinSaveSystem.Load() - Cost);
    }
}
