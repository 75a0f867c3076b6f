/*
 * Counts the time spent in the farm maze until the flag is won and shows it rounded on screen.
 * After 250 seconds it releases the two chasers once and awards the timeout achievement.
 */
using UnityEngine;
using TMPro;


public class FarmScript : MonoBehaviour
{
    public TMP_Text time;
    public float timeInFarm;
    public FarmFlagScript flagScript;
    private bool dotdotdot = false;

    public GameObject reaper;
    public GameObject baldi;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!flagScript.winned) {
            timeInFarm += Time.deltaTime;
        }

        if (timeInFarm >= 0.5f) {
            time.text = "Time: " + Mathf.RoundToInt(timeInFarm).ToString();
        }

        if (timeInFarm >= 250f) {
            ILIKECORN();
        }
    }

    void ILIKECORN() {
        // This is called every frame after 250 seconds, so the flag makes the release and the
        // achievement happen only once.
        if (dotdotdot == false) {
            dotdotdot = true;
            baldi.SetActive(true);
            reaper.SetActive(true);

            AchievementManager.Instance.Earn(Achievements.MazeTimeout, true);
        }
    }
}
