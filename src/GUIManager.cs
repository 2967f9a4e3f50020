/*
 * Drives the NGUI menus and overlays from one scene-wide singleton. GameMaster's GUI state change
 * event lands in OnGUIStateChanged, which swaps panels, loads scenes, switches audio tracks,
 * pauses time and saves level results. Button callbacks mostly set a new GUI state or show and
 * hide overlay panels. Full-screen panels in AllGamePanels are swapped as a group by
 * HideAllAndShow, while overlays such as popups, mission, info and health panels are toggled one
 * by one with ShowPanel and HidePanel. Audio and music choices live in PlayerPrefs: Start loads
 * them into the toggles, and the settings callbacks write them back.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using DG.Tweening;

#pragma warning disable CS0108

/// <summary>
/// Other scripts reach panels, labels and livesManager through
/// Singleton&lt;GUIManager&gt;.Instance, so every public reference used below must be assigned in
/// the scene.
/// </summary>
public class GUIManager : Singleton<GUIManager> {
    public Camera camera;
    /// <summary>
    /// Supplies the lives count, maximum and refill timer shown by OnLivesChanged and
    /// OnTimeToNextLifeChanged; lives are refilled here by the gem purchase and the rewarded video,
    /// and by accepted friend requests.
    /// </summary>
    public ExaGames.Common.LivesManager livesManager;

    [Header ("ProgressBars")]
    public UIProgressBar CandyProgressBar;

    #region panels
    /// <summary>
    /// Panels listed in OnEnable are full screens swapped by HideAllAndShow; the rest are overlays
    /// that stay as they are until hidden explicitly.
    /// </summary>
    [Header ("Panels")]
    public UIPanel MainPanel;

    public UIPanel LevelsPanel;
    public UIPanel HUDPanel;
    public UIPanel WONPanel;
    public UIPanel PausePanel;
    public UIPanel HelpPanel;
    public UIPanel SoonPanel;
    public UIPanel RetryPanel;
    public UIPanel MarathonPanel;
    public UIPanel SettingsPanel;
    public UIPanel MissionPanel;
    public UIPanel MissionPanel2;
    public UIPanel MarathonStagePanel;
    public UIPanel InfoMarathonPanel;
    public UIPanel GetHealthPanel;
    public UIPanel PopupPanel;
    public UIPanel InfoPanel;
    public UIPanel FBInboxPanel;
    public UIPanel IntelPanel;
    public UIPanel PurchasePanel;
    public UIPanel FBLoginPanel;
    public UIPanel LoadingPanel;
    public UIPanel StoryPanel;
    public UIPanel IngameBananaHelpPanel;
    public UIPanel IngameCandyCollectHelpPanel;
    #endregion

    #region facebook
    [Header ("FBInboxPanel")]
    public GameObject RequestAcceptPrefab;

    public GameObject RequestSendPrefab;
    public GameObject RequestGRID;
    #endregion

    #region PopupPanel
    [Header ("PopupPanel")]
    public UILabel PopupLabel;

    #endregion
    #region MissionPanel
    [Header ("MissionPanel")]
    public UILabel CandiesNeededLabel;
    #endregion

    #region MissionPanel2
    [Header ("MissionPanel2")]
    public UITexture LaserTextureColor;
    #endregion
    #region LostPanel
    [Header ("LostPanel")]
    public UILabel levelFailInfo;
    public UILabel gliderCountLabel_LostPnl;
    public GameObject RetryButton_LostPnl;
    public GameObject MoreLivesButton_LostPnl;
    #endregion

    #region LevelsPanel
    [Header ("InfoPanel")]
    public UILabel gliderCountLabel_LevelsPnl;
    public UILabel timeToNextLife_LevelsPnl;
    public UILabel gemsLabel_LevelsPnl;
    public GameObject newMail;
    #endregion
    #region WonPanel
    [Header ("WonPanel")]
    public UILabel candiesCollectedLabel;
    public UILabel cherryBonusLabel;
    public UILabel attemptsSoonLabel;
    public UILabel levelLabel;
    public UILabel timeTakenLabel;
    public UILabel scoreWonLabel;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    #endregion
    #region MarathonPanel
    [Header ("MarathonPanel")]
    public UILabel heightLabel;

    public UILabel infoLabel;

    #endregion
    #region HUDPanel
    [Header ("HUDPanel")]
    public UILabel heightLabelInGame;

    public UILabel scoreLabelInGame;
    public GameObject heightDisplay;
    public UILabel candyCountLabel;
    public UITexture candyComboTexture;
    public GameObject[] starsProgress;

    /// <summary>
    /// Holds one child per collected cherry; UpdateWonPanel turns the child count into the bonus,
    /// and CleanupCherries empties it before a level starts or is retried.
    /// </summary>
    public GameObject BounceGrid;

    public GameObject bounceTexture;

    public UIProgressBar CandyCountBar;
    public UIProgressBar AlienProgressBar;

    public HUDText candyCollectionHUDText;
    #endregion

    #region GetHealthPanel
    [Header ("GetHeathPanel")]
    public GameObject FBLoginButton_GetMorePnl;

    public GameObject FBAskFriends_GetMorePnl;
    #endregion

    #region MainPanel
    [Header ("MainMenu")]
    public GameObject showLeaderboardButton;
    public GameObject showAchievementsButton;
    public GameObject gpgLoginButton;
    public GameObject fbLoginButton;
    #endregion

    #region settings

    [Header ("Settings")]
    public GameObject AudioToggle;
    public GameObject MusicToggle;
    #endregion
    #region helpPanel

    [Header ("Help")]
    public GameObject DifficultyPopupHelp;
    public GameObject CloudSaveIcon;
    #endregion
    // PRIVATE

    private List<GameObject> AllGamePanels = new List<GameObject>();

    /// <summary>
    /// Current page of the level browser, starting at 1; LevelBrowser keeps it between 1 and the
    /// stage manager's maximum.
    /// </summary>
    public int StageIndex = 1;

    #region unity methods
    private void OnEnable ()
    {
        // Exactly these fifteen panels are hidden by HideAllAndShow; any panel left out, such as
        // PopupPanel or MissionPanel, keeps its state across screen changes.
        AllGamePanels = new List<GameObject>() { MainPanel.gameObject, LevelsPanel.gameObject,
        HUDPanel.gameObject, WONPanel.gameObject, PausePanel.gameObject,
        HelpPanel.gameObject, SoonPanel.gameObject, RetryPanel.gameObject,
        MarathonPanel.gameObject,SettingsPanel.gameObject, MarathonStagePanel.gameObject,
        IntelPanel.gameObject, PurchasePanel.gameObject, LoadingPanel.gameObject,
        StoryPanel.gameObject};

        // Subscribing before the first SetGUIState call puts the handler in place for the initial
        // MAIN state.
        GameMaster.Instance.OnGUIStateChange += OnGUIStateChanged;
        GameMaster.Instance.SetGUIState (GameMaster.GUIState.MAIN);
    }

    public void ShowFBRequestsInbox ()
    {
        if (!SA.Pattern.Singleton<SA.Social.SPFacebook>.instance.IsLoggedIn)
        {
            ShowPanel (FBLoginPanel);
        }
        else
        {
            ShowPanel (FBInboxPanel);
            GameMaster.Instance.FBServices.RetriveAppRequests ();
        }

    }
    public void OnIntelButtonClicked ()
    {
        HideAllAndShow (IntelPanel);
    }
    public void OnCloseFBInboxPanel ()
    {
        HidePanel (FBInboxPanel);
        NGUITools.SetActive (Singleton<GUIManager>.Instance.newMail, false);
    }
    public void OnGemsClicked ()
    {
        ShowPanel (PurchasePanel);
    }
    public void OnClosePurchasePanel ()
    {
        HidePanel (PurchasePanel);
    }

    public void OnLivesChanged ()
    {
        // Example: 3 of 5 lives shows "3/5" on the levels screen and a bare "3" on the lost panel;
        // at the maximum the levels screen shows FULL instead.
        if (livesManager.HasMaxLives)
        {
            gliderCountLabel_LevelsPnl.text = "FULL";
        }
        else
        {
            gliderCountLabel_LevelsPnl.text = livesManager.Lives.ToString () + "/" + livesManager.MaxLives;

        }
        gliderCountLabel_LostPnl.text = livesManager.Lives.ToString ();
    }
    public void OnTimeToNextLifeChanged ()
    {
        timeToNextLife_LevelsPnl.text = livesManager.RemainingTimeString;
    }
    private void Start ()
    {
        // Reading with a default of 1 and writing it back makes sound on by default and stores the
        // key; the music setting below follows the same pattern.
        int audioPrefs = PlayerPrefs.GetInt ("dr_audio", 1);
        PlayerPrefs.SetInt ("dr_audio", audioPrefs);

        if (audioPrefs == 1)
        {
            AudioToggle.GetComponent<UIToggle> ().value = true;
        }
        else
        {
            AudioToggle.GetComponent<UIToggle> ().value = false;
        }

        int musicPrefs = PlayerPrefs.GetInt ("dr_music", 1);
        PlayerPrefs.SetInt ("dr_music", musicPrefs);

        if (musicPrefs == 1)
        {
            MusicToggle.GetComponent<UIToggle> ().value = true;
        }
        else
        {
            MusicToggle.GetComponent<UIToggle> ().value = false;
        }
        // showStory flips from 0 to 1 on first launch, so the story screen appears by itself only
        // once; OnStoryButtonClicked can reopen it later.
        if (PlayerPrefs.GetInt ("showStory", 0) == 0)
        {
            PlayerPrefs.SetInt ("showStory", 1);
            HideAllAndShow (StoryPanel);
        }
        Dictionary<string, object> parameters = new Dictionary<string, object> () { { "launched", (1) } };
        UnityEngine.Analytics.Analytics.CustomEvent ("gameLaunched", parameters);
    }
    public void OnStoryButtonClicked ()
    {
        HideAllAndShow (StoryPanel);
    }
    private void OnGUIStateChanged ()
    {
        switch (GameMaster.Instance.guiState)
        {
            case GameMaster.GUIState.MAIN:
                // MAIN keeps InfoPanel as an overlay over the main menu, loads the MainMenu scene
                // and then frees assets left over from the level.
                HideAllAndShow (MainPanel);
                ShowPanel (InfoPanel);
                Application.LoadLevel ("MainMenu");
                Singleton<AudioManager>.Instance.DisableAllAndEnable (Singleton<AudioManager>.Instance.MainMenu);
                Resources.UnloadUnusedAssets ();
                break;
            case GameMaster.GUIState.STARTGAME:
                // STARTGAME clears overlays and cherries from the last run and resets the attempt
                // counter before loading the level scene; the loading screen covers the switch.
                HidePanel (InfoPanel);
                HidePanel (RetryPanel);
                CleanupCherries ();
                KUtils.ResetTotalAttemptOnCurrentLevel ();
                Singleton<AudioManager>.Instance.DisableAllAndEnable (Singleton<AudioManager>.Instance.InGame);
                Application.LoadLevel ("RoyalRocket");
                GC.Collect ();
                HideAllAndShow (LoadingPanel);
                break;
            case GameMaster.GUIState.PAUSE:
                // A timescale of 0 freezes gameplay; OnResumeClicked, OnMainMenuClicked,
                // OnOKMissionPanelClicked and the Escape handler's levels branch set it back to 1.
                Time.timeScale = 0f;
                HideAllAndShow (PausePanel);
                break;
            case GameMaster.GUIState.NEXTLEVEL:
                // CurrentLevel advances before progress is saved and before ShowLevels rebuilds
                // the grid, so both see the new level; past TotalLevels the Soon panel replaces
                // the level list (with 30 levels, finishing level 30 gives 31).
                GameMaster.Instance.CurrentLevel++;
                KUtils.ResetTotalAttemptOnCurrentLevel ();
                GameMaster.Instance.stageManager.SaveProgressToPrefs ();
                CandiesNeededLabel.text = string.Empty;
                ShowLevels ();
                if (GameMaster.Instance.CurrentLevel > GameMaster.Instance.TotalLevels)
                {
                    HideAllAndShow (SoonPanel);
                }
                Application.LoadLevel ("MainMenu");
                break;
            case GameMaster.GUIState.WON:
                int totalAttempts = KUtils.GetTotalAttemptsOnCurrentLevel ();

                // SAVE SCORE
                if (GameMaster.Instance.Score >= GameMaster.Instance.stageManager.AllLevelsData.levels[GameMaster.Instance.CurrentLevel].score)
                {
                    // Keeps the best result per level: a stored 1200 stays against a new 900 but
                    // becomes 1500 against a new 1500; the cherry bonus shown on the won panel is
                    // not part of the stored score.
                    GameMaster.Instance.stageManager.AllLevelsData.levels[GameMaster.Instance.CurrentLevel].score = GameMaster.Instance.Score;
                }
                if (GameMaster.Instance.CandyCount >= GameMaster.Instance.stageManager.AllLevelsData.levels[GameMaster.Instance.CurrentLevel].candyCount)
                {
                    GameMaster.Instance.stageManager.AllLevelsData.levels[GameMaster.Instance.CurrentLevel].candyCount = GameMaster.Instance.CandyCount;
                }
                // Won panel labels are filled before the next level is unlocked and before the
                // panel is shown.
                GUIUtils.UpdateWonPanel ();

                if (GameMaster.Instance.CurrentLevel > GameMaster.Instance.TotalLevels)
                {
                    HideAllAndShow (SoonPanel);
                }
                else
                {
                    GameMaster.Instance.stageManager.UnlockNextLevel ();
                    HideAllAndShow (WONPanel);
                    ShowPanel (HUDPanel);
                    // The jingle plays only when the audio setting is 1; a missing key counts as
                    // on.
                    if (PlayerPrefs.GetInt ("dr_audio", 1) == 1)
                    {
                        WONPanel.GetComponent<AudioSource> ().Play ();
                    }
                }

                // Both the Soon and Won branches end here: the bird object is hidden and the
                // updated totals are submitted.
                GameController.Bird.SetActive (false);
                PushScoreToPlay ();
                break;
            case GameMaster.GUIState.MARATHON_OVER:
                // MARATHON_OVER waits 2 seconds of scaled time before showing the results, so the
                // panel will not appear while timeScale is 0.
                StartCoroutine (ShowMarathonPanel ());
                break;
            case GameMaster.GUIState.RETRY:
                // RETRY clears cherries and overlays before the delayed reload in ReloadSameLevel.
                CleanupCherries ();
                HidePanel (InfoPanel);
                HidePanel (RetryPanel);
                StartCoroutine (ReloadSameLevel ());
                break;
            default:
                break;

        }
    }

    private void PushScoreToPlay ()
    {
        int CurrentScore = 0;
        int CurrentCandies = 0;
        // Sums the stored best score and candies over indices 1 to numberOfLevels-1, skipping
        // index 0; with numberOfLevels 4, levels 1, 2 and 3 are added.
        for (int i = 1; i < GameMaster.Instance.stageManager.AllLevelsData.numberOfLevels; i++)
        {
            CurrentScore += GameMaster.Instance.stageManager.AllLevelsData.levels[i].score;
            CurrentCandies += GameMaster.Instance.stageManager.AllLevelsData.levels[i].candyCount;
        }

        // Both totals go to their leaderboards, then progress is saved to the cloud.
        GPGServices.Instance.SubmitScoreToGPG ("YOUR_SCORE_LEADERBOARD_ID", CurrentScore);
        GPGServices.Instance.SubmitScoreToGPG ("YOUR_CANDY_LEADERBOARD_ID", CurrentCandies);
        GPGServices.Instance.SaveToCloud ();
    }
    private void ShowHUDPanel ()
    {
        HideAllAndShow (HUDPanel);
        // The height readout is shown only in marathon mode, so it is switched on or off each time
        // the HUD appears.
        if (GameMaster.Instance.GAMEMODE == GameMaster.GameMode.MARATHON)
        {
            NGUITools.SetActive (heightDisplay, true);
        }
        else
        {
            NGUITools.SetActive (heightDisplay, false);
        }
    }

    IEnumerator ShowMarathonPanel ()
    {
        yield return new WaitForSeconds (2.0f);
        HideAllAndShow (MarathonPanel);
        if (PlayerPrefs.GetInt ("dr_audio", 1) == 1)
        {
            MarathonPanel.GetComponent<AudioSource> ().Play ();
        }
        // birdDistance is read after the delay, so the label shows the value at that moment.
        heightLabel.text = GameMaster.Instance.birdDistance + " m";
    }

    private void Update ()
    {
        // The HUD check is not chained to the others, so one press can pause and also act on the
        // levels or main panel if either is active at the same time.
        if (Input.GetKeyUp (KeyCode.Escape))
        {
            if (HUDPanel.isActiveAndEnabled)
            {
                OnPauseClicked ();
            }
            if (LevelsPanel.isActiveAndEnabled)
            {
                // Going back from the level list restores normal time and menu music and returns
                // to the main panel without a GUI state change.
                Time.timeScale = 1f;
                Singleton<AudioManager>.Instance.DisableAllAndEnable (Singleton<AudioManager>.Instance.MainMenu);
                HideAllAndShow (MainPanel);
            }
            else if (MainPanel.isActiveAndEnabled)
            {
                // Escape on the main panel exits the application.
                Application.Quit ();
            }
        }
    }
    IEnumerator ReloadSameLevel ()
    {
        // Reloads the level scene only when the active scene has build index 2; the mission panel
        // opens either way.
        yield return new WaitForSeconds (0.1f);
        if (Application.loadedLevel == 2)
        {
            Application.LoadLevel ("RoyalRocket");
        }
        ShowMissionPanel ();
    }

    public void CleanupCherries ()
    {
        // Always removes child 0; the loop ends because each destroyed child leaves the grid's
        // child list at once, which lowers childCount on every pass.
        while (Singleton<GUIManager>.Instance.BounceGrid.transform.childCount > 0)
        {
            NGUITools.Destroy (Singleton<GUIManager>.Instance.BounceGrid.transform.GetChild (0).gameObject);
        }
    }
    public void RetryMarathonClicked ()
    {
        // A marathon retry picks a random level from KUtils before raising RETRY, so the reload
        // uses that level.
        GameMaster.Instance.GAMEMODE = GameMaster.GameMode.MARATHON;
        // FIND ANOTHER LEVEL TO LOAD
        int levelIndex = KUtils.FindRandomLevelToLoad ();
        GameMaster.Instance.CurrentLevel = levelIndex;
        GameMaster.Instance.SetGUIState (GameMaster.GUIState.RETRY);
    }
    #endregion

    #region SETTINGS
    public void OnBackFromSettings ()
    {
        HideAllAndShow (MainPanel);
    }
    public void OnSettingsPanelClicked ()
    {
        HideAllAndShow (SettingsPanel);
    }
    public void OnAudioChanged ()
    {

        // Stores 1 or 0 to match the toggle; the rest of the class treats only 1 as on.
        bool currentValue = AudioToggle.GetComponent<UIToggle> ().value;
        if (currentValue)
        {
            PlayerPrefs.SetInt ("dr_audio", 1);
        }
        else
        {
            PlayerPrefs.SetInt ("dr_audio", 0);
        }
    }
    public void OnMusicChanged ()
    {
        bool currentValue = MusicToggle.GetComponent<UIToggle> ().value;
        if (currentValue)
        {
            PlayerPrefs.SetInt ("dr_music", 1);
        }
        else
        {
            PlayerPrefs.SetInt ("dr_music", 0);
        }
        // Turning music on starts the main menu track, whatever scene is loaded.
        if (!currentValue)
        {
            Singleton<AudioManager>.Instance.StopAllMusic ();
        }
        else
        {
            Singleton<AudioManager>.Instance.EnableAudio (Singleton<AudioManager>.Instance.MainMenu);
        }

    }

    #endregion

    #region Button Callbacks
    public void OnGPGLoginClicked ()
    {
        GameMaster.Instance.GetComponent<GPGInit> ().LoginToGooglePlayServices (false);
    }
    public void OnFBLoginClicked ()
    {
        GameMaster.Instance.FBServices.FBLogin ();
    }
    public void OnRetryButtonClicked ()
    {
        GameMaster.Instance.SetGUIState (GameMaster.GUIState.RETRY);
    }
    public void OnShowLBClicked ()
    {
        GPGServices.Instance.ShowLeaderboardUI ();
    }
    public void OnShowAchievementsClicked ()
    {
        GPGServices.Instance.ShowAchievementsUI ();
    }
    public void OnMainMenuClicked ()
    {
        GameMaster.Instance.SetGUIState (GameMaster.GUIState.MAIN);
        // The MAIN case in the state handler leaves timeScale alone, so returning to the menu from
        // the pause screen depends on this line to unfreeze time.
        Time.timeScale = 1f;
    }
    public void OnNextLevelClicked ()
    {
        GameMaster.Instance.SetGUIState (GameMaster.GUIState.NEXTLEVEL);
        // The level number is read after NEXTLEVEL is set; a skippable video is shown only above
        // level 5.
        if (GameMaster.Instance.CurrentLevel > 5)
        {
            GameMaster.Instance.ShowUnityVideoSkippable ();
        }

    }
    public void ShareOnFBClickedOnWon ()
    {
        // Sharing needs a Facebook session; without one the login overlay appears and nothing is
        // shared.
        if (!SA.Pattern.Singleton<SA.Social.SPFacebook>.instance.IsLoggedIn)
        {
            ShowPanel (FBLoginPanel);
        }
        else
        {
            GameMaster.Instance.FBServices.ShareCurrentLevelScoreToFB ();
        }
    }
    public void ShareGameOnFBClicked ()
    {
        GameMaster.Instance.FBServices.ShareMyGame ();
    }
    public void OnRequestHealthFBFriend ()
    {
        GameMaster.Instance.FBServices.RequestHealth ();
    }

    public void OnCloseFBLoginPanel ()
    {

        HidePanel (FBLoginPanel);

    }

    public void OnSendHealthToFB ()
    {
        GameMaster.Instance.FBServices.SendHealth ();
    }
    public void OnRateUsClicked ()
    {
        Application.OpenURL ("market://details?id=com.jaldebex.candygliders");
    }


    public void ShareGameOnSOCIAL ()
    {
    }
    public void OnLikeFBPageClicked ()
    {
    }
    public void OnPauseClicked ()
    {
        GameMaster.Instance.SetGUIState (GameMaster.GUIState.PAUSE);
    }
    public void OnInviteFBFriendsClicked ()
    {
        GameMaster.Instance.FBServices.InviteFBFriends ();
    }
    public void OnResumeClicked ()
    {
        Time.timeScale = 1f;
        // Resuming from any state other than PAUSE falls back to the retry screen with the info
        // overlay; from PAUSE the HUD returns.
        if (GameMaster.Instance.guiState != GameMaster.GUIState.PAUSE)
        {
            HideAllAndShow (RetryPanel);
            ShowPanel (InfoPanel);
        }
        else
        {
            ShowHUDPanel ();
        }
    }
    public void OnRefillHealthClicked ()
    {

        // A refill costs 5 gems: with 7 gems the count drops to 2 and lives fill up; with 4 gems
        // nothing is spent and a popup explains.
        if (GameMaster.Instance.stageManager.AllLevelsData.GemsCount >= 5)
        {
            GameMaster.Instance.stageManager.AllLevelsData.GemsCount -= 5;
            Singleton<GUIManager>.Instance.livesManager.FillLives ();
            ShowPanel (PopupPanel);
            PopupLabel.text = "All lives back !! ";
            HidePanel (GetHealthPanel);
            EnableLostPanelButtons ();
        }
        else
        {
            PopupLabel.text = "Not enough gems...";
            ShowPanel (PopupPanel);
            Debug.Log ("Not enough gems");
        }

    }
    public void OnCancelHealthPanelClicked ()
    {
        HidePanel (GetHealthPanel);
    }
    public void OnOKMissionPanelClicked ()
    {
        // The mission panels overlay the HUD; closing them shows the HUD, hides both variants and
        // restores normal time.
        ShowHUDPanel ();
        HidePanel (MissionPanel);
        HidePanel (MissionPanel2);
        Time.timeScale = 1f;
    }

    public void OnOKInfoMarathonPanelClicked ()
    {
        HidePanel (InfoMarathonPanel);
    }

    public void OnPlayLevelsClick ()
    {

        GameMaster.Instance.GAMEMODE = GameMaster.GameMode.LEVELS;

        HideAllAndShow (HelpPanel);
    }
    public void OnPlayMarathonClick ()
    {
        // check how many levels are unlocked
        // if 15 then show marathon panel 
        if (GameMaster.Instance.stageManager.GetLevelsUnlocked (1) >= 15)
        {
            // Marathon opens once GetLevelsUnlocked(1) is at least 15; below that the mission
            // panel is shown instead and GAMEMODE keeps its value.
            GameMaster.Instance.GAMEMODE = GameMaster.GameMode.MARATHON;
            // show marathon difficulty
            HideAllAndShow (MarathonStagePanel);

        }
        else
        {
            ShowMissionPanel ();
        }

    }
    public void ShowMissionPanel ()
    {
        // Levels 1 to 20 use MissionPanel and higher levels use MissionPanel2; the two branches
        // cover every value.
        if (GameMaster.Instance.CurrentLevel <= 20)
        {
            ShowPanel (MissionPanel);
        }
        else if (GameMaster.Instance.CurrentLevel > 20)
        {
            ShowPanel (MissionPanel2);
        }


    }
    public void OnStage1MarathonClicked ()
    {
        // Stage 1 starts at any difficulty, while stages 2 and 3 below require NORMAL.
        GameMaster.Instance.stageManager.CurrentMarathonStage = 1;
        GameMaster.Instance.SetGUIState (GameMaster.GUIState.STARTGAME);
    }
    public void OnStage2MarathonClicked ()
    {
        // Any difficulty other than NORMAL gets the marathon info overlay instead of a start.
        if (GameMaster.Instance.stageManager.gameDifficulty == StageManager.GAME_DIFFICULTY.NORMAL)
        {
            GameMaster.Instance.stageManager.CurrentMarathonStage = 2;
            GameMaster.Instance.SetGUIState (GameMaster.GUIState.STARTGAME);
        }
        else
        {
            NGUITools.SetActive (InfoMarathonPanel.gameObject, true);
        }

    }
    public void OnStage3MarathonClicked ()
    {
        if (GameMaster.Instance.stageManager.gameDifficulty == StageManager.GAME_DIFFICULTY.NORMAL)
        {
            GameMaster.Instance.stageManager.CurrentMarathonStage = 3;
            GameMaster.Instance.SetGUIState (GameMaster.GUIState.STARTGAME);
        }
        else
        {
            NGUITools.SetActive (InfoMarathonPanel.gameObject, true);
        }
    }

    public void OnHelpOKClick ()
    {
        // Levels mode goes to the level list and marathon mode starts a run at once; any other
        // mode does nothing.
        if (GameMaster.Instance.GAMEMODE == GameMaster.GameMode.LEVELS)
        {
            ShowLevels ();
        }
        else if (GameMaster.Instance.GAMEMODE == GameMaster.GameMode.MARATHON)
        {
            GameMaster.Instance.SetGUIState (GameMaster.GUIState.STARTGAME);
        }
    }
    #endregion

    #region functions
    public void HideAllAndShow (UIPanel panelToShow)
    {
        // Hides every full-screen panel in AllGamePanels, then activates the target, which may
        // itself be an overlay outside the list.
        foreach (GameObject go in AllGamePanels)
        {
            NGUITools.SetActive (go, false);
        }
        NGUITools.SetActive (panelToShow.gameObject, true);
    }

    public void HidePanel (UIPanel panelToHide)
    {
        NGUITools.SetActive (panelToHide.gameObject, false);
    }
    public void ShowPopup (string Message)
    {
        // The label is set before the popup is shown, so it opens with the new text.
        PopupLabel.text = Message;
        ShowPanel (PopupPanel);
    }
    public void ShowPanel (UIPanel panelToShow)
    {
        NGUITools.SetActive (panelToShow.gameObject, true);
    }

    public void ShowLevels ()
    {
        // The level screen replaces the other full screens, the info overlay returns, the lives
        // label refreshes, and then the stage manager fills the level grid.
        HideAllAndShow (LevelsPanel);
        ShowPanel (InfoPanel);
        OnLivesChanged ();
        GameMaster.Instance.stageManager.InitLevelsUI ();
    }

    public void OnBackLevelsPanelClicked ()
    {
        // MAIN is set first, then ShowLevels swaps the visible panel from the main menu to the
        // level list, so the player lands on levels with the MainMenu scene loading.
        HidePanel (MissionPanel);
        HidePanel (MissionPanel2);
        GameMaster.Instance.SetGUIState (GameMaster.GUIState.MAIN);
        Time.timeScale = 1f;
        ShowLevels ();
    }
    public void GetMoreLivesClicked ()
    {
        ShowPanel (GetHealthPanel);
    }

    public void OnWatchAVideoClicked ()
    {
        // call video ad
        if (Advertisement.IsReady ("rewardedVideo"))
        {
            // Only the rewarded placement is used; if no ad is ready the click does nothing.
            var options = new ShowOptions { resultCallback = HandleShowVideoResult };
            Advertisement.Show ("rewardedVideo", options);
        }
    }

    private void HandleShowVideoResult (ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Only a finished view grants 5 lives and re-enables retry on the lost panel;
                // skipped and failed views just show a message.
                livesManager.GiveLives (5);
                ShowPopup ("Earned 5 Lives...");
                HidePanel (GetHealthPanel);
                EnableLostPanelButtons ();
                break;
            case ShowResult.Skipped:
                ShowPopup ("Skipped video");
                break;
            case ShowResult.Failed:
                ShowPopup ("Not able to load video at this time");
                break;
        }
    }
    private void EnableLostPanelButtons ()
    {
        OnLivesChanged ();
        // Once lives are restored, the retry button replaces the more-lives button on the lost
        // panel.
        NGUITools.SetActive (RetryButton_LostPnl, true);
        NGUITools.SetActive (MoreLivesButton_LostPnl, false);
    }
    #endregion
    // hud texts
    public void BurdHUDAddText (string message)
    {
        // Adds white floating text to the candy HUD, with 1.0 as the duration argument.
        Singleton<GUIManager>.Instance.candyCollectionHUDText.Add (message, Color.white, 1.0f);
    }

}

#region Tools
/// <summary>
/// Static helper that fills the won panel from GameMaster's results and GUIManager's labels; the
/// WON state calls it before the panel is shown.
/// </summary>
public class GUIUtils {
    public static void UpdateWonPanel ()
    {
        // collectibles
        Singleton<GUIManager>.Instance.candiesCollectedLabel.text = GameMaster.Instance.CandyCount + string.Empty;

        // total attempts
        Singleton<GUIManager>.Instance.attemptsSoonLabel.text = KUtils.GetTotalAttemptsOnCurrentLevel () + string.Empty;

        // level
        Singleton<GUIManager>.Instance.levelLabel.text = "Level " + GameMaster.Instance.CurrentLevel + " cleared !";

        // cherry bonus
        int bonusScore = Singleton<GUIManager>.Instance.BounceGrid.transform.childCount * 1000;
        // The bonus is 1000 per cherry left in BounceGrid: 3 children give 3000, which is added to
        // Score only for this label.
        Singleton<GUIManager>.Instance.cherryBonusLabel.text = bonusScore.ToString ();

        // total score
        Singleton<GUIManager>.Instance.scoreWonLabel.text = (GameMaster.Instance.Score + bonusScore).ToString ();

        // All stars are cleared first so a previous level's stars don't remain; counts 1 to 3
        // light that many, and any other value leaves none.
        NGUITools.SetActive (Singleton<GUIManager>.Instance.star1.gameObject, false);
        NGUITools.SetActive (Singleton<GUIManager>.Instance.star2.gameObject, false);
        NGUITools.SetActive (Singleton<GUIManager>.Instance.star3.gameObject, false);

        if (GameMaster.Instance.starsCollected == 3)
        {
            NGUITools.SetActive (Singleton<GUIManager>.Instance.star1.gameObject, true);
            NGUITools.SetActive (Singleton<GUIManager>.Instance.star2.gameObject, true);
            NGUITools.SetActive (Singleton<GUIManager>.Instance.star3.gameObject, true);
        }
        else if (GameMaster.Instance.starsCollected == 2)
        {
            NGUITools.SetActive (Singleton<GUIManager>.Instance.star1.gameObject, true);
            NGUITools.SetActive (Singleton<GUIManager>.Instance.star2.gameObject, true);
        }
        else if (GameMaster.Instance.starsCollected == 1)
        {
            NGUITools.SetActive (Singleton<GUIManager>.Instance.star1.gameObject, true);
        }

    }

}
#endregion
