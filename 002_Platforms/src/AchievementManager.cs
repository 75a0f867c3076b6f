/*
 * Keeps one persistent list of achievements and records each earned one as a bool in Settings,
 * under an Achieve_ key built from its name. Unlocking plays a popup that grants coins by rarity.
 * When a GameJolt session exists, Awake fetches the trophy list, marks each matching achievement
 * as earned without coins, and clears the saved flag of any achievement the list lacks. Earn saves
 * the flag and, when coins are given, plays a sound and reports the trophy before queuing
 * EarnAchievement. The showingAchievement flag makes popups play one after another.
 */
using GameJolt.PELRETOR;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour
{
    public static AchievementManager Instance;
    public Achievement[] achievements;

    [SerializeField]
    TMP_Text achievementText;

    [SerializeField]
    TMP_Text achievementTypeText;

    public TMP_Text achievementDesc, coinsText;

    public RawImage achievementImage;

    public Animator anim;

    public AudioClip winClip;

    bool showingAchievement;

    private void Awake()
    {
        // The first instance survives scene loads; later copies destroy themselves before touching
        // the achievement list.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        // With touch input, the third achievement is shown and rewarded as Uncommon in place of
        // its set rarity.
        if (InputManager.usingTouch) achievements[2].RareType = AchievementType.Uncommon;
        if (GameJoltManager.Instance != null) GameJoltManager.Achievements(json =>
        {
            if (json == null) return;

            // success arrives as the string "true", so both its type and its value are checked.
            if (json["success"].IsString && json["success"] == "true" && json["trophies"].IsArray)
            {
                // Earned records which local achievements matched a trophy; each one that did not
                // has its saved flag removed afterwards.
                var Earned = new List<bool>();
                foreach (Achievement a in achievements) Earned.Add(false);
                foreach (var achieveJson in json["trophies"].AsArray)
                {
                    var achieveData = (KeyValuePair<string, JSONNode>)achieveJson;
                    for (int i = 0; i < achievements.Length; i++)
                    {
                        // The id node's ToString keeps its JSON quotes, so they are stripped
                        // before comparing with TrophyId; for example "\"123\"" becomes "123".
                        if (achievements[i].TrophyId == achieveData.Value["id"].ToString().Replace("\"", ""))
                        {
                            Earn(i, false);
                            Earned[i] = true;
                        }
                    }
                }
                for (int i = 0; i < Earned.Count; i++) if (!Earned[i]) RemoveEarned(i);
            }
        });
    }

    /// <summary>
    /// Adds to the saved coin total. Load or save errors are logged and shown instead of ending the
    /// popup coroutine.
    /// </summary>
    void AddCoins(int coins)
    {
        try
        {
            CoinSaveSystem.Save(CoinSaveSystem.Load() + coins);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            InputManager.DisplayException(e, 15f);
        }
    }

    /// <summary>
    /// Waits while the current state on animator layer 0 carries the tag playing.
    /// </summary>
    IEnumerator waitForAchievement()
    {
        while (anim.GetCurrentAnimatorStateInfo(0).IsTag("playing")) yield return null;
    }

    /// <summary>
    /// Waits for any popup still showing, fills in this one, fires the animator trigger and grants
    /// coins: Common 50, Uncommon 100, Rare 200, Epic 350, Legendary 500. Legendary also appends an
    /// item: with ItemsCollected at 2, it becomes 3 and ItemCollected2 is written.
    /// </summary>
    IEnumerator EarnAchievement(int achievementIndex, bool ReceiveCoins)
    {
        while (showingAchievement) yield return null;
        showingAchievement = true;
        Achievement achievement = achievements[achievementIndex];
        AchievementType rareType = achievement.RareType;
        achievementImage.texture = achievement.image;
        achievementText.text = achievement.name;
        achievementDesc.text = achievement.description;
        achievementTypeText.text = rareType.ToString().ToUpper();
        achievementTypeText.color = GetAchievementColorType(rareType);
        anim.SetTrigger("trigger");
        if (ReceiveCoins)
        {
            switch (rareType)
            {
                case AchievementType.Common:
                    coinsText.text = "+50 Coins";
                    AddCoins(50);
                    break;

                case AchievementType.Uncommon:
                    coinsText.text = "+100 Coins";
                    AddCoins(100);
                    break;

                case AchievementType.Rare:
                    coinsText.text = "+200 Coins";
                    AddCoins(200);
                    break;

                case AchievementType.Epic:
                    coinsText.text = "+350 Coins";
                    AddCoins(350);
                    break;

                case AchievementType.Legendary:
                    coinsText.text = "+500 Coins";
                    AddCoins(500);
                    Settings.SetInt("ItemsCollected", Settings.GetInt("ItemsCollected", 0) + 1);
                    Settings.SetInt("ItemCollected" + (Settings.GetInt("ItemsCollected", 0) - 1), 12);
                    break;

                default:
                    console.error("Unknown type of achievement?");
                    break;
            }

        }
        else coinsText.text = "+0 Coins";
        // Gives the animator a frame to act on the trigger before the transition and playing-tag
        // checks.
        yield return null;
        while (anim.IsInTransition(0)) yield return null;
        yield return waitForAchievement();
        // Releases the next queued popup.
        showingAchievement = false;
    }

    public Color GetAchievementColorType(AchievementType rareType)
    {
        if (rareType == AchievementType.Common)
            return Color.gray;
        else if (rareType == AchievementType.Uncommon)
            return new Color(0.9098f, 0.9098f, 0.9098f);
        else if (rareType == AchievementType.Rare)
            return Color.cyan;
        else if (rareType == AchievementType.Epic)
            return Color.magenta;
        else if (rareType == AchievementType.Legendary)
            return Color.yellow;
        // Reached for None or any value not listed above.
        console.error("Achievement type has not been given.");
        return new Color(0, 0, 0, 0); // transparent
    }

    /// <summary>
    /// The Settings key is Achieve_ plus the name with spaces, ?, . and ! removed, so "Go Far!"
    /// uses Achieve_GoFar. Earn and RemoveEarned build the same key.
    /// </summary>
    public bool HasEarned(int index)
    {
        var achievement = achievements[index];
        return Settings.GetBool("Achieve_" + achievement.name.Replace(" ", "").Replace("?", "").Replace(".", "").Replace("!", ""), false);
    }

    public void RemoveEarned(int index)
    {
        var achievement = achievements[index];
        if (Settings.HasKey("Achieve_" + achievement.name.Replace(" ", "").Replace("?", "").Replace(".", "").Replace("!", "")))
            Settings.DeleteKey("Achieve_" + achievement.name.Replace(" ", "").Replace("?", "").Replace(".", "").Replace("!", ""));
    }

    /// <summary>
    /// The Achievements value is cast to an index into achievements, so the enum order must match
    /// the array order.
    /// </summary>
    public void Earn(Achievements TypeAchievement, bool ReceiveCoins = true)
    {
        Earn((int)TypeAchievement, ReceiveCoins);
    }

    public void Earn(int achievementIndex, bool ReceiveCoins = true)
    {
        // Already-earned achievements are ignored, so repeated calls and the GameJolt sync don't
        // replay the popup.
        if (HasEarned(achievementIndex)) return;
        var achievement = achievements[achievementIndex];
        Settings.SetBool("Achieve_" + achievement.name.Replace(" ", "").Replace("?", "").Replace(".", "").Replace("!", ""), true);
        if (ReceiveCoins)
        {
            // A separate object plays the sound so it keeps playing across scene loads; it is
            // destroyed after the clip's length.
            var ObjAudio = new GameObject() { name = "Achievement Earned Sound" };
            var AudioSrc = ObjAudio.AddComponent<AudioSource>(); AudioSrc.outputAudioMixerGroup = InputManager.instance != null ? InputManager.instance.ASFX : null; AudioSrc.clip = winClip;
            AudioSrc.Play();
            DontDestroyOnLoad(ObjAudio); Destroy(ObjAudio, winClip.length);
            if (GameJoltManager.Instance != null) GameJoltManager.Achieve(achievement.TrophyId);
        }
        // Without coins the popup still plays and reads +0 Coins.
        StartCoroutine(EarnAchievement(achievementIndex, ReceiveCoins));
    }

    [System.Serializable]
    public class Achievement
    {
        public string name;
        public Texture image;
        [TextArea] public string description;
        public AchievementType RareType;
        public bool Secret;
        public string TrophyId;
    }

    /// <summary>
    /// None has no colour case and no coin case, so it reaches the error paths.
    /// </summary>
    public enum AchievementType
    {
        None, Common, Uncommon, Rare, Epic, Legendary
    }
}
