using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A countdown the screens start by setting time_left in seconds. Each frame it counts down by the
/// frame time, stops at zero and shows the time left on this object's Text: "N DAYS" above two days,
/// otherwise hours, minutes and seconds as "HH:MM:SS".
/// </summary>
public class CountDownTimer : MonoBehaviour
{
    public float time_left;

    void Update()
    {
        time_left = Math.Max(0f, time_left - Time.deltaTime);
        Text text = GetComponent<Text>();
        if (text != null)
        {
            text.text = formatTimeLeft();
        }
    }

    string formatTimeLeft()
    {
        int seconds = (int)Math.Ceiling(time_left);
        if (seconds > 2 * 24 * 60 * 60)
        {
            return (seconds / (24 * 60 * 60)) + " DAYS";
        }
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, (seconds % 3600) / 60, seconds % 60);
    }
}
