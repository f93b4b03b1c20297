/*
 * Schedules Android local notifications through EtceteraAndroid and keeps their ids in PlayerPrefs
 * under LocalNotification as a semicolon-separated string, so they can still be cancelled in a
 * later session. scheduleNotification reloads that string, appends the new id and saves it again.
 * cancelNotifications parses the string, cancels each id and then deletes the key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

namespace doodleRope
{
    public class LocalNotificationDecorator
    {
        private List<string> _notificationIdentifierList = new List<string>();

        private LocalNotificationDecorator() { }

        private static LocalNotificationDecorator _instance = null;
        public static LocalNotificationDecorator instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalNotificationDecorator();
                }
                return _instance;
            }
        }

        public void cancelNotifications()
        {
            Console.trace("cancelNotifications()");

            if (PlayerPrefs.HasKey("LocalNotification"))
            {
                string notificationStringIds = PlayerPrefs.GetString("LocalNotification");
                Console.trace("load notificationIds: " + notificationStringIds);

                if (notificationStringIds != string.Empty)
                {
                    // Every stored id must parse as an int; int.Parse throws on anything else,
                    // such as the blank entry that 4;;5 would produce.
                    string[] notificationIds = notificationStringIds.Split(';');
                    _notificationIdentifierList = new List<string>(notificationIds);

                    for (int i = 0; i < _notificationIdentifierList.Count; i++)
                    {
                        Console.trace("Cancel notification by Id: " + int.Parse(_notificationIdentifierList[i]));
                        EtceteraAndroid.cancelNotification(int.Parse(_notificationIdentifierList[i]));
                    }
                }

                // The list and key are cleared even when the stored string was empty, so the next
                // schedule starts a fresh list.
                _notificationIdentifierList.Clear();
                PlayerPrefs.DeleteKey("LocalNotification");
            }
        }

        public void resetAppIconBadgeNumber()
        {
        }

        public void registerNotifications()
        {
        }

        public void scheduleNotification(string title, string text, System.DateTime date, int identifier = 1)
        {
            Console.trace("LocalNotificationDecorator::scheduleNotification(): " + text + ", date = " + date);

            DateTime nowTime = DateTime.Now;
            TimeSpan difference = date.Subtract(nowTime);
            // The delay is whole seconds from now to date: a date 90.7 seconds ahead gives 90, and
            // a date in the past gives a negative delay.
            int differenceSeconds = (int)difference.TotalSeconds;

            Console.trace("differenceSeconds = " + differenceSeconds);

            AndroidNotificationConfiguration configuration = new AndroidNotificationConfiguration(differenceSeconds, title, text, title);
            configuration.smallIcon = "notify_icon_small";
            configuration.sound = true;
            configuration.vibrate = false;

            // Reloading the saved ids first makes the new id extend the ids from earlier sessions
            // rather than replace them.
            if (PlayerPrefs.HasKey("LocalNotification"))
            {
                string notificationStringIds = PlayerPrefs.GetString("LocalNotification");
                Console.trace("load notificationIds: " + notificationStringIds);

                string[] notificationIds = notificationStringIds.Split(';');
                _notificationIdentifierList = new List<string>(notificationIds);
            }

            int notificationId = EtceteraAndroid.scheduleNotification(configuration);
            _notificationIdentifierList.Add("" + notificationId);

            string[] notificationIdentifierList = _notificationIdentifierList.ToArray();
            // For example, a saved 3;7 plus a new id 12 is stored as 3;7;12.
            PlayerPrefs.SetString("LocalNotification", string.Join(";", notificationIdentifierList));
            Console.trace("save notificationIds: " + PlayerPrefs.GetString("LocalNotification"));
        }
    }
}
