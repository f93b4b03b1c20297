// Stand-in for Prime31's Etcetera plugin (local Android notifications): keeps scheduled notifications by id instead of posting them.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31 {
	public class AndroidNotificationConfiguration {
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		public string smallIcon;
		public bool sound;
		public bool vibrate;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText) {
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
			this.tickerText = tickerText;
		}
	}

	public static class EtceteraAndroid {
		/// <summary>The notifications scheduled and not cancelled, by id.</summary>
		public static Dictionary<int, AndroidNotificationConfiguration> notifications = new Dictionary<int, AndroidNotificationConfiguration>();
		private static int _lastId;

		public static int scheduleNotification(AndroidNotificationConfiguration configuration) {
			int id = ++_lastId;
			// The configuration is only kept; sound, vibrate and smallIcon are never read, while
			// the real plugin applies them to the notification.
			notifications[id] = configuration;
			Debug.Log("[Prime31] scheduleNotification " + id + " in " + configuration.secondsFromNow + " s: " + configuration.title + " - " + configuration.subtitle);
			return id;
		}

		public static void cancelNotification(int notificationId) {
			notifications.Remove(notificationId);
			Debug.Log("[Prime31] cancelNotification " + notificationId);
		}
	}
}
