/*
 * Holds each level's progress in memory and stores it in PlayerPrefs as XML text under one key.
 * PopulateAllLevels loads that text, pads the array to TotalLevels + 1 entries so a level number
 * indexes it directly, unlocks level 1 and writes it back. The query methods then read
 * AllLevelsData and its numberOfLevels. UnlockNextLevel changes the data and ends with
 * SaveProgressToPrefs, as PopulateAllLevels does. Serialize and Deserialize are static, so the
 * cloud save can use the same XML, and InitLevelsUI shows the stored stars and gems on the levels
 * panel.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The player's progress: one entry per level, indexed by level number (entry 0 unused).
/// </summary>
[Serializable]
public class LevelsData
{
    public LevelData[] levels;
    public int numberOfLevels;
    public int GemsCount;
}

[Serializable]
public class LevelData
{
    public int score;
    public int candyCount;
    public int starsCollected;
    public bool unlocked;
}

/// <summary>
/// Keeps the progress of every level in PlayerPrefs (as XML) and shows it on the levels panel,
/// 20 levels a stage.
/// </summary>
public class StageManager : MonoBehaviour
{
    public const int LevelsPerStage = 20;
    public const string PrefsKey = "dr_levelsData";

    public enum GAME_DIFFICULTY
    {
        EASY,
        NORMAL
    }

    public LevelsData AllLevelsData;
    public GAME_DIFFICULTY gameDifficulty;
    public int CurrentMarathonStage = 1;

    public void PopulateAllLevels()
    {
        // One extra entry because entry 0 is unused: with TotalLevels 100 the array gets 101
        // entries, for levels 1 to 100.
        int count = Singleton<GameMaster>.Instance.TotalLevels + 1;
        // Deserialize gives null for empty, missing or unreadable text, and the check below turns
        // that into an empty array, which the resize then fills.
        AllLevelsData = Deserialize(PlayerPrefs.GetString(PrefsKey, string.Empty));
        if (AllLevelsData == null || AllLevelsData.levels == null)
        {
            AllLevelsData = new LevelsData();
            AllLevelsData.levels = new LevelData[0];
        }
        // A save made with fewer levels gets the missing ones, locked.
        int saved = AllLevelsData.levels.Length;
        if (saved < count)
        {
            // Array.Resize keeps the existing entries and adds null slots, and the loop fills them
            // from the old length up. A save with more entries than count is kept whole, not
            // trimmed.
            Array.Resize(ref AllLevelsData.levels, count);
            for (int i = saved; i < count; i++)
            {
                AllLevelsData.levels[i] = new LevelData();
            }
        }
        // This follows the real array length, which can exceed TotalLevels + 1 for a longer save,
        // and IsUnlocked and UnlockNextLevel bound their indexes by it.
        AllLevelsData.numberOfLevels = AllLevelsData.levels.Length;
        if (AllLevelsData.numberOfLevels > 1)
        {
            // Level 1 is unlocked on every load, even on a fresh or reset save.
            AllLevelsData.levels[1].unlocked = true;
        }
        SaveProgressToPrefs();
    }

    public void SaveProgressToPrefs()
    {
        PlayerPrefs.SetString(PrefsKey, Serialize(AllLevelsData));
        PlayerPrefs.Save();
    }

    public bool IsUnlocked(int level)
    {
        // Levels out of range, including 0 and negatives, count as locked and don't throw.
        return level >= 1 && level < AllLevelsData.numberOfLevels && AllLevelsData.levels[level].unlocked;
    }

    public void UnlockNextLevel()
    {
        int next = Singleton<GameMaster>.Instance.CurrentLevel + 1;
        // On the last level next equals numberOfLevels, so nothing is unlocked, but the progress
        // is still saved.
        if (next < AllLevelsData.numberOfLevels)
        {
            AllLevelsData.levels[next].unlocked = true;
        }
        SaveProgressToPrefs();
    }

    public int GetLevelsUnlocked(int stage)
    {
        int unlocked = 0;
        // Stage 2 covers levels 21 to 40. Levels past the array count as locked through
        // IsUnlocked.
        for (int i = (stage - 1) * LevelsPerStage + 1; i <= stage * LevelsPerStage; i++)
        {
            if (IsUnlocked(i))
            {
                unlocked++;
            }
        }
        return unlocked;
    }

    public int GetMaxStages()
    {
        // This uses integer division: 105 levels give 5 stages, so the last 5 levels belong to no
        // stage.
        return Singleton<GameMaster>.Instance.TotalLevels / LevelsPerStage;
    }

    /// <summary>
    /// Shows the level buttons of the browsed stage with their saved stars, hides the others,
    /// and shows the gems.
    /// </summary>
    public void InitLevelsUI()
    {
        GUIManager gui = Singleton<GUIManager>.Instance;
        foreach (LevelInfo info in gui.LevelsPanel.GetComponentsInChildren<LevelInfo>(true))
        {
            // Level 20 gives 19 / 20 + 1 = 1, and level 21 gives 20 / 20 + 1 = 2.
            int stage = (info.LevelIndex - 1) / LevelsPerStage + 1;
            NGUITools.SetActive(info.gameObject, stage == gui.StageIndex);
            int stars = 0;
            // Stars stay 0 for an index outside the data, so all three stars of that button are
            // hidden.
            if (info.LevelIndex >= 0 && info.LevelIndex < AllLevelsData.numberOfLevels)
            {
                stars = AllLevelsData.levels[info.LevelIndex].starsCollected;
            }
            NGUITools.SetActive(info.star1, stars >= 1);
            NGUITools.SetActive(info.star2, stars >= 2);
            NGUITools.SetActive(info.star3, stars >= 3);
        }
        gui.gemsLabel_LevelsPnl.text = AllLevelsData.GemsCount.ToString();
    }

    public static string Serialize(LevelsData data)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LevelsData));
        using (StringWriter writer = new StringWriter())
        {
            serializer.Serialize(writer, data);
            return writer.ToString();
        }
    }

    /// <summary>
    /// The progress read back from XML; null when the text is empty or not a save.
    /// </summary>
    public static LevelsData Deserialize(string xml)
    {
        if (string.IsNullOrEmpty(xml))
        {
            return null;
        }
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LevelsData));
            using (StringReader reader = new StringReader(xml))
            {
                // XmlSerializer reports malformed XML as an InvalidOperationException, which the
                // catch turns into null. Other exceptions still propagate.
                return (LevelsData)serializer.Deserialize(reader);
            }
        }
        catch (InvalidOperationException)
        {
            return null;
        }
    }
}
