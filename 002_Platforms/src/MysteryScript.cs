/*
 * Picks a random prize when the scene starts. On the first click, Use press or touch, it plays an
 * opening sound and the "Open" animation. UnloadMysteryRoom appends the prize number to a saved
 * item list before unloading the scene, and RemoveItemCollected deletes the first saved entry with
 * a given ID.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MysteryScript : MonoBehaviour
{
    private bool opened;

    public AudioClip openSound;
    public Animator animator;

    public Sprite[] prizes;

    public UnityEngine.UI.Image prize;

    private int randomizer;

    public GameObject buttonObject;

    private void Start() {

        // Prize Randomizer, not that big of a deal

        randomizer = Mathf.RoundToInt(Random.Range(1f, 25f));
        // About a 2 in 99 chance forces prize 12; otherwise 12 is rerolled away. Since prizes is
        // indexed by randomizer minus 1, it needs 25 sprites.
        if (Random.Range(1f, 100f) >= 98)
        {
            randomizer = 12;
        } else {
            while (randomizer == 12) {
                randomizer = Mathf.RoundToInt(Random.Range(1f, 25f));
            }
        }
        prize.sprite = prizes[randomizer - 1];
    }
    
    private void Update()
    {
        if (!opened) {
            if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Use") || Input.touchCount > 0) {
                // Set before anything else so the box opens only once.
                opened = true;

                AudioSource backgroundAS = gameObject.AddComponent<AudioSource>();
                AudioSourceSpeed source = backgroundAS.gameObject.AddComponent<AudioSourceSpeed>();
                backgroundAS.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ASFX : null;
                backgroundAS.clip = openSound;
                backgroundAS.Play();
                // The temporary audio components are removed once the clip has finished.
                Object.Destroy(source, openSound.length);
                Object.Destroy(backgroundAS, openSound.length + Time.unscaledDeltaTime);

                animator.SetTrigger("Open");
            }
        }
    }

    public string currentScene = "MysteryRoom";

    public void UnloadMysteryRoom() {
        // New perm item saving system (Honestly this code below works smoothly)
        Settings.SetInt("ItemsCollected", Settings.GetInt("ItemsCollected", 0) + 1);
        // The new entry's index is the count minus one, so the first prize is stored as
        // "ItemCollected0".
        Settings.SetInt("ItemCollected" + (Settings.GetInt("ItemsCollected", 0) - 1).ToString(), randomizer);
        
        SceneManager.UnloadSceneAsync(currentScene);
    }

    /// <summary>
    /// Only the first match is deleted, and the count is unchanged, so that slot then reads as 0.
    /// </summary>
    public static void RemoveItemCollected(int itemID) {
        bool itemFound = false;
        for (int i = 0; i < Settings.GetInt("ItemsCollected", 0); i++)
        {
            if (!itemFound && Settings.GetInt("ItemCollected" + i.ToString(), 0) == itemID) {
                itemFound = true;
                Settings.DeleteKey("ItemCollected" + i.ToString());
            }
        }
    }


}
