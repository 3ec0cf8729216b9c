// Stand-in for the SimpleAndroidNotifications plugin (Assets.SimpleAndroidNotifications.NotificationManager).
// No device is rebuilt: the stand-in device keeps the scheduled notifications until they are cancelled.
// (The plugin's enum NotificationIcon is in src/Assets/SimpleAndroidNotifications.)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public static class NotificationManager
	{
		public sealed class Notification
		{
			public TimeSpan delay;
			public string title;
			public string message;
			public Color smallIconColor;
			public NotificationIcon smallIcon;
		}

		private static readonly List<Notification> scheduled = new List<Notification>();

		static NotificationManager()
		{
			EngineLoop.Resetting += () => scheduled.Clear();
		}

		public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
		{
			scheduled.Add(new Notification { delay = delay, title = title, message = message, smallIconColor = smallIconColor, smallIcon = smallIcon });
		}

		public static void CancelAll()
		{
			scheduled.Clear();
		}

		// Stand-in only, for a test's own reading: the notifications scheduled on the device.
		public static IReadOnlyList<Notification> Scheduled
		{
			get { return scheduled; }
		}
	}
}
