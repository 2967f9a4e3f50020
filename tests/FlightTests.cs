/*
 * Drives the game end to end. Each test opens a level through Play.Start or Play.FlyLevel. It
 * moves the bird by setting its position directly and stepping Engine frames. Then it checks the
 * screen text from Program.Screen or Play.Do, the Debug log and the game's state.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameMaster.PlayerState;

public class FlightTests
{
    static GUIManager Gui => GUIManager.Instance;
    static GameMaster Gm => GameMaster.Instance;
    static RocketController Rc => GameController.rocketController;
    static Transform B => GameController.Bird.transform;

    /// <summary>
    /// Teleports the bird instead of steering it there, runs the given frames (3 unless told) so
    /// the game can react to the new spot, and returns the screen text.
    /// </summary>
    static string At (float x, float y, int frames = 3)
    {
        B.position = new Vector3 (x, y, 0);
        Engine.Step (frames);
        return Program.Screen ();
    }

    /// <summary>
    /// Uses up n lives through the lives manager, one call each; zero or less does nothing.
    /// </summary>
    static void Lose (int n)
    {
        while (n-- > 0)
        {
            Gui.livesManager.ConsumeLife ();
        }
    }

    [Fact] // Locked refused; no lives: popup, get-lives panel; else loading, mission, OK flies.
    public void StartLevel ()
    {
        Play.Start ();
        string s = Play.Do ("click Close", "click Play", "click OK", "click Level2");
        Assert.Contains ("Level 2 is locked", Debug.Lines);
        Assert.DoesNotContain ("Mission", s);
        // With five lives used, Level1 is refused; FillLives below restores them so the next click
        // gets through.
        Lose (5);
        s = Play.Do ("click Level1");
        Assert.Contains ("PopupLabel: Not enough lives... |", s);
        Assert.Contains ("[GetHealthPanel]", s);
        Gui.livesManager.FillLives ();
        s = Play.Do ("click Level1");
        Assert.Contains ("[MissionPanel] CandiesNeededLabel: Collect 3 Green candies", s);
        Assert.Contains ("[LoadingPanel]", s);
        // While the mission panel shows, timeScale reads 0; half a second after OK the HUD is up
        // and the bird sits near y = -6.
        Assert.Equal (0f, Time.timeScale);
        s = Play.Do ("click MissionPanel.OK", "wait 0.5");
        Assert.Contains ("[HUDPanel]", s);
        Assert.InRange (B.position.y, -6.1f, -5.8f);
    }

    [Fact] // Keys and touch steer (clamped), ease back, tilt, bounds, sky scroll.
    public void Steering ()
    {
        Play.FlyLevel (1);
        Material sky = Gm.MyGameController.SkyBG.GetComponent<Renderer> ().material;
        float o = sky.GetTextureOffset ("_MainTex").y;
        Play.Do ("hold left 100");
        Assert.InRange (Rc.steerValue, -1f, -0.95f);
        Assert.InRange (B.rotation.eulerAngles.z, 28f, 30f);
        Assert.InRange (B.position.x, -3.65f, -3.5f);
        Assert.True (sky.GetTextureOffset ("_MainTex").y > o);
        // 35 frames with no key held bring the steer value back to exactly 0.
        Engine.Step (35);
        Assert.Equal (0f, Rc.steerValue);
        Play.Do ("touch MoveRight 20");
        Assert.InRange (Rc.steerValue, 0.55f, 0.6f);
        Play.Do ("hold right 100");
        Assert.Equal (1f, Rc.steerValue);
    }

    [Fact] // Wanted candy 100×type, count, bar; other colour +10; striped tint; combo bonus, tint.
    public void Candies ()
    {
        Play.FlyLevel (1);
        SpriteRenderer glider = GameController.birdScript.gliderRenderer;
        // One wanted green candy gives 100 points, a count of 1/3 and the count bar at 1/3 rounded
        // to 0.33.
        Assert.Contains ("scoreLabelInGame: 100 | candyCountLabel: 1/3 | CandyCountBar=0.33 CandyProgressBar=0.28", At (0, -2));
        Assert.Contains ("scoreLabelInGame: 110 | candyCountLabel: 1/3", At (-2, -2));
        Assert.Equal (new Color (1, 0.5f, 0, 1), glider.color);
        // The candy at y = 2 gets TypeMultiplier 2 before the bird reaches it; the screen then
        // reads 310 and 3/3.
        Gm.MyGameController.AllLevels[1].GetComponentsInChildren<CandyCollisionHandler> ().First (c => c.transform.position.y == 2).TypeMultiplier = 2;
        Assert.Contains ("scoreLabelInGame: 310 | candyCountLabel: 3/3", At (0, 2));
        Assert.Contains ("scoreLabelInGame: 440 | candyCountLabel: 4/3", At (0, 6));
        Assert.Equal (Color.green, glider.color);
    }

    [Fact] // Stars show at 50, 75 and 95 % of ScoreFor3Stars (360).
    public void Stars ()
    {
        Play.FlyLevel (1);
        // Each pair tests just below and at a threshold: 50, 75 and 95 % of 360 are 180, 270 and
        // 342; the final 0 checks that the stars hide again.
        int[] score = { 179, 180, 269, 270, 341, 342, 0 }, stars = { 0, 1, 1, 2, 2, 3, 0 };
        for (int i = 0; i < score.Length; i++)
        {
            Gm.Score = score[i];
            Assert.Equal (stars[i], Gui.starsProgress.Count (g => g.activeSelf));
        }
    }

    [Fact] // A wall pushes steer 1, uses a cherry, costs 2 candies, resets the combo.
    public void Bounce ()
    {
        Play.FlyLevel (2);
        At (0, -2);
        GameController.birdScript.ComboMultiplier = 2;
        // From 1/3 after the candy at (0, -2), the wall costs 2 candies, giving -1/3, and after
        // one frame steer already points away at about -1.
        Assert.Contains ("candyCountLabel: -1/3", At (3.5f, 2, 1));
        Assert.InRange (Rc.steerValue, -1f, -0.95f);
        Assert.Equal (1, GameController.birdScript.ComboMultiplier);
        Assert.Equal (2, Gui.BounceGrid.transform.childCount);
        // The used cherry's icon stays a while: the grid drops from 2 children to 1 only after
        // about 1.1 s.
        Engine.RunSeconds (1.1f);
        Assert.Equal (1, Gui.BounceGrid.transform.childCount);
    }

    [Fact] // No cherries left: a wall crashes, unless bounces are unlimited.
    public void NoCherries ()
    {
        Play.FlyLevel (2);
        Gui.CleanupCherries ();
        LevelProperties lp = Gm.MyGameController.AllLevels[2].GetComponent<LevelProperties> ();
        lp.bounceUnlimited = true;
        At (-3.5f, -2, 1);
        Assert.Equal (FLYING, Gm.playerState);
        lp.bounceUnlimited = false;
        At (3.5f, 2, 1);
        Assert.Equal (DEATH, Gm.playerState);
        Assert.StartsWith ("Ran out of Red Bounce Cherries", Gui.levelFailInfo.text);
    }

    [Fact] // A hazard costs its Damage in candies; bombs push ±0.5 and vanish.
    public void Hazards ()
    {
        Play.FlyLevel (3);
        // Level 3 starts from 0 candies here, so the hazard's damage of 2 shows as -2/3.
        Assert.Contains ("candyCountLabel: -2/3", At (-1, -2));
        BombHazard[] bombs = Gm.MyGameController.AllLevels[3].GetComponentsInChildren<BombHazard> ();
        At (2, -2, 1);
        float v = Rc.steerValue;
        Assert.InRange (v, -0.5f, -0.45f);
        At (-2, 0, 1);
        // The second bomb, on the other side, moves steer by about +0.5 from where the first left
        // it.
        Assert.InRange (Rc.steerValue - v, 0.45f, 0.55f);
        Assert.All (bombs, b => Assert.False (b.gameObject.activeSelf));
        Engine.RunSeconds (1.1f);
        Assert.All (bombs, b => Assert.True (b == null));
    }

    [Fact] // Sharp object: crash, a life lost, retry panel after 1 s; Retry reloads.
    public void Death ()
    {
        Play.FlyLevel (3);
        At (2, 5.5f);
        Assert.Equal (4, Gui.livesManager.Lives);
        // The retry panel is still hidden at 0.8 s and shows by 1.1 s.
        Assert.DoesNotContain ("RetryPanel", Play.Do ("wait 0.8"));
        string s = Play.Do ("wait 0.3");
        Assert.Contains ("[RetryPanel] levelFailInfo: BRUTAL CRASH, Crashed into a sharp Object !!", s);
        s = Play.Do ("click RetryButton_LostPnl", "wait 0.2");
        Assert.Contains ("Collect 3 Green candies", s);
        // Retry puts the rocket back at its start, (0, -7.5), with the mission text shown again.
        Assert.Contains ("rocket x=0.00 y=-7.50", s);
    }

    [Fact] // An alien shot kills; with no lives left more-lives replaces Retry.
    public void ShotLastLife ()
    {
        Play.FlyLevel (20);
        Lose (4);
        At (2, 8, 1);
        string s = Play.Do ("wait 3");
        Assert.Contains ("levelFailInfo: Shot down by Alien... Roasted!!", s);
        Assert.Contains ("(MoreLivesButton_LostPnl)", s);
        Assert.DoesNotContain ("RetryButton", s);
    }
}
