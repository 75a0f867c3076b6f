/*
 * Builds one row per achievement under the scroll view's content by cloning a template object,
 * then fills the row's children from AchievementManager data. The template is only a clone source
 * and is destroyed once every row exists, so the list is built once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using MidiPlayerTK;
using TMPro;

public class AchievementScript : MonoBehaviour
{
    [SerializeField] GameObject[] achievements;
    public GameObject template;
    public ScrollRect scrollRect;

    public Texture SecretTexture;

    void Start()
    {
        GetAchievements();
    }

    void GetAchievements()
    {
        // Row child order is assumed: 0 background tint, 1 icon, 2 name, 3 description, 4 rarity
        // label, 5 earned label; reordering the template's children breaks the lookups below.
        for (int i = 0; i < AchievementManager.Instance.achievements.Length; i++)
        {
            AchievementManager.Achievement item = AchievementManager.Instance.achievements[i];
            GameObject prefab = Instantiate(template);
            prefab.transform.SetParent(scrollRect.content);
            prefab.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 430);
            prefab.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 130);
            Transform child = prefab.transform;

            child.GetChild(2).GetComponent<TMP_Text>().text = item.name;

            // A secret achievement stays hidden only until it is earned; after that its real image
            // and description show.
            if (item.Secret && !AchievementManager.Instance.HasEarned(i)) { 
                child.GetChild(1).GetComponent<RawImage>().texture = SecretTexture;
                child.GetChild(3).GetComponent<TMP_Text>().text = "? ? ?";
            }
            else
            {
                child.GetChild(1).GetComponent<RawImage>().texture = item.image;
                child.GetChild(3).GetComponent<TMP_Text>().text = item.description;
            }

            child.GetChild(4).GetComponent<TMP_Text>().text = item.RareType.ToString();
            child.GetChild(4).GetComponent<TMP_Text>().color = AchievementManager.Instance.GetAchievementColorType(item.RareType);

            // SetParent keeps the world scale by default, so the clone's scale is reset to 1 here.
            child.localScale = new Vector3(1, 1, 1);

            if(AchievementManager.Instance.HasEarned(i))
            {
                child.GetChild(0).GetComponent<RawImage>().color = Color.white;
                child.GetChild(5).GetComponent<TMP_Text>().color = Color.green;
                child.GetChild(5).GetComponent<TMP_Text>().text = "EARNED";
            }
        }
        Destroy(template);
    }
}
