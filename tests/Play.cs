using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a prefs file of its own, and drives it by commands.</summary>
public static class Play
{
    public static string Prefs = Path.Combine (Path.GetTempPath (), "rocket-tests-" + System.Environment.ProcessId + ".prefs");

    public static void Start (bool fresh = true, StageManager.GAME_DIFFICULTY difficulty = StageManager.GAME_DIFFICULTY.EASY)
    {
        Engine.Reset ();
        PlayGamesPlatform.Reset ();
        if (fresh)
        {
            File.Delete (Prefs);
            File.Delete (Path.ChangeExtension (Prefs, ".cloud"));
        }
        PlayerPrefs.Path = Prefs;
        Program.Start (difficulty);
    }

    /// <summary>Runs the commands in order; each must be understood.</summary>
    public static string Do (params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.Null (Program.Run (command));
        }
        return Program.Screen ();
    }

    /// <summary>From a fresh start to the level in flight.</summary>
    public static void FlyLevel (int level)
    {
        Start ();
        StageManager stages = GameMaster.Instance.stageManager;
        for (int i = 1; i <= level; i++)
        {
            stages.AllLevelsData.levels[i].unlocked = true;
        }
        Do ("click Close", "click Play", "click OK");
        for (int page = 1; page <= (level - 1) / StageManager.LevelsPerStage; page++)
        {
            Do ("click Next");
        }
        Do ("click Level" + level, "click OK");
    }
}
