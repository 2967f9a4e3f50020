using UnityEngine;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Play Games: scores, leaderboards, achievements and the cloud save of the levels progress.
/// Everything waits for sign-in, as the plugin requires.
/// </summary>
public class GPGServices : Singleton<GPGServices>
{
    public const string SaveName = "dr_progress";

    public void SubmitScoreToGPG (string leaderboardId, long score)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore (score, leaderboardId, success => Debug.Log ("Score " + score + " to " + leaderboardId + (success ? " sent" : " refused")));
        }
    }

    public void ShowLeaderboardUI ()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI ();
        }
    }

    public void ShowAchievementsUI ()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI ();
        }
    }

    /// <summary>
    /// Writes the progress XML into the saved game, with the cover image when there is one.
    /// </summary>
    public void SaveToCloud ()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }
        byte[] data = Encoding.UTF8.GetBytes (StageManager.Serialize (GameMaster.Instance.stageManager.AllLevelsData));
        Texture2D cover = GameMaster.Instance.CloudSaveImage;
        byte[] coverImage = cover != null ? cover.EncodeToPNG () : null;
        SavedGameClient savedGames = PlayGamesPlatform.Instance.SavedGame;
        savedGames.Open (SaveName, (status, game) =>
        {
            if (status == SavedGameRequestStatus.Success)
            {
                savedGames.Write (game, data, coverImage, (written, saved) => Debug.Log ("Cloud save: " + written));
            }
        });
    }

    /// <summary>
    /// Replaces the progress with the saved game's and keeps it in the prefs; marks the first load
    /// after a (re)install as done. Without a saved game only that mark is set.
    /// </summary>
    public void LoadFromCloud ()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }
        SavedGameClient savedGames = PlayGamesPlatform.Instance.SavedGame;
        savedGames.Open (SaveName, (status, game) =>
        {
            if (status == SavedGameRequestStatus.Success)
            {
                savedGames.Read (game, OnCloudRead);
            }
        });
    }

    void OnCloudRead (SavedGameRequestStatus status, byte[] data)
    {
        LevelsData saved = status == SavedGameRequestStatus.Success ? StageManager.Deserialize (Encoding.UTF8.GetString (data)) : null;
        if (status == SavedGameRequestStatus.Success && data.Length == 0)
        {
            // No saved game yet: later saves are this install's own, so none is loaded over the prefs.
            PlayerPrefs.SetInt ("dr_firstLoadGPG", 1);
        }
        if (saved == null || saved.levels == null)
        {
            return;
        }
        GameMaster.Instance.stageManager.AllLevelsData = saved;
        PlayerPrefs.SetInt ("dr_firstLoadGPG", 1);
        GameMaster.Instance.stageManager.SaveProgressToPrefs ();
        Debug.Log ("Progress loaded from the cloud");
    }
}
