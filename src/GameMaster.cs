/*
 * Keeps the shared game state in one singleton: level, mode, score, candy count and three state
 * values, the latter each changed through a setter method that stores the value and then raises
 * its event. GameController handles player and GUI changes, and this class handles game-state
 * changes itself, switching to the won or marathon-over GUI or chaining marathon segments by
 * swapping in a random level. The Score and CandyCount setters redraw the HUD from
 * AllLevels[CurrentLevel], so MyGameController must already be set. Start loads stage data and
 * sets up the daily-gem notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;

using UnityEngine.Advertisements;

public class GameMaster : Singleton<GameMaster>
{

    /// <summary>
    /// Indexes both GameController.AllLevels and stageManager.AllLevelsData.levels.
    /// </summary>
    public int CurrentLevel = 1;
    public int CurrentStage = 1;
    public int TotalLevels = 300;
    public string GameVersion = "1.0";
    public Texture2D[] AllSkyTextures;
    public Texture2D CloudSaveImage;
    public StageManager stageManager;
    public FacebookServices FBServices;
    private int score;
    public GameController MyGameController;
    private float rocketHealth = 100;
    public List<CandyTags._COLOR> CandyComboList;
    public int TotalAttemptsGlobal;
    private int candyCount;
    public int starsCollected = 0;
	public bool IsLoggedIntoFB = false;
    public int birdDistance = 0;
    public GameMode GAMEMODE;

    public enum PlayerState
    {
        FLYING,
        DEATH,
        READY,
        LOAD,
        IDLE
    }

    public enum GameState
    {
        FINISH_LEVEL,
        FINISH_MARATHON,
        NEXT_MARATHON
    }

    public enum GUIState
    {
        MAIN,
        STARTGAME,
        NEXTLEVEL,
        WON,
        RETRY,
        PAUSE,
        GAMEOVER,
        SHOWSTAGE,
        MARATHON_OVER
    }

    public enum GameMode
    {
        LEVELS,
        MARATHON
    }

    /// <summary>
    /// All three events are raised without a null check, so each needs a subscriber before its
    /// setter is called.
    /// </summary>
    public delegate void OnGameStateChangeHandler();
    public event OnGameStateChangeHandler OnGameStateChange;

    public delegate void OnPlayerStateChangeHandler();
    public event OnPlayerStateChangeHandler OnPlayerStateChange;

    public delegate void OnGUIStateChangeHandler();
    public event OnGUIStateChangeHandler OnGUIStateChange;

    public int Score
    {
        get
        {
            return score;
        }

        set
        {
            score = value;
            Singleton<GUIManager>.Instance.scoreLabelInGame.text = score.ToString();
            // Float casts avoid integer division: ScoreFor3Stars 200 and score 160 give 0.8.
            Singleton<GUIManager>.Instance.CandyProgressBar.value = (float)score / (float)MyGameController.AllLevels[CurrentLevel].GetComponent<LevelProperties>().ScoreFor3Stars;
            int starsToBeShown = 0;
            // Ratios 0.5, 0.75 and 0.95 light one, two and three stars; at 0.8 stars 0 and 1 show
            // and starsToBeShown is 2. Icons are switched off only below 0.5.
            if (Singleton<GUIManager>.Instance.CandyProgressBar.value < 0.5f)
            {
				NGUITools.SetActive (Singleton<GUIManager>.Instance.starsProgress[0], false);
				NGUITools.SetActive (Singleton<GUIManager>.Instance.starsProgress[1], false);
				NGUITools.SetActive (Singleton<GUIManager>.Instance.starsProgress[2], false);
				starsToBeShown = 0;
            }
            if (Singleton<GUIManager>.Instance.CandyProgressBar.value >= 0.5f)
            {
				NGUITools.SetActive (Singleton<GUIManager>.Instance.starsProgress[0], true);
				starsToBeShown = 1;
            }
            if (Singleton<GUIManager>.Instance.CandyProgressBar.value >= 0.75f)
            {
				NGUITools.SetActive (Singleton<GUIManager>.Instance.starsProgress[1], true);
				starsToBeShown = 2;
            }
            if (Singleton<GUIManager>.Instance.CandyProgressBar.value >= 0.95f)
            {
				NGUITools.SetActive (Singleton<GUIManager>.Instance.starsProgress[2], true);
				starsToBeShown = 3;
            }
            Singleton<GameMaster>.Instance.starsCollected = starsToBeShown;
            // The saved star count only rises: 3 stored and 1 earned now keeps 3.
            if(starsToBeShown >= Singleton<GameMaster>.Instance.stageManager.AllLevelsData.levels[Singleton<GameMaster>.Instance.CurrentLevel].starsCollected)
            {
                Singleton<GameMaster>.Instance.stageManager.AllLevelsData.levels[Singleton<GameMaster>.Instance.CurrentLevel].starsCollected = starsToBeShown;
            }
        }
    }

    public int CandyCount
    {
        get
        {
            return candyCount;
        }

        set
        {
            candyCount = value;
            int totalCandyNeeded = Singleton<GameMaster>.Instance.MyGameController.AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].GetComponent<LevelProperties>().CandyCountNeeded;
            // Levels needing at most one candy show a bare count and an empty bar; others show
            // "count/needed", e.g. 4 of 10 gives "4/10" with the bar at 0.4.
            if (totalCandyNeeded <= 1)
            {
				totalCandyNeeded = 1;
				totalCandyNeeded = Singleton<GameMaster>.Instance.MyGameController.AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].GetComponent<LevelProperties>().ScoreFor3Stars;
				Singleton<GUIManager>.Instance.CandyCountBar.value = 0;
				Singleton<GUIManager>.Instance.candyCountLabel.text = Singleton<GameMaster>.Instance.CandyCount.ToString();
            }
            else
            {
                StringBuilder sb = new StringBuilder(string.Empty);
                sb.Append(Singleton<GameMaster>.Instance.CandyCount);
                sb.Append("/");
                sb.Append(totalCandyNeeded);
				Singleton<GUIManager>.Instance.CandyCountBar.value = (float)Singleton<GameMaster>.Instance.CandyCount / (float)totalCandyNeeded;
                Singleton<GUIManager>.Instance.candyCountLabel.text = sb.ToString();
            }
        }
    }

    public float RocketHealth
    {
        get
        {
            return rocketHealth;
        }

        set
        {
            // Clamps from below: 0 or -20 is stored as 1, 150 unchanged.
            if(value <= 1)
            {
                value = 1;
            }
            rocketHealth = value;
        }
    }

    public GameState gameState { get; private set; }
    public PlayerState playerState { get; private set; }
    public GUIState guiState { get; private set; }

    /// <summary>
    /// Each setter stores the state before raising the event because handlers read it back from the
    /// property, not from an argument.
    /// </summary>
    public void SetGameState(GameState state)
    {
        gameState = state;
        OnGameStateChange();
    }

    public void SetPlayerState(PlayerState state)
    {
        playerState = state;
        OnPlayerStateChange();
    }


    public void ShowUnityVideoSkippable()
    {
        // Does nothing if the "videoLevelClear" placement isn't ready; the result arrives later in
        // HandleShowVideoResult.
        if (Advertisement.IsReady("videoLevelClear"))
        {
            var options = new ShowOptions { resultCallback = HandleShowVideoResult };
            Advertisement.Show("videoLevelClear", options);
        }
    }

    void HandleShowVideoResult(UnityEngine.Advertisements.ShowResult result)
    {
        // Only a finished view awards the life; skipped or failed views have no effect.
        switch (result)
        {
            case ShowResult.Finished:
                {
						Singleton<GUIManager>.Instance.ShowPopup ("1 life awarded for viewing video !");
						Singleton<GUIManager>.Instance.livesManager.GiveOneLife ();
                }
                break;
        }
    }

    public void SetGUIState(GUIState state)
    {
        guiState = state;
        OnGUIStateChange();
    }

    void OnEnable()
    {
        // Listening to its own event keeps OnGameStateChange non-null while this object is
        // enabled.
        Singleton<GameMaster>.Instance.OnGameStateChange += HandleGameStateChange;
    }

    void OnDisable()
    {
        Singleton<GameMaster>.Instance.OnGameStateChange -= HandleGameStateChange;
    }

    void Start()
    {
        // StageManager must sit on the same GameObject; level data is populated before anything
        // below reads AllLevelsData.
        stageManager = gameObject.GetComponent<StageManager>();
        stageManager.PopulateAllLevels();

        UTNotifications.Manager.Instance.Initialize(false,0,false);
        UTNotifications.Manager manager = UTNotifications.Manager.Instance;
        

        GAMEMODE = GameMode.LEVELS;

        // The flag is written before scheduling, so the repeating notification is scheduled only
        // while "dr_firstrun" is unset; its payload carries the gem amount under
        // NotificationMgr.GEMS.
        if(PlayerPrefs.GetInt("dr_firstrun", 0) == 0)
        {
            PlayerPrefs.SetInt("dr_firstrun", 1);

            Dictionary<string, string> userData = new Dictionary<string, string>();
            userData.Add(NotificationMgr.GEMS, "5");

            UTNotifications.Manager.Instance.ScheduleNotificationRepeating(46400, 86400,
 "Collect daily reward !!", "5 Gems waiting to be collected...", 0, userData, null, -1);
        }
        // Subscribed on every start, so notifications scheduled in an earlier session are still
        // credited. A value that fails to parse leaves giftGems at 0, adding nothing.
        manager.OnNotificationClicked += delegate (UTNotifications.ReceivedNotification notification)
        {
            int giftGems = 0;
            int.TryParse(notification.userData[NotificationMgr.GEMS], out giftGems);
            Singleton<GameMaster>.Instance.stageManager.AllLevelsData.GemsCount += giftGems;
            stageManager.SaveProgressToPrefs();
        };

        TotalAttemptsGlobal = 0;
        Singleton<GameMaster>.Instance.FBServices.Init();
    }

    void HandleGameStateChange()
    {
        int myAttempts = PlayerPrefs.GetInt("attempts" + Singleton<GameMaster>.Instance.CurrentLevel, 1);
        switch(Singleton<GameMaster>.Instance.gameState)
        {
            case GameState.FINISH_LEVEL:
                Singleton<GameMaster>.Instance.SetGUIState(GameMaster.GUIState.WON);
                break;
            case GameState.NEXT_MARATHON:
                GameObject myBird = GameObject.Find("bird");
                // The old level is turned off before CurrentLevel changes, while its index is
                // still known.
                Singleton<GameMaster>.Instance.MyGameController.AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].SetActive(false);
                // The bird keeps its x; bird and camera both move to y -7.5, so each segment
                // starts at the same height.
                myBird.transform.position = new Vector3(myBird.transform.position.x, -7.5f, 0);
                GameController.mainCamera.transform.position = new Vector3(0, -7.5f, GameController.mainCamera.transform.position.z);
                Singleton<GameMaster>.Instance.CurrentLevel = KUtils.FindRandomLevelToLoad();
                Singleton<GameMaster>.Instance.MyGameController.AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].SetActive(true);
                // Hides the new level's finish marker, as ActivateCurrentLevel does for marathon.
                Singleton<GameMaster>.Instance.MyGameController.AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].transform.FindChild("Finish").FindChild("Quad").GetComponent<Renderer>().enabled = false;
                Singleton<GameMaster>.Instance.SetPlayerState(GameMaster.PlayerState.FLYING);

                // Thrust grows 0.02 per segment on EASY and 0.01 otherwise, up to 1.2: from 0.6
                // the cap comes after about 30 EASY segments or 60 others.
                if (Singleton<GameMaster>.Instance.stageManager.gameDifficulty == StageManager.GAME_DIFFICULTY.EASY)
                {
                    myBird.GetComponent<RocketController>().rocketThrust += 0.02f;
                }
                else
                {
                    myBird.GetComponent<RocketController>().rocketThrust += 0.01f;
                }
                if (myBird.GetComponent<RocketController>().rocketThrust > 1.2f)
                {
                    myBird.GetComponent<RocketController>().rocketThrust = 1.2f;
                }
                break;
            case GameState.FINISH_MARATHON:
                Singleton<GameMaster>.Instance.SetGUIState(GameMaster.GUIState.MARATHON_OVER);
                break;
        }
    }

    /// <summary>
    /// Counts a label from currentVal to target over 0.5 seconds of scaled time, one step per
    /// frame; from 0 to 100 it shows 50 at timer 0.25, with the int cast truncating Lerp's output.
    /// </summary>
    IEnumerator CountTo(int currentVal, int target, UILabel myGUILabel)
    {
        int start = currentVal;
        for (float timer = 0; timer < 0.5f; timer += Time.deltaTime)
        {
            float progress = timer / 0.5f;
            currentVal = (int)Mathf.Lerp(start, target, progress);
            myGUILabel.text = currentVal.ToString();
            yield return null;
        }
        // The loop exits before progress reaches 1, so the exact target is written last.
        currentVal = target;
        myGUILabel.text = currentVal.ToString();
    }
}
