// Stand-in for the LivesManager add-on (ExaGames.Common, lives that come back with time): only what the game calls.
using System;
using UnityEngine;

namespace ExaGames.Common
{
    public class LivesManager : MonoBehaviour
    {
        const string LivesKey = "LivesManager.lives";
        const string RecoveryKey = "LivesManager.recoveryStart";

        public int MaxLives = 5;
        public double MinutesToRecover = 10;

        public event Action OnLivesChanged;
        public event Action OnRecoveryTimeChanged;

        int lives;
        DateTime recoveryStart;
        DateTime clockOrigin;
        bool clockStarted;
        string lastTimeShown;

        public int Lives
        {
            get { return lives; }
        }

        public bool HasMaxLives
        {
            get { return lives >= MaxLives; }
        }

        // Time to the next life as "mm:ss"; empty when the lives are full.
        public string RemainingTimeString
        {
            get
            {
                if (HasMaxLives)
                {
                    return "";
                }
                TimeSpan left = recoveryStart + Period - Now;
                int seconds = Math.Max(0, (int)Math.Ceiling(left.TotalSeconds));
                return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
            }
        }

        // The device clock: the date at first use, moved on by the engine's frames.
        DateTime Now
        {
            get
            {
                if (!clockStarted)
                {
                    clockOrigin = DateTime.UtcNow - TimeSpan.FromSeconds(Time.realtimeSinceStartup);
                    clockStarted = true;
                }
                return clockOrigin + TimeSpan.FromSeconds(Time.realtimeSinceStartup);
            }
        }

        TimeSpan Period
        {
            get { return TimeSpan.FromMinutes(MinutesToRecover); }
        }

        void Awake()
        {
            lives = Math.Min(PlayerPrefs.GetInt(LivesKey, MaxLives), MaxLives);
            long ticks;
            recoveryStart = long.TryParse(PlayerPrefs.GetString(RecoveryKey, ""), out ticks) ? new DateTime(ticks, DateTimeKind.Utc) : Now;
            Recover();
        }

        void Start()
        {
            OnLivesChanged?.Invoke();
            lastTimeShown = RemainingTimeString;
            OnRecoveryTimeChanged?.Invoke();
        }

        void Update()
        {
            Recover();
            string shown = RemainingTimeString;
            if (shown != lastTimeShown)
            {
                lastTimeShown = shown;
                OnRecoveryTimeChanged?.Invoke();
            }
        }

        public bool ConsumeLife()
        {
            Recover();
            if (lives <= 0)
            {
                return false;
            }
            if (HasMaxLives)
            {
                recoveryStart = Now;
            }
            SetLives(lives - 1);
            return true;
        }

        public void GiveOneLife()
        {
            GiveLives(1);
        }

        public void GiveLives(int quantity)
        {
            SetLives(Math.Min(MaxLives, lives + quantity));
        }

        public void FillLives()
        {
            SetLives(MaxLives);
        }

        // Gives back one life per full period since the recovery started.
        void Recover()
        {
            if (HasMaxLives)
            {
                return;
            }
            DateTime now = Now;
            if (recoveryStart > now)
            {
                recoveryStart = now;
            }
            int earned = (int)((now - recoveryStart).Ticks / Period.Ticks);
            if (earned > 0)
            {
                recoveryStart += TimeSpan.FromTicks(Period.Ticks * earned);
                SetLives(Math.Min(MaxLives, lives + earned));
            }
        }

        void SetLives(int value)
        {
            lives = value;
            PlayerPrefs.SetInt(LivesKey, lives);
            PlayerPrefs.SetString(RecoveryKey, recoveryStart.Ticks.ToString());
            PlayerPrefs.Save();
            OnLivesChanged?.Invoke();
        }
    }
}
