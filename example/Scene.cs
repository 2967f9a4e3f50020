// The engine's part that the scene files and the inspector would hold: builds the kept first scene (game
// master, audio, Play Games, the whole UI) and registers the MainMenu and RoyalRocket scenes.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExaGames.Common;
using PathologicalGames;
using UnityEngine;

/// <summary>An NGUI button's wiring as the scene holds it: a click calls one method on one target.</summary>
public class Button : MonoBehaviour
{
    /// <summary>
    /// Receives the message. method names the method to call, and argument is passed along, or null
    /// when the wiring gives none.
    /// </summary>
    public Component target;
    public string method;
    public UnityEngine.Object argument;

    void OnClick ()
    {
        // Program's click command sends OnClick to the object, and it lands here.
        target.SendMessage (method, argument);
    }
}

/// <summary>
/// Builds the kept first scene and registers the scenes the engine loads later.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Shared by GameMaster, the level buttons built here and the level array in SceneLevels.
    /// </summary>
    public const int TotalLevels = 60;
    /// <summary>
    /// The layer of the rocket's entry trigger and of each level's laser gate.
    /// </summary>
    public const int EntryLaserLayer = 8;

    /// <summary>Panel: its buttons (Name=Method on GUIManager) and the GUIManager fields that sit on it.</summary>
    static readonly string[] Panels = {
        "MainPanel: Play=OnPlayLevelsClick Marathon=OnPlayMarathonClick Settings=OnSettingsPanelClicked Story=OnStoryButtonClicked Intel=OnIntelButtonClicked RateUs=OnRateUsClicked showLeaderboardButton=OnShowLBClicked showAchievementsButton=OnShowAchievementsClicked gpgLoginButton=OnGPGLoginClicked fbLoginButton=OnFBLoginClicked ShareGame=ShareGameOnFBClicked Invite=OnInviteFBFriendsClicked",
        "InfoPanel: gliderCountLabel_LevelsPnl timeToNextLife_LevelsPnl gemsLabel_LevelsPnl newMail Inbox=ShowFBRequestsInbox GetLives=GetMoreLivesClicked Gems=OnGemsClicked",
        "StoryPanel: Close=OnBackFromSettings",
        "IntelPanel: Close=OnBackFromSettings",
        "SettingsPanel: AudioToggle=OnAudioChanged MusicToggle=OnMusicChanged Back=OnBackFromSettings",
        "HelpPanel: DifficultyPopupHelp CloudSaveIcon OK=OnHelpOKClick",
        "LevelsPanel: Back=OnMainMenuClicked",
        "MissionPanel: CandiesNeededLabel OK=OnOKMissionPanelClicked Back=OnBackLevelsPanelClicked",
        "MissionPanel2: LaserTextureColor OK=OnOKMissionPanelClicked Back=OnBackLevelsPanelClicked",
        "LoadingPanel:",
        "HUDPanel: scoreLabelInGame candyCountLabel CandyCountBar CandyProgressBar starsProgress heightDisplay heightLabelInGame candyComboTexture BounceGrid AlienProgressBar candyCollectionHUDText Pause=OnPauseClicked",
        "PausePanel: Resume=OnResumeClicked MainMenu=OnMainMenuClicked Levels=OnBackLevelsPanelClicked",
        "RetryPanel: levelFailInfo gliderCountLabel_LostPnl RetryButton_LostPnl=OnRetryButtonClicked MoreLivesButton_LostPnl=GetMoreLivesClicked MainMenu=OnMainMenuClicked",
        "WONPanel: levelLabel candiesCollectedLabel attemptsSoonLabel cherryBonusLabel scoreWonLabel timeTakenLabel star1 star2 star3 Next=OnNextLevelClicked Share=ShareOnFBClickedOnWon MainMenu=OnMainMenuClicked",
        "SoonPanel: MainMenu=OnMainMenuClicked",
        "MarathonStagePanel: Stage1=OnStage1MarathonClicked Stage2=OnStage2MarathonClicked Stage3=OnStage3MarathonClicked Back=OnMainMenuClicked",
        "InfoMarathonPanel: OK=OnOKInfoMarathonPanelClicked",
        "MarathonPanel: heightLabel infoLabel Retry=RetryMarathonClicked MainMenu=OnMainMenuClicked",
        "GetHealthPanel: Refill=OnRefillHealthClicked Video=OnWatchAVideoClicked FBLoginButton_GetMorePnl=OnFBLoginClicked FBAskFriends_GetMorePnl=OnRequestHealthFBFriend SendLives=OnSendHealthToFB Cancel=OnCancelHealthPanelClicked",
        "PopupPanel: PopupLabel",
        "FBInboxPanel: RequestGRID Close=OnCloseFBInboxPanel",
        "FBLoginPanel: Login=OnFBLoginClicked Close=OnCloseFBLoginPanel",
        "PurchasePanel: Close=OnClosePurchasePanel",
        "IngameBananaHelpPanel:",
        "IngameCandyCollectHelpPanel:",
    };

    /// <summary>Builds the first scene and registers the others; the engine then runs it.</summary>
    public static void Start (StageManager.GAME_DIFFICULTY difficulty)
    {
        // Scenes are registered by name and index. MainMenu builds nothing, and RoyalRocket is
        // built by SceneLevels.Build.
        Engine.AddScene ("MainMenu", 1, () => { });
        Engine.AddScene ("RoyalRocket", 2, SceneLevels.Build);
        // Objects left on layer 0, the default, never collide with objects on EntryLaserLayer.
        Physics.IgnoreLayerCollision (EntryLaserLayer, 0);
        // The difficulty is captured in the lambda, so it reaches StageManager when the engine
        // builds the scene.
        Engine.Build (() => BuildFirstScene (difficulty));
    }

    /// <summary>
    /// Makes a plain named object under parent; unlike SceneLevels.Make, it sets no position.
    /// </summary>
    static GameObject Make (string name, Transform parent = null)
    {
        GameObject go = new GameObject (name);
        go.transform.parent = parent;
        return go;
    }

    static T Make<T> (string name, Transform parent = null) where T : Component
    {
        return Make (name, parent).AddComponent<T> ();
    }

    /// <summary>
    /// Adds a Button that sends method to target, with argument, when the object receives OnClick.
    /// </summary>
    static Button Wire (GameObject go, Component target, string method, UnityEngine.Object argument = null)
    {
        Button button = go.AddComponent<Button> ();
        button.target = target;
        button.method = method;
        button.argument = argument;
        return button;
    }

    /// <summary>
    /// Order matters here: the panel loop fills the GUIManager fields, so the reparenting, hiding
    /// and popup wiring after the loop depend on it having run first.
    /// </summary>
    static void BuildFirstScene (StageManager.GAME_DIFFICULTY difficulty)
    {
        GameObject master = Make ("GameMaster");
        GameMaster gameMaster = master.AddComponent<GameMaster> ();
        gameMaster.TotalLevels = TotalLevels;
        gameMaster.AllSkyTextures = new[] { new Texture2D (4, 4) { name = "sky" } };
        gameMaster.CloudSaveImage = new Texture2D (4, 4) { name = "cloud cover" };
        // StageManager gets the difficulty chosen on the command line.
        master.AddComponent<StageManager> ().gameDifficulty = difficulty;
        master.AddComponent<GPGInit> ();
        gameMaster.FBServices = master.AddComponent<FacebookServices> ();

        AudioManager audio = Make<AudioManager> ("AudioManager");
        audio.MainMenu = Make<AudioSource> ("MainMenuMusic", audio.transform);
        audio.InGame = Make<AudioSource> ("InGameMusic", audio.transform);
        Make<GPGServices> ("GPGServices");

        GUIManager gui = Make<GUIManager> ("UI Root");
        gui.camera = gui.gameObject.AddComponent<Camera> ();
        LivesManager lives = gui.gameObject.AddComponent<LivesManager> ();
        // The lives events are routed to the GUIManager's handlers.
        lives.OnLivesChanged += gui.OnLivesChanged;
        lives.OnRecoveryTimeChanged += gui.OnTimeToNextLifeChanged;
        gui.livesManager = lives;
        foreach (string line in Panels)
        {
            // Splitting on colons and spaces, with empty pieces dropped, turns "PausePanel:
            // Resume=OnResumeClicked" into PausePanel and Resume=OnResumeClicked. "LoadingPanel:"
            // gives only the panel name.
            string[] parts = line.Split (new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            UIPanel panel = Make<UIPanel> (parts[0], gui.transform);
            panel.gameObject.AddComponent<AudioSource> ();
            // Every panel starts inactive and has its own AudioSource.
            panel.gameObject.SetActive (false);
            // The panel name must be a GUIManager field, or Set throws.
            Set (gui, parts[0], panel);
            for (int i = 1; i < parts.Length; i++)
            {
                // "Play=OnPlayLevelsClick" makes Play and wires it to that method. An entry
                // without = only makes the object and fills its field.
                string[] button = parts[i].Split ('=');
                GameObject item = Item (gui, button[0], panel.transform);
                if (button.Length > 1)
                {
                    Wire (item, gui, button[1]);
                }
            }
        }
        // Both fields were filled by the loop above; this moves the label under the height
        // display.
        gui.heightLabelInGame.transform.parent = gui.heightDisplay.transform;
        // These four objects start hidden, although their panels are built like the rest.
        foreach (GameObject hidden in new[] { gui.newMail, gui.AlienProgressBar.gameObject, gui.FBAskFriends_GetMorePnl, gui.MoreLivesButton_LostPnl })
        {
            hidden.SetActive (false);
        }
        // The popup's OK calls HidePanel with the popup panel itself as the argument.
        Wire (Make ("OK", gui.PopupPanel.transform), gui, "HidePanel", gui.PopupPanel);
        foreach (UIPanel help in new[] { gui.IngameBananaHelpPanel, gui.IngameCandyCollectHelpPanel })
        {
            // Each help panel's Close calls OnCloseWindow on an InGameHelpPanel added to that
            // panel.
            Wire (Make ("Close", help.transform), help.gameObject.AddComponent<InGameHelpPanel> (), "OnCloseWindow");
        }

        Transform levels = Make ("Levels", gui.LevelsPanel.transform).transform;
        for (int i = 1; i <= TotalLevels; i++)
        {
            // Each level button holds a label and three star objects; Program.Describe counts the
            // active stars.
            LevelInfo info = Make<LevelInfo> ("Level" + i, levels);
            info.LevelIndex = i;
            Make<UILabel> ("levelLabel", info.transform);
            info.star1 = Make ("star1", info.transform);
            info.star2 = Make ("star2", info.transform);
            info.star3 = Make ("star3", info.transform);
        }
        // Program.Describe shows these in parentheses because they carry a LevelBrowser component.
        Make<LevelBrowser> ("Previous", gui.LevelsPanel.transform);
        Make<LevelBrowser> ("Next", gui.LevelsPanel.transform);

        Transform prefabs = Make ("Prefabs").transform;
        prefabs.gameObject.SetActive (false);
        // The prefab holder is inactive and is kept across scene loads.
        UnityEngine.Object.DontDestroyOnLoad (prefabs.gameObject);
        gui.bounceTexture = Make ("Cherry", prefabs);
        RequestAcceptInfoUI accept = Make<RequestAcceptInfoUI> ("LifeReceived", prefabs);
        accept.InfoLabel = Make<UILabel> ("InfoLabel", accept.transform);
        Wire (Make ("Accept", accept.transform), accept, "OnAcceptClicked");
        RequestSendInfoUI send = Make<RequestSendInfoUI> ("LifeAsked", prefabs);
        send.InfoLabel = Make<UILabel> ("InfoLabel", send.transform);
        Wire (Make ("Send", send.transform), send, "OnSendClicked");
        gui.RequestAcceptPrefab = accept.gameObject;
        gui.RequestSendPrefab = send.gameObject;
    }

    /// <summary>Makes the object of a GUIManager field (or a plain button) on a panel and fills the field.</summary>
    static GameObject Item (GUIManager gui, string name, Transform panel)
    {
        // A name with no GUIManager field, such as a plain button, becomes a plain GameObject.
        FieldInfo field = typeof (GUIManager).GetField (name);
        Type type = field == null ? typeof (GameObject) : field.FieldType;
        // An array field gets a row object holding three children, name0 to name2, and those
        // GameObjects are stored as the array.
        if (type.IsArray)
        {
            GameObject row = Make (name, panel);
            GameObject[] items = new GameObject[3];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = Make (name + i, row.transform);
            }
            field.SetValue (gui, items);
            return row;
        }
        GameObject go = Make (name, panel);
        // Name patterns decide extra components. AudioToggle and MusicToggle get UIToggle, and
        // RequestGRID and BounceGrid get UIGrid. Fields of type HUDText and names starting with
        // Alien get UIFollowTarget.
        if (name.EndsWith ("Toggle"))
        {
            go.AddComponent<UIToggle> ();
        }
        if (name.EndsWith ("GRID") || name.EndsWith ("Grid"))
        {
            go.AddComponent<UIGrid> ();
        }
        if (type == typeof (HUDText) || name.StartsWith ("Alien"))
        {
            go.AddComponent<UIFollowTarget> ();
        }
        if (field != null)
        {
            // A GameObject field receives the object itself; a field of any other type receives a
            // new component of that type added to the object.
            field.SetValue (gui, type == typeof (GameObject) ? (object)go : go.AddComponent (type));
        }
        return go;
    }

    /// <summary>
    /// Looks the field up by name with reflection. GetField returns null for a missing field, so
    /// SetValue then throws.
    /// </summary>
    static void Set (object target, string field, object value)
    {
        target.GetType ().GetField (field).SetValue (target, value);
    }
}
