/*
 * Checks Play Games sign-in, achievements, leaderboard totals and cloud save, then the Facebook
 * inbox, sharing and life requests. The platform classes have switches and records that the tests
 * set and read: SignInSucceeds, InitializeCount, Achievements, AppRequests, SentRequests and
 * Posts. A .cloud file next to the prefs file holds the cloud save. Play.Start deletes that file
 * only on a fresh start, and that is how the reinstall test keeps it.
 */
using System.IO;
using System.Linq;
using ExaGames.Common;
using GooglePlayGames;
using SA.Social;
using UnityEngine;
using Xunit;

public class SocialTests
{
    static GUIManager Gui => GUIManager.Instance;
    static SPFacebook FB => SA.Pattern.Singleton<SPFacebook>.instance;
    static LevelData[] Levels => GameMaster.Instance.stageManager.AllLevelsData.levels;

    // Signed in at start, button hidden, achievements shown; no cloud save: first load done.
    [Fact]
    public void PlayGamesSignsInAtStart ()
    {
        Play.Start ();
        Assert.True (Social.localUser.authenticated);
        Assert.False (Gui.gpgLoginButton.activeSelf);
        // With no cloud save to load, the first-load flag is still set to 1.
        Assert.Equal (1, PlayerPrefs.GetInt ("dr_firstLoadGPG"));
        PlayGamesPlatform.Instance.Achievements["firstFlight"] = 100;
        Play.Do ("click Close", "click showAchievementsButton");
        Assert.Contains ("Achievements: firstFlight: 100 %", Debug.Lines);
    }

    // Failed sign-in shows the login button; it retries without configuring again.
    [Fact]
    public void FailedSignInRetriesByButton ()
    {
        // Play.Start is written out by hand so that SignInSucceeds can be set to false after the
        // platform reset and before the game starts.
        Engine.Reset ();
        PlayGamesPlatform.Reset ();
        PlayGamesPlatform.SignInSucceeds = false;
        File.Delete (Play.Prefs);
        PlayerPrefs.Path = Play.Prefs;
        Program.Start (StageManager.GAME_DIFFICULTY.EASY);
        Assert.True (Gui.gpgLoginButton.activeSelf);
        Assert.False (Social.localUser.authenticated);
        PlayGamesPlatform.SignInSucceeds = true;
        Play.Do ("click Close", "click gpgLoginButton");
        Assert.True (Social.localUser.authenticated);
        Assert.False (Gui.gpgLoginButton.activeSelf);
        // Retrying from the button signs in without a second platform initialisation.
        Assert.Equal (1, PlayGamesPlatform.InitializeCount);
    }

    // A win sends all levels' totals and saves to the cloud; a reinstall loads it once.
    [Fact]
    public void WinTotalsAndCloudAfterReinstall ()
    {
        Play.FlyLevel (1);
        // Values are set on level 2 before the win so the totals must include levels not played in
        // this run.
        Levels[2].score = 1000;
        Levels[2].candyCount = 7;
        Play.Do ("wait 2", "click Close", "wait 6");
        int score = Levels[1].score;
        Assert.True (score > 0);
        Play.Do ("click MainMenu", "click showLeaderboardButton");
        // The score leaderboard gets every level's score added up: 1000 from level 2 plus level
        // 1's winning score.
        Assert.Contains ("YOUR_SCORE_LEADERBOARD_ID: " + (1000 + score), Debug.Lines.Last ());
        Assert.Contains ("YOUR_CANDY_LEADERBOARD_ID: " + (7 + Levels[1].candyCount), Debug.Lines.Last ());
        // Deleting only the prefs file while the .cloud file remains acts as a reinstall;
        // progress, including level 2's score of 1000, comes back from the cloud.
        File.Delete (Play.Prefs);
        Play.Start (false);
        Assert.Equal (score, Levels[1].score);
        Assert.True (Levels[2].unlocked);
        Assert.Contains ("<score>1000</score>", PlayerPrefs.GetString (StageManager.PrefsKey));
        // After that first load, the local save is used: a score of 5 saved locally survives the
        // next relaunch.
        Levels[2].score = 5;
        GameMaster.Instance.stageManager.SaveProgressToPrefs ();
        Play.Start (false);
        Assert.Equal (5, Levels[2].score);
    }

    // Inbox needs login; accept a life, answer an ask, new-mail mark.
    [Fact]
    public void FacebookInbox ()
    {
        Play.Start ();
        Play.Do ("click Close", "click Inbox");
        Assert.True (Gui.FBLoginPanel.gameObject.activeSelf);
        Play.Do ("click FBLoginPanel.Close", "click fbLoginButton");
        Assert.True (FB.IsLoggedIn);
        Assert.False (Gui.fbLoginButton.activeSelf);
        // One life is spent so that accepting a gift can be seen taking the count from 4 to 5.
        Gui.GetComponent<LivesManager> ().ConsumeLife ();
        string screen = Play.Do ("friend gives Ann", "friend asks Bob", "click Inbox");
        Assert.Contains ("Ann", screen);
        Assert.Contains ("Bob", screen);
        Assert.True (Gui.newMail.activeSelf);
        Play.Do ("click FBInboxPanel.Close");
        Assert.False (Gui.newMail.activeSelf);
        // The second request is the ask; its sender id is taken before accepting the first one
        // removes it from the list.
        string bob = FB.AppRequests[1].From.Id;
        Play.Do ("click Inbox", "click Accept");
        Assert.Equal (5, Gui.livesManager.Lives);
        Assert.Equal ("FULL", Gui.gliderCountLabel_LevelsPnl.text);
        // After the accept, one request and one inbox row remain.
        Assert.Single (FB.AppRequests);
        Assert.Equal (1, Gui.RequestGRID.transform.childCount);
        // Answering the ask sends one LifeSent request addressed only to the asking friend,
        // empties the inbox and clears the new-mail mark.
        Play.Do ("click Send");
        FBSentRequest sent = FB.SentRequests.Single ();
        Assert.Equal (new[] { bob }, sent.To);
        Assert.Equal (FacebookServices.LifeSent, sent.Data);
        Assert.Empty (FB.AppRequests);
        Assert.False (Gui.newMail.activeSelf);
    }

    // Won-panel share asks for login, then posts level and score.
    [Fact]
    public void WonShareLogsInThenPostsScore ()
    {
        Play.FlyLevel (1);
        Play.Do ("wait 2", "click Close", "wait 6", "click Share");
        // A share while logged out opens the login panel and posts nothing; the share after login
        // posts the level and the won score.
        Assert.True (Gui.FBLoginPanel.gameObject.activeSelf);
        Assert.Empty (FB.Posts);
        Play.Do ("click Login");
        Assert.False (Gui.FBLoginPanel.gameObject.activeSelf);
        Play.Do ("click Share");
        string text = FB.Posts.Single ().Text;
        Assert.Contains ("level 1", text);
        Assert.Contains (Gui.scoreWonLabel.text, text);
    }

    // Get-lives login swaps its buttons; ask, send, invite, share reach the network.
    [Fact]
    public void GetLivesLoginAndRequests ()
    {
        Play.Start ();
        Play.Do ("click Close", "click GetLives", "click FBLoginButton_GetMorePnl");
        Assert.False (Gui.FBLoginButton_GetMorePnl.activeSelf);
        Assert.True (Gui.FBAskFriends_GetMorePnl.activeSelf);
        Play.Do ("click FBAskFriends_GetMorePnl", "click SendLives", "click Cancel", "click Invite", "click ShareGame");
        // Three requests go out in the order ask, send, invite, and sharing the game makes one
        // post.
        Assert.Equal (new[] { FacebookServices.LifeAsked, FacebookServices.LifeSent, FacebookServices.Invite }, FB.SentRequests.Select (r => r.Data));
        Assert.Single (FB.Posts);
    }
}
