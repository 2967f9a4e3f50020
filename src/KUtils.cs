using UnityEngine;

/// <summary>
/// Attempts per level, kept in PlayerPrefs under "attempts" + level (default 1), and the random
/// level pick of the marathon.
/// </summary>
public static class KUtils
{
    static string AttemptsKey()
    {
        return "attempts" + Singleton<GameMaster>.Instance.CurrentLevel;
    }

    public static void ResetTotalAttemptOnCurrentLevel()
    {
        PlayerPrefs.SetInt(AttemptsKey(), 1);
    }

    public static void SetTotalAttemptsOnCurrentLevel()
    {
        PlayerPrefs.SetInt(AttemptsKey(), GetTotalAttemptsOnCurrentLevel() + 1);
    }

    public static int GetTotalAttemptsOnCurrentLevel()
    {
        return PlayerPrefs.GetInt(AttemptsKey(), 1);
    }

    /// <summary>
    /// A random level of the current marathon stage: stage 2 gives 21 to 40.
    /// </summary>
    public static int FindRandomLevelToLoad()
    {
        int stage = Singleton<GameMaster>.Instance.stageManager.CurrentMarathonStage;
        int first = (stage - 1) * StageManager.LevelsPerStage + 1;
        return Random.Range(first, first + StageManager.LevelsPerStage);
    }
}
