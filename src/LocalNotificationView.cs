/*
 * Schedules reminders when the app goes to the background and clears them when it returns. On
 * pause, if the notification setting is on, it can queue two timed notifications: one for when
 * lives refill, one for when the daily bonus is claimable. Each delay is floored at 60 seconds.
 */
using strange.extensions.mediation.impl;
using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;

public class LocalNotificationView : View
{
    /// <summary>
    /// Filled by the injection framework; OnApplicationPause dereferences it, so it must be bound.
    /// </summary>
    [Inject]
    public IPlayer player { get; set; }

    protected override void Awake()
    {
        base.Awake();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            NotificationManager.CancelAll();
        }
        else
        {
            if (SettingsView.GetNotiSwitch())
            {
                if (!player.IsLifeUnlimited && player.Life < 5)
                {
                    // Adds 1800 s for each life still missing after the next one, plus the time
                    // until that next one arrives. For example, Life = 2 with the last increase
                    // 600 s ago gives (4 − 2) × 1800 + (1800 − 600) = 4800 s.
                    int seconds = (4 - player.Life) * 1800 + (int)(player.LifeLastIncreasedTime.AddSeconds(1800) - DateTime.Now).TotalSeconds;
                    seconds =  Mathf.Max(seconds, 60);
                    NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(seconds), "Island Adventure", "Your lives are full. Continue your island adventure now!", new Color(0, 0.6f, 1), NotificationIcon.Message);
                }
                if (!player.HasDailyBonusChance)
                {
                    // The bonus is ready 64800 s after it was last taken. If it was taken 10 hours
                    // ago, 64800 − 36000 = 28800 s remain. A past due time goes negative and is
                    // raised to 60 below.
                    int seconds = 64800 - (int)(DateTime.Now - player.LastDailyBonusTime).TotalSeconds;
                    seconds = Mathf.Max(seconds, 60);
                    NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(seconds), "Island Adventure", "Daily bonus is ready! Come back to claim it!", new Color(0, 0.6f, 1), NotificationIcon.Message);
                }
            }

        }
    }
}
