/*
 * Runs a 24-hour cooldown on a daily reward button. The next allowed claim time is saved in
 * Settings under "_DailyTime" as Unix seconds. Start decides whether a countdown is running,
 * Update shows it and re-enables the button when it ends, and ClaimReward starts a new countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DailyReward : MonoBehaviour
{
    public TMP_Text timeLabel;
    public Button timerButton;
    public Image TheImage;

    private DateTime NextDateTime;

    private bool Counting;

    private void Start()
    {
        if (Settings.HasKey("_DailyTime"))
        {
            NextDateTime = SetUnixTimeStamp(double.Parse(Settings.GetString("_DailyTime", "")));
            if (DateTime.UtcNow < NextDateTime)
            {
                Counting = true;
                timerButton.interactable = false;
            }
            else
            {
                TheImage.fillAmount = 0f;
                timeLabel.text = "GET DAILY MYSTERY DOOR!";
            }
        }
        else
        {
            TheImage.fillAmount = 0f;
            timeLabel.text = "GET DAILY MYSTERY DOOR!";
        }
    }

    private void Update()
    {
        if (Counting)
        {
            TimeSpan ts = NextDateTime - DateTime.UtcNow;
            // The fill is the remaining seconds over one day: with 3h 5m 9s left it is
            // 11109/86400, about 0.13.
            TheImage.fillAmount = Mathf.InverseLerp(0, 86400, (Int32)ts.TotalSeconds);
            // Hours leaves out whole days, which is correct while less than a day remains; 3h 5m
            // 9s reads "3:05:09".
            timeLabel.text = string.Format("Ready in\n{0}:{1}:{2}", ts.Hours, ts.Minutes.ToString("00"), ts.Seconds.ToString("00"));

            if (DateTime.UtcNow >= NextDateTime)
            {
                Counting = false;
                TheImage.fillAmount = 0f;
                timeLabel.text = "GET DAILY MYSTERY DOOR!";
                timerButton.interactable = true;
            }
        }
    }

    public static DateTime SetUnixTimeStamp(double unixTimeStamp)
    {
        System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        dtDateTime = dtDateTime.AddSeconds(unixTimeStamp);
        return dtDateTime;
    }

    public void ClaimReward()
    {
        Settings.SetString("_DailyTime", GetUnixTimeStamp(DateTime.UtcNow.AddDays(1)).ToString());
        // The saved stamp is cut to whole seconds, so after a reload the wait can end up to a
        // second sooner than this in-memory time.
        NextDateTime = DateTime.UtcNow.AddDays(1);

        timerButton.interactable = false;
        Counting = true;
    }
    private double GetUnixTimeStamp(DateTime time)
    {
        DateTime d1 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        TimeSpan ts = time - d1;
        // The int cast drops the fraction, so whole seconds are returned as a double.
        return (int)ts.TotalSeconds;
    }
}
