// Stand-in for the UTNotifications add-on (device notifications): only what the game calls, plus a click hook.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public string title;
        public string text;
        public int id;
        public IDictionary<string, string> userData;
    }

    public class Manager : MonoBehaviour
    {
        // The device keeps scheduled notifications across starts; a reinstall (prefs deleted) drops them.
        const string Key = "UTNotifications.scheduled";

        static Manager instance;

        public delegate void OnNotificationClickedHandler(ReceivedNotification notification);

        public event OnNotificationClickedHandler OnNotificationClicked;

        public bool Initialized { get; private set; }

        public static Manager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<Manager>();
                    if (instance == null)
                    {
                        instance = new GameObject("UTNotificationsManager").AddComponent<Manager>();
                    }
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            return true;
        }

        // One line a notification: id, trigger, interval, title, text, then key=value pairs, tab separated and escaped.
        public void ScheduleNotificationRepeating(int triggerInSeconds, int intervalSeconds, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            List<string> fields = new List<string> { id.ToString(), triggerInSeconds.ToString(), intervalSeconds.ToString(), title, text };
            if (userData != null)
            {
                foreach (KeyValuePair<string, string> pair in userData)
                {
                    fields.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value ?? ""));
                }
            }
            List<string> lines = Stored();
            lines.RemoveAll(l => l.Split('\t')[0] == id.ToString());
            lines.Add(string.Join("\t", fields.ConvertAll(f => Uri.EscapeDataString(f ?? ""))));
            PlayerPrefs.SetString(Key, string.Join("\n", lines));
            PlayerPrefs.Save();
        }

        // Hook for the host: the user taps the first scheduled notification. False when none is scheduled.
        public bool ClickFirstScheduled()
        {
            List<string> lines = Stored();
            if (lines.Count == 0)
            {
                return false;
            }
            string[] f = Array.ConvertAll(lines[0].Split('\t'), Uri.UnescapeDataString);
            ReceivedNotification n = new ReceivedNotification
            {
                id = int.Parse(f[0]),
                title = f[3],
                text = f[4],
                userData = new Dictionary<string, string>()
            };
            for (int i = 5; i < f.Length; i++)
            {
                string[] kv = f[i].Split('=');
                n.userData[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
            }
            OnNotificationClicked?.Invoke(n);
            return true;
        }

        static List<string> Stored()
        {
            string all = PlayerPrefs.GetString(Key, "");
            return all.Length == 0 ? new List<string>() : new List<string>(all.Split('\n'));
        }
    }
}
