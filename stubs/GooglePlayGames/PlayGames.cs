// Stand-in for the Play Games add-on (sign-in and game server): plain and local, only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; private set; }

        public class Builder
        {
            private bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { SavedGamesEnabled = savedGames };
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError,
        BadInputError
    }

    public class SavedGameMetadata
    {
        public string Filename;
        public byte[] CoverImage;
    }

    /// <summary>
    /// Saved games (open by name, write, read) kept in one file, JSON of name to bytes, so that a later
    /// start finds them.
    /// </summary>
    public class SavedGameClient
    {
        private static string filePath;
        private readonly PlayGamesPlatform platform;

        /// <summary>
        /// The file; by default beside the prefs file, with the ".cloud" extension.
        /// </summary>
        public static string FilePath
        {
            get { return filePath ?? Path.ChangeExtension(PlayerPrefs.Path, ".cloud"); }
            set { filePath = value; }
        }

        public SavedGameClient(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public void Open(string filename, Action<SavedGameRequestStatus, SavedGameMetadata> callback)
        {
            SavedGameRequestStatus status = Check(filename);
            callback(status, status == SavedGameRequestStatus.Success ? new SavedGameMetadata { Filename = filename } : null);
        }

        public void Write(SavedGameMetadata game, byte[] data, byte[] coverImage, Action<SavedGameRequestStatus, SavedGameMetadata> callback)
        {
            SavedGameRequestStatus status = Check(game?.Filename);
            if (status == SavedGameRequestStatus.Success)
            {
                // The plugin keeps saved games on the Play Games servers. This one keeps them in a
                // local JSON file at FilePath.
                Dictionary<string, byte[]> all = Load();
                game.CoverImage = coverImage;
                all[game.Filename] = data ?? new byte[0];
                File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            }
            callback?.Invoke(status, game);
        }

        /// <summary>
        /// The bytes last written to the game; none for a game never written.
        /// </summary>
        public void Read(SavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback)
        {
            SavedGameRequestStatus status = Check(game?.Filename);
            byte[] data;
            if (status != SavedGameRequestStatus.Success || !Load().TryGetValue(game.Filename, out data))
            {
                data = new byte[0];
            }
            callback(status, data);
        }

        private SavedGameRequestStatus Check(string filename)
        {
            if (!platform.authenticated)
            {
                return SavedGameRequestStatus.AuthenticationError;
            }
            if (string.IsNullOrEmpty(filename) || platform.Configuration == null || !platform.Configuration.SavedGamesEnabled)
            {
                Debug.LogError("Saved games: no name, or not enabled in the configuration");
                return SavedGameRequestStatus.BadInputError;
            }
            return SavedGameRequestStatus.Success;
        }

        private static Dictionary<string, byte[]> Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, byte[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, byte[]>();
        }
    }
}

namespace GooglePlayGames
{
    /// <summary>
    /// The Play Games platform: sign-in, best score per leaderboard, achievements, saved games.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        /// <summary>
        /// Whether every later sign-in succeeds, until set again; the host or a test may set it.
        /// </summary>
        public static bool SignInSucceeds = true;
        public static bool DebugLogEnabled;
        /// <summary>
        /// These counters and Reset have no counterpart in the plugin. They exist here for tests.
        /// </summary>
        public static int InitializeCount;
        public static int ActivateCount;
        private static PlayGamesPlatform instance;

        /// <summary>
        /// Best score per leaderboard id, and achievement id to percent done (the host may fill it).
        /// </summary>
        public readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public readonly SavedGameClient SavedGame;
        private bool signedIn;

        private PlayGamesPlatform()
        {
            SavedGame = new SavedGameClient(this);
        }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public PlayGamesClientConfiguration Configuration { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            InitializeCount++;
            Instance.Configuration = config;
        }

        public static PlayGamesPlatform Activate()
        {
            ActivateCount++;
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// For tests: forgets the platform, its sign-in, scores and counts; no platform is active.
        /// </summary>
        public static void Reset()
        {
            instance = null;
            InitializeCount = 0;
            ActivateCount = 0;
            SignInSucceeds = true;
            DebugLogEnabled = false;
            Social.Active = null;
        }

        public ILocalUser localUser { get { return this; } }

        public bool authenticated { get { return signedIn; } }

        public void Authenticate(Action<bool> callback)
        {
            // The plugin signs in through the Play Games service. Here the result is
            // SignInSucceeds at call time, with no network, and the callback runs at once.
            signedIn = SignInSucceeds;
            if (DebugLogEnabled)
            {
                Debug.Log("Play Games sign-in " + (signedIn ? "succeeded" : "failed"));
            }
            callback?.Invoke(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // The plugin sends the score to the server. Here a score is kept locally only if it
            // beats the stored best, and the callback reports sign-in, not whether the score was
            // recorded.
            if (signedIn && (!BestScores.TryGetValue(board, out long best) || score > best))
            {
                BestScores[board] = score;
            }
            callback?.Invoke(signedIn);
        }

        public void ShowLeaderboardUI()
        {
            // The plugin opens its own screen. Here the list is only logged.
            Show("Leaderboards", BestScores.Select(s => s.Key + ": " + s.Value));
        }

        public void ShowAchievementsUI()
        {
            Show("Achievements", Achievements.Select(a => a.Key + ": " + a.Value + " %"));
        }

        private void Show(string title, IEnumerable<string> lines)
        {
            if (!signedIn)
            {
                Debug.Log(title + ": not signed in");
                return;
            }
            List<string> all = lines.ToList();
            Debug.Log(title + ": " + (all.Count == 0 ? "none yet" : string.Join(", ", all)));
        }
    }
}
