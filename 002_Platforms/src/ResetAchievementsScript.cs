/*
 * A button click marks the threeamAchieve setting and every achievement as unearned and shows
 * loadStatus; 8.2 s later Update hides loadStatus and screen once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetAchievementsScript : MonoBehaviour
{
    private Button button;
    private float delay;
    private bool delayDone;
    public GameObject screen;
    public GameObject loadStatus;
    private bool startDelay;

    private void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(Reset);
        delay = 8.2f;
    }

    private void Update()
    {
        if (startDelay)
        {
            delay -= Time.deltaTime;
        }

        // delayDone keeps the hide to one run per click, and delay stays at 8.2 until a click
        // starts it.
        if (delay <= 0 & !delayDone)
        {
            delayDone = true;
            screen.SetActive(false);
            loadStatus.SetActive(false);
            startDelay = false;
        }
    }
    private void Reset()
    {
        delay = 8.2f;
        startDelay = true;
        delayDone = false;
        loadStatus.SetActive(true);
        Settings.SetString("threeamAchieve", "NotEarned");
        for (int i = 0; i < AchievementManager.Instance.achievements.Length; i++) AchievementManager.Instance.RemoveEarned(i);
    }
}
