/*
 * Exercises marathon mode, life regeneration, gem refills, rewarded video and the daily reward by
 * driving the game through Play commands and checking the screen text that Program.Screen returns.
 * Static helpers read the GameMaster and GUIManager singletons on each use. Level resolves from
 * CurrentLevel, so it follows the game as the bird moves on to later levels. Hit is the shared way
 * to force an outcome: it clears the finish gate's candy and colour conditions, moves the bird
 * onto a target object and steps the engine so the collision is handled. Each test begins with a
 * Play start, which resets the engine and the prefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MarathonLivesTests
{
    static GameMaster M => GameMaster.Instance;
    static GUIManager G => GUIManager.Instance;
    static Transform Level => M.MyGameController.AllLevels[M.CurrentLevel].transform;
    /// <summary>
    /// True while the finish quad's renderer is drawn; the marathon assertions expect it to stay
    /// hidden.
    /// </summary>
    static bool Marker => Level.FindChild ("Finish").FindChild ("Quad").GetComponent<Renderer> ().enabled;
    static RocketController R => GameController.rocketController;

    /// <summary>
    /// Starts fresh at the given difficulty, unlocks entries 1 through unlocked (index 0 is left as
    /// it is) and opens the marathon menu, returning the screen text from that point.
    /// </summary>
    static string Marathon (int unlocked, StageManager.GAME_DIFFICULTY d = 0)
    {
        Play.Start (true, d);
        PlayerPrefs.SetInt ("candyCollectHelp", 1);
        for (int i = 1; i <= unlocked; i++)
        {
            M.stageManager.AllLevelsData.levels[i].unlocked = true;
        }
        return Play.Do ("click Close", "click Marathon");
    }

    // Puts the rocket on the level's first object named or tagged so; the gate lets it pass (candies, colour).
    static void Hit (string what)
    {
        Level.GetComponent<LevelProperties> ().CandyCountNeeded = 0;
        Level.FindChild ("Finish").GetComponent<FinishCollisionHandler> ().myColor = FinishCollisionHandler._COLOR.P_ANYCOLOR;
        // First throws if no transform matches, so a caller must know the level contains the
        // target; GetComponentsInChildren also includes the level root itself.
        GameController.Bird.transform.position = Level.GetComponentsInChildren<Transform> ().First (t => t.name == what || t.tag == what).position;
        Engine.Step (10);
    }

    [Fact]
    public void MarathonRun ()
    {
        // Fifteen unlocked levels are needed: with fourteen, MarathonLocksAndThrust gets the
        // MissionPanel instead.
        Marathon (15);
        string s = Play.Do ("click Stage1", "click OK", "wait 1");
        Assert.Contains ("heightLabelInGame: " + M.birdDistance + " m", s);
        // After one second in stage 1 the bird is already past 40 m, the level is one of the first
        // twenty, and the finish marker is hidden.
        Assert.True (M.birdDistance > 40 && M.CurrentLevel <= 20 && !Marker);
        // The expected thrust is chosen from the level before the finish is passed: level 3 gives
        // 0.52, level 8 gives 0.62.
        float thrust = M.CurrentLevel <= 5 ? 0.52f : 0.62f;
        Hit ("Finish");
        Assert.True (GameController.Bird.transform.position.y < -6.5 && !Marker);
        Assert.Equal (thrust, R.rocketThrust, 3);
        // Keeps passing finishes until a level holds a Death-tagged object; otherwise Hit("Death")
        // would throw in First.
        while (!Level.GetComponentsInChildren<Transform> ().Any (t => t.tag == "Death"))
        {
            Hit ("Finish");
        }
        Hit ("Death");
        // The marathon panel must not be up 1.6 s after the death but must be up 0.5 s later.
        Assert.DoesNotContain ("MarathonPanel", Play.Do ("wait 1.6"));
        s = Play.Do ("wait 0.5");
        Assert.Contains ("[MarathonPanel] heightLabel: " + G.heightLabel.text, s);
        // Requires at least two digits with no leading zero: "47 m" matches, while "7 m" and "05
        // m" do not.
        Assert.Matches ("^[1-9][0-9]+ m$", G.heightLabel.text);
        Assert.Contains ("[HUDPanel]", Play.Do ("click Retry", "wait 0.2", "click OK"));
        // A retry restarts the run near zero distance with the bird flying.
        Assert.True (M.birdDistance < 5 && M.playerState == GameMaster.PlayerState.FLYING);
    }

    [Fact]
    public void MarathonLocksAndThrust ()
    {
        // With fourteen unlocked levels the marathon button leads to the mission panel.
        Assert.Contains ("[MissionPanel]", Marathon (14));
        Marathon (15);
        // On easy difficulty, stages 2 and 3 open only the info panel.
        Assert.Contains ("[InfoMarathonPanel]", Play.Do ("click Stage2"));
        Assert.Contains ("[InfoMarathonPanel]", Play.Do ("click OK", "click Stage3"));
        Marathon (15, StageManager.GAME_DIFFICULTY.NORMAL);
        // On normal difficulty, after level 20 has been entered from the level list, stage 3
        // starts a run at a level from 41 to 60.
        string s = Play.Do ("click Back", "click Play", "click OK", "click Level20", "click Back", "click Marathon", "click Stage3", "click OK");
        Assert.InRange (M.CurrentLevel, 41, 60);
        LevelProperties lp = Level.GetComponent<LevelProperties> ();
        // The expected HUD text depends on the level: a BounceGrid when bounce is unlimited,
        // otherwise two cherry clones.
        Assert.Contains ("candyComboTexture=" + lp.CandyColorToBeCollected + (lp.bounceUnlimited ? " BounceGrid" : " Cherry(Clone) Cherry(Clone)") + " candyCollectionHUDText", s);
        Hit ("Finish");
        Assert.Equal (0.61f, R.rocketThrust, 3);
        // Starting from 1.195, the next finish must leave the thrust at 1.2 to three decimal
        // places.
        R.rocketThrust = 1.195f;
        Hit ("Finish");
        Assert.Equal (1.2f, R.rocketThrust, 3);
    }

    [Fact]
    public void LivesComeBack ()
    {
        // Dying at level 3 takes a fresh player from 5 lives to 4, and the menu timer then reads
        // 09:5x.
        Play.FlyLevel (3);
        Hit ("Death");
        Assert.Contains ("gliderCountLabel_LostPnl: 4", Play.Do ("wait 1"));
        string s = Play.Do ("click MainMenu", "wait 1");
        Assert.Matches ("LevelsPnl: 4/5 \\| timeToNextLife_LevelsPnl: 09:5", s);
        // Six hundred seconds later the lost life is back and the counter reads FULL.
        Assert.Contains ("LevelsPnl: FULL", Play.Do ("wait 600"));
    }

    [Fact]
    public void RefillAndVideo ()
    {
        Play.FlyLevel (3);
        // Four consumed lives plus the death leave none, and a fresh start has no gems for a
        // refill.
        for (int i = 0; i < 4; i++)
        {
            G.livesManager.ConsumeLife ();
        }
        Hit ("Death");
        Assert.Contains ("Not enough gems...", Play.Do ("wait 1", "click MoreLivesButton_LostPnl", "click Refill"));
        Advertisement.NextResult = ShowResult.Failed;
        Assert.Contains ("Not able to load video at this time", Play.Do ("click OK", "click Video"));
        Advertisement.NextResult = ShowResult.Skipped;
        Assert.Matches ("(?s)Skipped video.*lives 0", Play.Do ("click OK", "click Video"));
        // The notification command supplies the gems. The lookahead finds the "All lives back"
        // message anywhere on the screen, while the retry button must appear before "lives 5, gems
        // 0", so the refill spends everything.
        Assert.Matches ("(?s)(?=.*All lives back !!).*RetryButton_LostPnl.*lives 5, gems 0", Play.Do ("click OK", "notification", "click Refill"));
        G.livesManager.ConsumeLife ();
        G.livesManager.ConsumeLife ();
        Advertisement.NextResult = ShowResult.Finished;
        // After two lives are consumed from 5, a finished video brings the count back to 5.
        Assert.Contains ("Earned 5 Lives...", Play.Do ("click OK", "click GetLives", "click Video"));
        Assert.Equal (5, G.livesManager.Lives);
    }

    [Fact]
    public void VideoAfterWinAndEveryFifthAttempt ()
    {
        Play.FlyLevel (4);
        G.livesManager.ConsumeLife ();
        Advertisement.NextResult = ShowResult.Finished;
        Play.Do ("wait 2", "click Close", "wait 6", "click Next");
        // After winning level 4 with 4 lives and a finished video, the count is still 4 on the
        // next screen.
        Assert.Equal (4, G.livesManager.Lives);
        M.stageManager.AllLevelsData.levels[7].unlocked = true;
        Assert.Contains ("1 life awarded for viewing video !", Play.Do ("click Level7", "click OK", "wait 8", "click Next"));
        Assert.True (G.livesManager.HasMaxLives);
        Play.FlyLevel (12);
        int shown = Advertisement.Shown.Count;
        // Four deaths and retries at level 12: the shown-ad count stays the same before each death
        // and is one higher after the fourth retry, with 2 lives left.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal (shown, Advertisement.Shown.Count);
            Hit ("Death");
            Play.Do ("wait 1", "click RetryButton_LostPnl", "wait 0.2", "click OK");
        }
        Assert.Equal (shown + 1, Advertisement.Shown.Count);
        Assert.Equal (2, G.livesManager.Lives);
    }

    [Fact]
    public void DailyReward ()
    {
        Play.Start ();
        Assert.Contains ("gemsLabel_LevelsPnl: 5", Play.Do ("notification", "click Close", "click Play", "click OK"));
        // With the scheduled-notification key removed, a relaunch grants no second reward (gems
        // stay at 5) and schedules nothing.
        PlayerPrefs.DeleteKey ("UTNotifications.scheduled");
        Play.Start (false);
        Assert.Equal (5, M.stageManager.AllLevelsData.GemsCount);
        Assert.Equal ("no notification scheduled", Program.Run ("notification"));
    }
}
