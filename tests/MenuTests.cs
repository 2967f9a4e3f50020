/*
 * Checks the main menu, saved progress, launch behaviour, settings, the level list, Escape
 * handling and the rate and gems buttons. Each test calls Play.Start. The relaunch form,
 * Play.Start(false), keeps the prefs file, so a test can check what survives the next launch.
 * Results are read from the screen text, where toggles show as [x] or [ ], stars as asterisks
 * after a level name, and back buttons as (Back).
 */
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Read on each use, so after a restart it refers to the stage manager that GameMaster.Instance
    /// holds at that moment.
    /// </summary>
    static StageManager Stages => GameMaster.Instance.stageManager;

    // Unlocks, stars, gems kept to the next launch and shown.
    [Fact]
    public void ProgressKept ()
    {
        Play.Start ();
        Stages.AllLevelsData.levels[2].unlocked = true;
        Stages.AllLevelsData.levels[1].starsCollected = 2;
        Stages.AllLevelsData.GemsCount = 7;
        // Progress is written to prefs explicitly before the relaunch that reads it back.
        Stages.SaveProgressToPrefs ();
        Play.Start (false);
        Assert.True (Stages.IsUnlocked (2));
        Assert.False (Stages.IsUnlocked (3));
        Assert.Equal (2, Stages.AllLevelsData.levels[1].starsCollected);
        string s = Play.Do ("click Play", "click OK");
        // Two stars show as "Level1**"; levels 2 and 3 show without stars.
        Assert.Contains (" Level1** Level2 Level3 ", s);
        Assert.Contains ("gemsLabel_LevelsPnl: 7 |", s);
    }

    // Unreadable save: new progress; short save: missing levels added, locked.
    [Fact]
    public void OddSaves ()
    {
        Play.Start ();
        // An unparsable save makes PopulateAllLevels start new progress with only level 1
        // unlocked.
        PlayerPrefs.SetString (StageManager.PrefsKey, "<junk");
        Stages.PopulateAllLevels ();
        Assert.True (Stages.IsUnlocked (1));
        Assert.False (Stages.IsUnlocked (2));
        // A three-entry save where only index 2 is unlocked: after the reload, levels 1 and 2 are
        // open, level 60 is locked and the data reports 61 levels.
        Stages.AllLevelsData.levels = new[] { new LevelData (), new LevelData (), new LevelData { unlocked = true } };
        Stages.SaveProgressToPrefs ();
        Stages.PopulateAllLevels ();
        Assert.True (Stages.IsUnlocked (1) && Stages.IsUnlocked (2));
        Assert.False (Stages.IsUnlocked (60));
        Assert.Equal (61, Stages.AllLevelsData.numberOfLevels);
    }

    // Story on the first launch only, menu music, launch event.
    [Fact]
    public void Launch ()
    {
        // Cleared first so the list holds only the events of this launch; the relaunch's events
        // are not checked.
        Analytics.Events.Clear ();
        Play.Start ();
        Assert.Contains ("[StoryPanel]", Program.Screen ());
        Assert.True (AudioManager.Instance.MainMenu.isPlaying);
        // Exactly one event, gameLaunched, is expected from the first start.
        Assert.Equal (new[] { "gameLaunched" }, Analytics.Events);
        Play.Start (false);
        string s = Program.Screen ();
        Assert.Contains ("[MainPanel]", s);
        Assert.DoesNotContain ("[StoryPanel]", s);
    }

    // Story, intel and help panels open and close from their buttons.
    [Fact]
    public void Panels ()
    {
        Play.Start ();
        Assert.Contains ("[MainPanel]", Play.Do ("click Close"));
        foreach (string p in new[] { "Story", "Intel" })
        {
            string s = Play.Do ("click " + p);
            Assert.Contains ("[" + p + "Panel]", s);
            Assert.DoesNotContain ("[MainPanel]", s);
            // Close must remove the panel it opened before the next one is tried.
            Assert.DoesNotContain ("[" + p + "Panel]", Play.Do ("click Close"));
        }
        Play.Do ("click Play");
        Assert.DoesNotContain ("[HelpPanel]", Play.Do ("click OK"));
    }

    // Toggles kept in prefs to the next launch; music stops and comes back.
    [Fact]
    public void Settings ()
    {
        Play.Start ();
        AudioSource music = AudioManager.Instance.MainMenu;
        Assert.Contains ("[x]AudioToggle [x]MusicToggle", Play.Do ("click Close", "click Settings"));
        Play.Do ("toggle MusicToggle");
        // Unchecking music writes 0 to dr_music and stops the menu music source at once.
        Assert.Equal (0, PlayerPrefs.GetInt ("dr_music"));
        Assert.False (music.isPlaying);
        Play.Do ("toggle MusicToggle");
        Assert.True (music.isPlaying);
        Play.Do ("toggle AudioToggle", "toggle MusicToggle");
        // The sum is 0 only if both stored values are 0.
        Assert.Equal (0, PlayerPrefs.GetInt ("dr_audio") + PlayerPrefs.GetInt ("dr_music"));
        Play.Start (false);
        // The stored toggles take effect on relaunch: the music stays off and both toggles show
        // unchecked.
        Assert.False (AudioManager.Instance.MainMenu.isPlaying);
        Assert.Contains ("[ ]AudioToggle [ ]MusicToggle", Play.Do ("click Settings"));
    }

    // Lives FULL or n/max, time to next life; stages 1..3 by Next/Previous.
    [Fact]
    public void LevelsList ()
    {
        Play.Start ();
        Assert.Contains ("gliderCountLabel_LevelsPnl: FULL |", Program.Screen ());
        GUIManager.Instance.livesManager.ConsumeLife ();
        string s = Play.Do ("click Close", "click Play", "click OK");
        Assert.Contains ("gliderCountLabel_LevelsPnl: 4/5 |", s);
        Assert.Matches ("timeToNextLife_LevelsPnl: \\d\\d:\\d\\d", s);
        // Each page holds twenty levels: one Next reaches Level21 and two more reach Level41;
        // three Previous from page 3 land on page 1, because the extra Previous does not move past
        // the first page.
        Assert.Contains ("(Back) Level21 ", Play.Do ("click Next"));
        Assert.Contains ("(Back) Level41 ", Play.Do ("click Next", "click Next"));
        s = Play.Do ("click Previous", "click Previous", "click Previous");
        Assert.Contains ("(Back) Level1 Level2 ", s);
    }

    // Escape quits only from the main menu; Escape and Back leave the levels list.
    [Fact]
    public void Escape ()
    {
        Play.Start ();
        // Escape on the first-launch screen does not quit.
        Play.Do ("hold escape 1");
        Assert.False (Application.HasQuit);
        // From the level list, Escape and Back both close the list without quitting; only Escape
        // at the main menu quits.
        Assert.DoesNotContain ("[LevelsPanel]", Play.Do ("click Close", "click Play", "click OK", "hold escape 1"));
        Assert.False (Application.HasQuit);
        Assert.DoesNotContain ("[LevelsPanel]", Play.Do ("click Play", "click OK", "click Back"));
        Play.Do ("hold escape 1");
        Assert.True (Application.HasQuit);
    }

    // Rate us prints the store URL; Gems opens the purchase panel, Close shuts it.
    [Fact]
    public void RateAndGems ()
    {
        Play.Start ();
        Play.Do ("click Close", "click RateUs");
        // The rate button writes the store link to Debug.Lines.
        Assert.Contains ("OpenURL market://details?id=com.jaldebex.candygliders", Debug.Lines);
        Assert.Contains ("[PurchasePanel]", Play.Do ("click Gems"));
        Assert.DoesNotContain ("[PurchasePanel]", Play.Do ("click PurchasePanel.Close"));
    }
}
