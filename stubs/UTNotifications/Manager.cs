// Stand-in for the UTNotifications add-on (device notifications): only what the game calls, plus a click hook.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public string title;
        public string text;
        public int id;
        public Dictionary<string, string> userData;
    }

    public class Manager : MonoBehaviour
    {
        // The device keeps scheduled notifications across starts; a reinstall (prefs deleted) drops them.
        const string Key = "UTNotifications.scheduled";
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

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
            // This always returns true and ignores its arguments, while the plugin's Initialize
            // reports whether setup succeeded.
            Initialized = true;
            return true;
        }

        // Kept as JSON; scheduling an id again replaces it.
        public void ScheduleNotificationRepeating(int triggerInSeconds, int intervalSeconds, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            List<ReceivedNotification> all = Stored();
            all.RemoveAll(n => n.id == id);
            all.Add(new ReceivedNotification { id = id, title = title, text = text, userData = new Dictionary<string, string>(userData ?? new Dictionary<string, string>()) });
            // The plugin schedules the notification with the system. Here it is only stored in
            // PlayerPrefs and is never shown.
            PlayerPrefs.SetString(Key, JsonSerializer.Serialize(all, Options));
        }

        // Hook for the host: the user taps the first scheduled notification. False when none is scheduled.
        public bool ClickFirstScheduled()
        {
            List<ReceivedNotification> all = Stored();
            if (all.Count == 0)
            {
                return false;
            }
            OnNotificationClicked?.Invoke(all[0]);
            return true;
        }

        static List<ReceivedNotification> Stored()
        {
            string json = PlayerPrefs.GetString(Key, "");
            return json.Length == 0 ? new List<ReceivedNotification>() : JsonSerializer.Deserialize<List<ReceivedNotification>>(json, Options);
        }
    }
}
