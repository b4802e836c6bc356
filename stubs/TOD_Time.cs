// Stands in for the sky asset's clock (TOD_Time): advances the hour each Update and reports sunrise and sunset.
using System;
using UnityEngine;

public class TOD_Time : MonoBehaviour
{
    public Action<bool> OnPlayBackgroundSound;

    public float hour = 12f;
    public float dayLengthInSeconds = 600f;
    public float sunriseHour = 6f;
    public float sunsetHour = 18f;

    public bool IsDay
    {
        get { return hour >= sunriseHour && hour < sunsetHour; }
    }

    void Update()
    {
        bool wasDay = IsDay;
        hour = Mathf.Repeat(hour + Time.deltaTime * 24f / dayLengthInSeconds, 24f);
        if (IsDay != wasDay && OnPlayBackgroundSound != null)
        {
            OnPlayBackgroundSound(IsDay);
        }
    }
}
