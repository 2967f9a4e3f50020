/*
 * Sets up and runs one play session. OnEnable finds the camera and bird, caches them in static
 * fields, resets the GameMaster's per-run counters and subscribes to its state events. Start then
 * raises LOAD, whose handler builds the level's HUD and calls ActivateCurrentLevel, which turns
 * the level on and raises FLYING. On DEATH, level mode spends a life, may offer a video ad and
 * shows the retry panel after a delay, while marathon mode switches to the MARATHON_OVER GUI
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Xml.Serialization;
using UnityEngine.Advertisements;

public class GameController : MonoBehaviour {
	
	float startTime;

    public GameObject[] AllLevels;
    public GameObject SkyBG;
    /// <summary>
    /// Static so other code, such as GameMaster's marathon handler reading mainCamera, reaches the
    /// current session's objects; OnEnable reassigns all four.
    /// </summary>
    public static GameObject Bird;
    public GameObject[] AllExlposionparticles;
    public static Camera mainCamera;
	/// <summary>
	/// Indexed by the integer value of CandyTags._COLOR, so its order must match that enum.
	/// </summary>
	public Texture[] JB_COLOR;
	public GameObject RocketSpawnPoint;
    public static BirdScript birdScript;
	public static RocketController rocketController;

    void OnEnable()
    {
        // GameObject.Find only returns active objects, so objects named "GameController", "Main
        // Camera" and "bird" must be active here.
        Singleton<GameMaster>.Instance.MyGameController = GameObject.Find("GameController").GetComponent<GameController>();
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // Subscribed before Start raises LOAD, so SetPlayerState, which invokes the event
        // unchecked, finds a handler.
        Singleton<GameMaster>.Instance.OnPlayerStateChange += HandleOnPlayerStateChanged;
        Singleton<GameMaster>.Instance.OnGUIStateChange += HandleOnGUIStateChanged;

		Bird = GameObject.Find ("bird");
        birdScript = Bird.GetComponent<BirdScript>();
		birdScript.gliderRenderer = birdScript.Glider.GetComponent<SpriteRenderer>();
		rocketController = Bird.GetComponent<RocketController>();
		

		startTime = Time.time;
        // Setting Score and CandyCount goes through the GameMaster setters, which index AllLevels
        // by CurrentLevel, so CurrentLevel must already point at a valid level here; marathon
        // picks its random level now, so the thrust below and LOAD read the level played.
        if (Singleton<GameMaster>.Instance.GAMEMODE == GameMaster.GameMode.MARATHON)
        {
            Singleton<GameMaster>.Instance.CurrentLevel = KUtils.FindRandomLevelToLoad();
        }
        // Setting Score to 0 also hides every star icon via the Score setter, since a ratio of 0
        // is below 0.5.
        Singleton<GameMaster>.Instance.birdDistance = 0;
        Singleton<GameMaster>.Instance.Score = 0;
        Singleton<GameMaster>.Instance.CandyCount = 0;
        Singleton<GameMaster>.Instance.starsCollected = 0;
        Singleton<GameMaster>.Instance.CandyComboList = new List<CandyTags._COLOR>();
        Singleton<GameMaster>.Instance.CandyComboList.Clear();

        // CurrentLevel 3 gives thrust 0.5 and 6 gives 0.6; in marathon this is the starting value
        // GameMaster raises per segment.
        if (Singleton<GameMaster>.Instance.CurrentLevel <= 5)
        {
            Bird.GetComponent<RocketController>().rocketThrust = 0.5f;
        }
        else
        {
            Bird.GetComponent<RocketController>().rocketThrust = 0.6f;
        }

		birdScript.gliderRenderer.color = Color.white;
		for (int i = 0; i <= 2; i++) {
			NGUITools.SetActive (Singleton<GUIManager>.Instance.starsProgress[i], false);
		}
    }

	/// <summary>
	/// Unity's == treats a destroyed singleton as null, so unsubscribing is skipped if GameMaster
	/// is already gone.
	/// </summary>
	void OnDisable()
	{
        if (Singleton<GameMaster>.Instance != null)
        {
            Singleton<GameMaster>.Instance.OnPlayerStateChange -= HandleOnPlayerStateChanged;
            Singleton<GameMaster>.Instance.OnGUIStateChange -= HandleOnGUIStateChanged;
        }
	}
	
	/// <summary>
	/// Unity runs this after OnEnable, so both handlers are subscribed before LOAD is raised.
	/// </summary>
	private void Start () {
        Singleton<GameMaster>.Instance.SetPlayerState(GameMaster.PlayerState.LOAD);
    }

    /// <summary>
    /// FLYING needs no work here; it is raised from inside the LOAD case, so this handler re-enters
    /// once before LOAD setup ends.
    /// </summary>
    void HandleOnPlayerStateChanged()
    {
		int myAttempts = PlayerPrefs.GetInt("attempts" + Singleton<GameMaster>.Instance.CurrentLevel, 1);
        switch(Singleton<GameMaster>.Instance.playerState)
        {
            case GameMaster.PlayerState.LOAD:
                // CurrentLevel must be a valid index into AllLevels, here and in
                // ActivateCurrentLevel.
                LevelProperties LP = Singleton<GameMaster>.Instance.MyGameController.AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].GetComponent<LevelProperties>();
                if (LP.AlienBoss != null)
                {
                    LP.AlienBoss.SetActive(true);
                    // Set on both branches, so killability depends only on the current level and
                    // never on an earlier load.
                    if (Singleton<GameMaster>.Instance.CurrentLevel == 20)
                    {
                        LP.AlienBoss.GetComponent<Alien>().isKillable = true;
                    }
                    else
                    {
                        LP.AlienBoss.GetComponent<Alien>().isKillable = false;
                    }
                    NGUITools.SetActive(Singleton<GUIManager>.Instance.AlienProgressBar.gameObject, true);
                    Singleton<GUIManager>.Instance.AlienProgressBar.value = 1;
                    Singleton<GUIManager>.Instance.AlienProgressBar.GetComponent<UIFollowTarget>().gameCamera = mainCamera;
                    Singleton<GUIManager>.Instance.AlienProgressBar.GetComponent<UIFollowTarget>().uiCamera = Singleton<GUIManager>.Instance.camera;
                    Singleton<GUIManager>.Instance.AlienProgressBar.GetComponent<UIFollowTarget>().target = LP.AlienBoss.GetComponent<Alien>().pBarSpawnPoint.transform;
                }

                Singleton<GUIManager>.Instance.candyComboTexture.mainTexture = JB_COLOR[(int)LP.CandyColorToBeCollected];

                
                int rndSkyTex = 0;

                Singleton<GUIManager>.Instance.CleanupCherries();
                // One bounce icon is added per allowed bounce, e.g. three for MAX_BounceCount 3;
                // unlimited-bounce levels add none.
                if (!LP.bounceUnlimited)
                {
                    for (int i = 0; i < LP.MAX_BounceCount; i++)
                    {
                        NGUITools.AddChild(Singleton<GUIManager>.Instance.BounceGrid, Singleton<GUIManager>.Instance.bounceTexture);
                        Singleton<GUIManager>.Instance.BounceGrid.GetComponent<UIGrid>().Reposition();
                    }
                }
                if (Singleton<GameMaster>.Instance.AllSkyTextures != null)
                {
                    // Int Random.Range excludes its upper bound: with 4 textures the index is 0 to
                    // 3.
                    rndSkyTex = Singleton<GameMaster>.Instance.AllSkyTextures.Length;
                    SkyBG.GetComponent<Renderer>().material.mainTexture = Singleton<GameMaster>.Instance.AllSkyTextures[Random.Range(0, rndSkyTex)];
                }
                ActivateCurrentLevel();
                
                Singleton<GUIManager>.Instance.candyCollectionHUDText.GetComponent<UIFollowTarget>().gameCamera = mainCamera;
                Singleton<GUIManager>.Instance.candyCollectionHUDText.GetComponent<UIFollowTarget>().uiCamera = Singleton<GUIManager>.Instance.camera;
                Singleton<GUIManager>.Instance.candyCollectionHUDText.GetComponent<UIFollowTarget>().target = birdScript.HUDspawn.transform;
                Singleton<GameMaster>.Instance.CandyComboList.Clear();
                // Freezes physics and deltaTime-based motion; this handler never restores it.
                Time.timeScale = 0;
                

                break;
            case GameMaster.PlayerState.FLYING:
                break;
            case GameMaster.PlayerState.DEATH:
            
                if (Singleton<GameMaster>.Instance.GAMEMODE == GameMaster.GameMode.LEVELS)
			{
					KUtils.SetTotalAttemptsOnCurrentLevel();
					// Above level index 10, an ad is offered when the attempt total is a multiple
					// of 5: totals 5, 10 and 15 trigger it, 6 to 9 don't.
					if(Singleton<GameMaster>.Instance.CurrentLevel > 10 && KUtils.GetTotalAttemptsOnCurrentLevel() % 5 == 0)
					{
						Singleton<GameMaster>.Instance.ShowUnityVideoSkippable();
					}
					// The panel appears one second later, after the life is spent and the buttons
					// below are chosen.
					StartCoroutine(ShowRetryPanel());
					Singleton<GUIManager>.Instance.livesManager.ConsumeLife();
                    Singleton<GUIManager>.Instance.gliderCountLabel_LostPnl.text = Singleton<GUIManager>.Instance.livesManager.Lives.ToString();
                    // At zero or fewer lives Retry is swapped for More Lives; otherwise the
                    // reverse.
                    if (Singleton<GUIManager>.Instance.livesManager.Lives <= 0)
					{
						NGUITools.SetActive(Singleton<GUIManager>.Instance.RetryButton_LostPnl, false);
						NGUITools.SetActive(Singleton<GUIManager>.Instance.MoreLivesButton_LostPnl, true);
					}
					else
					{
						NGUITools.SetActive(Singleton<GUIManager>.Instance.MoreLivesButton_LostPnl, false);
						NGUITools.SetActive(Singleton<GUIManager>.Instance.RetryButton_LostPnl, true);
					}
				
			}
			else if (Singleton<GameMaster>.Instance.GAMEMODE == GameMaster.GameMode.MARATHON)
			{
				Singleton<GameMaster>.Instance.SetGUIState(GameMaster.GUIState.MARATHON_OVER);
			}

            break;
        }
    }

    void ActivateCurrentLevel()
    {
        
        LevelProperties LP = Singleton<GameMaster>.Instance.MyGameController.AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].GetComponent<LevelProperties>();
        string countString = string.Empty;
        // Non-positive counts leave the number out: 12 with P_RED reads "Collect 12 Red candies".
        if (LP.CandyCountNeeded > 0)
        {
            countString = LP.CandyCountNeeded.ToString();
        }
        Singleton<GUIManager>.Instance.CandiesNeededLabel.text = "Collect " + countString + " " + GetCandyLevelColorString(LP.CandyColorToBeCollected) + " candies";
		Singleton<GUIManager>.Instance.ShowMissionPanel();
        if (Singleton<GameMaster>.Instance.GAMEMODE == GameMaster.GameMode.LEVELS)
        {
            AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].SetActive(true);
            Singleton<GameMaster>.Instance.SetPlayerState(GameMaster.PlayerState.FLYING);
        }
        else if (Singleton<GameMaster>.Instance.GAMEMODE == GameMaster.GameMode.MARATHON)
        {
            // Marathon hides the finish marker of the random level picked in OnEnable so the run
            // continues past it.
            AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].SetActive(true);
            // Needs children named "Finish" then "Quad" under the level root; only the renderer is
            // disabled, the object stays active.
            AllLevels[Singleton<GameMaster>.Instance.CurrentLevel].transform.FindChild("Finish").FindChild("Quad").GetComponent<Renderer>().enabled = false;
            Singleton<GameMaster>.Instance.SetPlayerState(GameMaster.PlayerState.FLYING);
        }
    }

	/// <summary>
	/// WaitForSeconds uses scaled time. Because Bird is static, it refers to a destroyed object
	/// after this until OnEnable finds a new bird.
	/// </summary>
	IEnumerator ShowRetryPanel()
	{
        yield return new WaitForSeconds(1.0f);
		Singleton<GUIManager>.Instance.HideAllAndShow(Singleton<GUIManager>.Instance.RetryPanel);
		Singleton<GUIManager>.Instance.ShowPanel (Singleton<GUIManager>.Instance.InfoPanel);
		Destroy (Bird);
	}

    /// <summary>
    /// Empty, but while subscribed it keeps OnGUIStateChange non-null, which SetGUIState needs as
    /// it invokes the event unchecked.
    /// </summary>
    void HandleOnGUIStateChanged()
    {
    }

    /// <summary>
    /// P_ANYCOLOR and unlisted values give an empty string, so the mission text then names no
    /// color.
    /// </summary>
    string GetCandyLevelColorString(CandyTags._COLOR CandyColorToBeCollected)
    {
        string candyLevelString = string.Empty;
        switch (CandyColorToBeCollected)
        {
            case CandyTags._COLOR.P_ANYCOLOR:
                candyLevelString = string.Empty;
                break;
            case CandyTags._COLOR.P_GREEN:
                candyLevelString = "Green";
                break;
            case CandyTags._COLOR.P_ORANGE:
                candyLevelString = "Orange";
                break;
            case CandyTags._COLOR.P_PURPLE:
                candyLevelString = "Purple";
                break;
            case CandyTags._COLOR.P_RED:
                candyLevelString = "Red";
                break;
            case CandyTags._COLOR.P_YELLOW:
                candyLevelString = "Yellow";
                break;
        }
        return candyLevelString;
    }
}
