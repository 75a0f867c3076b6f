using System;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
public class GoalScript : MonoBehaviour
{
    public static DateTime Goal;

    TMP_Text Text;

    void Start()
    {
        Text = GetComponent<TMP_Text>();
        CalculateGoal();
    }

    public void CalculateGoal()
    {
        // Start goal

        var now  = DateTime.Now;
        var goal = DateTime.Now;

        // Reset goal minute, seconds and milliseconds to zero.

        goal = goal.AddMinutes(-now.Minute);

        goal = goal.AddSeconds(-now.Second);

        Goal = goal.AddMilliseconds((-now.Millisecond));

        // While now is greater than goal, add 5 minutes.

        while (now > Goal.AddMinutes(-1))
        {
            Goal = Goal.AddMinutes(5);
        }

        // Set goal Short TIme to the textmesh

        Text.text = Goal.ToShortTimeString();
    }
}
