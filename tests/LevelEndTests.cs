using System.IO;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class LevelEndTests
{
    /// <summary>
    /// An expression-bodied property, so it is read again on every use and gives the stage manager
    /// of whichever game Play.Start last built.
    /// </summary>
    static StageManager Sm => GameMaster.Instance.stageManager;

    /// <summary>
    /// Moves the bird to (x, -7.5) right after the level opens; AlienShootsOrSurvives uses x = -1.5
    /// and x = 2 to pick the two outcomes.
    /// </summary>
    static void Fly (int level, float x = 1.5f)
    {
        Play.FlyLevel (level);
        GameController.Bird.transform.position = new Vector3 (x, -7.5f, 0);
    }

    /// <summary>
    /// Uses the same command sequence as GateWins, which ends on the won panel with its Next
    /// button.
    /// </summary>
    static string Win (int level)
    {
        Play.FlyLevel (level);
        return Play.Do ("wait 2", "click Close", "wait 10");
    }

    // Each banana takes 15 from the alien, its bar follows; it dies, the gate passes.
    [Fact]
    public void AlienDies ()
    {
        Play.FlyLevel (20);
        PlayerPrefs.SetInt ("bananaHelp", 1);
        Alien alien = GameObject.Find ("Alien").GetComponent<Alien> ();
        Play.Do ("wait 5");
        // Health 40 is paired with a bar value of 0.4, compared to three decimal places.
        Assert.Equal (40, alien.health);
        Assert.Equal (0.4f, GUIManager.Instance.AlienProgressBar.value, 3);
        string s = Play.Do ("wait 8");
        Assert.False (alien.gameObject.activeSelf);
        Assert.DoesNotContain ("AlienProgressBar", s);
        Assert.Contains ("Level 20 cleared", s);
    }

    // The alien shoots only a rocket below it; alive at the gate it loses.
    [Fact]
    public void AlienShootsOrSurvives ()
    {
        Fly (20, -1.5f);
        Assert.Contains ("Alien miniboss survives", Play.Do ("wait 12"));
        Assert.Null (GameObject.Find ("AmmoShot(Clone)"));
        Fly (20, 2f);
        Assert.Contains ("Shot down by Alien", Play.Do ("wait 7"));
    }

    // Banana and candy help pause once (kept in prefs); closing resumes.
    [Fact]
    public void HelpOnce ()
    {
        // The counter is a private static field, so reflection sets it back to 0 before each game
        // this test starts.
        FieldInfo bananas = typeof (BananaCollisionHandler).GetField ("bananaCollectedIndex", BindingFlags.NonPublic | BindingFlags.Static);
        bananas.SetValue (null, 0);
        Play.FlyLevel (20);
        Assert.Contains ("[IngameBananaHelpPanel]", Play.Do ("wait 4"));
        // A timeScale of 0 is how the help panel pauses play; 220 shows Close restores it to 1.
        Assert.Equal (0f, Time.timeScale);
        Assert.DoesNotContain ("Ingame", Play.Do ("click Close", "wait 1"));
        Assert.Equal (1f, Time.timeScale);
        Assert.Contains ("[IngameCandyCollectHelpPanel]", Play.Do ("click Pause", "click Levels", "click Level1", "click OK", "wait 2"));
        Assert.Equal (0f, Time.timeScale);
        Play.Do ("click Close");
        bananas.SetValue (null, 0);
        // Passing false keeps the prefs file, so the help panels already seen stay recorded and do
        // not show again at 227 and 228.
        Play.Start (false);
        Sm.AllLevelsData.levels[20].unlocked = true;
        Assert.DoesNotContain ("Ingame", Play.Do ("click Play", "click OK", "click Level1", "click OK", "wait 2"));
        Assert.DoesNotContain ("Ingame", Play.Do ("click Pause", "click Levels", "click Level20", "click OK", "wait 4"));
    }

    // Mission panel 2 shows the laser colour; it tints the glider; another gate colour loses.
    [Fact]
    public void LaserColour ()
    {
        Play.Start ();
        Sm.AllLevelsData.levels[21].unlocked = true;
        Assert.Contains ("[MissionPanel2] LaserTextureColor=laser P_GREEN", Play.Do ("click Close", "click Play", "click OK", "click Next", "click Level21"));
        Assert.Contains ("colour=P_GREEN", Play.Do ("click OK", "wait 1.5"));
        Assert.Equal (Color.green, GameController.birdScript.gliderRenderer.color);
        // The gate is switched to red after the glider has been tinted green, so reaching it gives
        // a colour mismatch.
        GameObject.Find ("Finish").GetComponent<FinishCollisionHandler> ().myColor = FinishCollisionHandler._COLOR.P_RED;
        Assert.Contains ("Glider color did not match Laser color", Play.Do ("wait 8"));
    }

    // Won panel, best results kept, next level unlocked, scores sent, cloud save.
    [Fact]
    public void GateWins ()
    {
        Play.FlyLevel (1);
        LevelData best = Sm.AllLevelsData.levels[1];
        // Seeds stored bests: the new score of 330 beats 100, while the stored 9 candies and 3
        // stars beat this run's 3 and 2. The won score is 330 plus the 2000 cherry bonus, giving
        // 2330.
        best.score = 100;
        best.candyCount = 9;
        best.starsCollected = 3;
        string s = Play.Do ("wait 2", "click Close", "wait 10");
        Assert.Contains ("candiesCollectedLabel: 3 | attemptsSoonLabel: 1 | cherryBonusLabel: 2000 | scoreWonLabel: 2330 | timeTakenLabel:  | star1 star2 (Next)", s);
        var board = PlayGamesPlatform.Instance.BestScores;
        // The candy board receives the kept best of 9, not this run's 3.
        Assert.Equal (new long[] { 330, 9 }, new[] { board["YOUR_SCORE_LEADERBOARD_ID"], board["YOUR_CANDY_LEADERBOARD_ID"] });
        Assert.True (File.Exists (Path.ChangeExtension (Play.Prefs, ".cloud")));
        // Reloads from the saved prefs to prove the bests and the unlock were written.
        Play.Start (false);
        best = Sm.AllLevelsData.levels[1];
        Assert.Equal (new[] { 330, 9, 3 }, new[] { best.score, best.candyCount, best.starsCollected });
        Assert.True (Sm.IsUnlocked (2));
    }

    // Too few candies lose with the counts; nothing unlocked.
    [Fact]
    public void GateTooFew ()
    {
        Fly (1);
        Assert.Contains ("Candy collected :0 Candies needed  :3", Play.Do ("wait 8"));
        Assert.False (Sm.IsUnlocked (2));
    }

    // Next shows the levels list for the next level; a video past level 5; after the last level, coming soon.
    [Fact]
    public void NextLevel ()
    {
        // Takes the count first, so index ads is the first video shown in this test; the level 1
        // Next adds none.
        int ads = Advertisement.Shown.Count;
        Win (1);
        Assert.Contains ("[LevelsPanel]", Play.Do ("click Next"));
        Assert.Equal (2, GameMaster.Instance.CurrentLevel);
        Assert.Equal (ads, Advertisement.Shown.Count);
        Win (7);
        Play.Do ("click Next");
        Assert.Equal ("videoLevelClear", Advertisement.Shown[ads]);
        Play.FlyLevel (60);
        Assert.Contains ("[SoonPanel]", Play.Do ("wait 10", "click Next"));
        Assert.Contains ("[MissionPanel]", Play.Do ("click MainMenu", "click Marathon", "click Stage1"));
    }

    // Pause or Escape freeze the flight; Resume goes back to the HUD; Levels, MainMenu.
    [Fact]
    public void PauseResume ()
    {
        Fly (1);
        string p = Play.Do ("click Pause");
        Assert.Contains ("[PausePanel]", p);
        // While paused, a one-second wait leaves the screen text unchanged.
        Assert.Equal (p, Play.Do ("wait 1"));
        Assert.Equal (0f, Time.timeScale);
        Assert.StartsWith ("[HUDPanel]", Play.Do ("click Resume"));
        Assert.Equal (1f, Time.timeScale);
        Assert.Contains ("[LevelsPanel]", Play.Do ("hold escape 1", "click Levels"));
        Assert.StartsWith ("[MainPanel]", Play.Do ("click Level1", "click OK", "hold escape 1", "click MainMenu"));
        Assert.Equal (1f, Time.timeScale);
    }

    // The level 2 saw moves in x, the level 3 blade turns.
    [Fact]
    public void ObstaclesMove ()
    {
        Play.FlyLevel (2);
        Transform saw = GameObject.Find ("Saw").transform;
        Play.Do ("wait 1");
        // Both ranges allow for frame timing; the saw should be near x = -1 and the blade near a z
        // angle of 260 to 275 degrees after one second.
        Assert.InRange (saw.position.x, -1.1f, -0.9f);
        Play.FlyLevel (3);
        Transform blade = GameObject.Find ("Blade").transform;
        Play.Do ("wait 1");
        Assert.InRange (blade.rotation.eulerAngles.z, 260f, 275f);
    }
}
