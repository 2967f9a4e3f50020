// The start: does the engine's part (Scene.cs, Levels.cs), runs the frames, reads one typed command a line
// and prints the screen after each. Usage: dotnet run --project example [PREFS_FILE] [EASY|NORMAL] [offline]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GooglePlayGames;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Console driver: sets the game up from the command-line arguments, then turns each typed line
/// into input and frames and prints the resulting screen.
/// </summary>
public static class Program
{
    public static int Main (string[] args)
    {
        List<string> words = new List<string> (args);
        // List.Remove drops the first "offline" wherever it stands and reports whether it found
        // one, so the remaining arguments keep their positions.
        PlayGamesPlatform.SignInSucceeds = !words.Remove ("offline");
        args = words.ToArray ();
        // The first remaining argument is the prefs file; the default is game.prefs.
        PlayerPrefs.Path = args.Length > 0 ? args[0] : "game.prefs";
        // The second argument is matched to a difficulty name ignoring case, so "normal" works. An
        // unknown name makes Enum.Parse throw. The default is EASY.
        StageManager.GAME_DIFFICULTY difficulty = args.Length > 1 ? (StageManager.GAME_DIFFICULTY)Enum.Parse (typeof (StageManager.GAME_DIFFICULTY), args[1], true) : StageManager.GAME_DIFFICULTY.EASY;
        Debug.Echo = true;
        Start (difficulty);
        Console.WriteLine (Screen ());
        string line;
        // Stops at the end of input or once Application.HasQuit is set.
        while (!Application.HasQuit && (line = Console.ReadLine ()) != null)
        {
            // Echoes each command so that the output reads as a transcript.
            Console.WriteLine ("> " + line);
            string error = Run (line);
            // On an error only the error text is printed; otherwise the screen after the command
            // is printed.
            Console.WriteLine (error ?? Screen ());
        }
        return 0;
    }

    /// <summary>Builds the first scene and runs the frames of the start (menu, sign-in).</summary>
    public static void Start (StageManager.GAME_DIFFICULTY difficulty)
    {
        Scene.Start (difficulty);
        Engine.Step (3);
    }

    /// <summary>Carries out one command; gives an error text, or null when it ran.</summary>
    public static string Run (string line)
    {
        // The line splits into at most three words, so the last one keeps its spaces: "friend asks
        // two words" gives the name "two words".
        string[] words = line.Split (new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # run nothing and return null, so the screen is
        // printed again.
        if (words.Length == 0 || words[0].StartsWith ("#"))
        {
            return null;
        }
        string what = words.Length > 1 ? words[1] : string.Empty;
        // The frame count comes from the third word and is 1 when that word is missing or not an
        // integer, so "hold left 30" holds for 30 frames.
        int frames = words.Length > 2 && int.TryParse (words[2], out int n) ? n : 1;
        switch (words[0])
        {
            case "click":
            case "toggle":
                // Looked up among the shown panels first; PANEL.NAME picks one panel.
                GameObject button = Shown (what);
                if (button == null)
                {
                    return "no " + what + " on the screen";
                }
                // A toggle's value is flipped before OnClick is sent, so the handler sees the new
                // value.
                UIToggle toggle = button.GetComponent<UIToggle> ();
                if (toggle != null)
                {
                    toggle.value = !toggle.value;
                }
                // Reaches a Button component if the object has one, which forwards to its wired
                // method. Two frames run afterwards.
                button.SendMessage ("OnClick");
                Engine.Step (2);
                return null;
            case "hold":
                // Presses, runs N frames, releases, and runs one more frame, so "hold left 5" runs
                // six frames in all.
                Input.Press (what);
                Engine.Step (frames);
                Input.Release (what);
                Engine.Step (1);
                return null;
            case "touch":
                // Unlike click, this uses GameObject.Find directly, because the MoveLeft and
                // MoveRight pads are top-level scene objects rather than children of a UI panel.
                GameObject pad = GameObject.Find (what);
                if (pad == null)
                {
                    return "no " + what + " on the screen";
                }
                // Sends one touch start, then a touch-down plus one frame for each of the N
                // frames, then touch up with no frame after it.
                EasyTouch.RaiseTouchStart (pad);
                for (int i = 0; i < frames; i++)
                {
                    EasyTouch.RaiseTouchDown (pad);
                    Engine.Step (1);
                }
                EasyTouch.RaiseTouchUp (pad);
                return null;
            case "wait":
                // Parsed with the invariant culture so that 0.5 reads the same in every locale. A
                // missing or malformed number throws.
                Engine.RunSeconds (float.Parse (what, CultureInfo.InvariantCulture));
                return null;
            case "notification":
                bool clicked = UTNotifications.Manager.Instance.ClickFirstScheduled ();
                Engine.Step (1);
                // The result of ClickFirstScheduled decides whether an error is returned once the
                // frame has run.
                return clicked ? null : "no notification scheduled";
            case "friend":
                // Needs both a verb and a name; anything else returns the usage text.
                if (words.Length < 3 || (what != "gives" && what != "asks"))
                {
                    return "friend gives NAME | friend asks NAME";
                }
                bool gives = what == "gives";
                SA.Pattern.Singleton<SA.Social.SPFacebook>.instance.QueueFriendRequest (words[2], gives ? FacebookServices.LifeSent : FacebookServices.LifeAsked, gives ? "sent you a life" : "asks you for a life");
                return null;
            case "ad":
                // Sets the result that the next ad will report. The name is matched ignoring case,
                // and an unknown name throws.
                Advertisement.NextResult = (ShowResult)Enum.Parse (typeof (ShowResult), what, true);
                return null;
            // The guard limits this case to ok and fail; other values fall through to the usage
            // text.
            case "signin" when what == "ok" || what == "fail":
                PlayGamesPlatform.SignInSucceeds = what == "ok";
                return null;
        }
        // Reached by any command that no case handled.
        return "commands: click NAME, toggle NAME, hold left|right|escape N, touch MoveLeft|MoveRight N, wait SECONDS, notification, friend gives|asks NAME, ad finished|skipped|failed, signin ok|fail";
    }

    /// <summary>
    /// Collects the active direct children of the UI root that carry a UIPanel, in hierarchy order.
    /// </summary>
    static IEnumerable<Transform> Panels ()
    {
        List<Transform> panels = new List<Transform> ();
        foreach (Transform child in GUIManager.Instance.transform)
        {
            if (child.gameObject.activeInHierarchy && child.GetComponent<UIPanel> () != null)
            {
                panels.Add (child);
            }
        }
        return panels;
    }

    /// <summary>A shown object by name, or PANEL.NAME; the panel shown last in the UI's order is searched first.</summary>
    public static GameObject Shown (string name)
    {
        string[] parts = name.Split ('.');
        List<Transform> panels = new List<Transform> (Panels ());
        // Reversed so that a name present on several shown panels resolves to the later one in
        // hierarchy order. For example, OK is found on PopupPanel before HelpPanel when both are
        // shown.
        panels.Reverse ();
        foreach (Transform panel in panels)
        {
            // A plain name searches every shown panel. PANEL.NAME searches only the panel of that
            // name, for the last part of the name.
            Transform found = parts.Length == 1 || panel.name == parts[0] ? Child (panel, parts[parts.Length - 1]) : null;
            if (found != null)
            {
                return found.gameObject;
            }
        }
        // The fallback when no shown panel holds the name: GameObject.Find with the whole name as
        // given, dots included.
        return GameObject.Find (name);
    }

    /// <summary>
    /// Depth-first search that skips an inactive child together with everything under it.
    /// </summary>
    static Transform Child (Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            Transform found = !child.gameObject.activeSelf ? null : child.name == name ? child : Child (child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>The shown panels with their labels, buttons and toggles, then the rocket, level, lives, music and sky.</summary>
    public static string Screen ()
    {
        StringBuilder screen = new StringBuilder ();
        foreach (Transform panel in Panels ())
        {
            screen.Append ("[" + panel.name + "]");
            Describe (panel, screen);
            screen.AppendLine ();
        }
        GameMaster master = GameMaster.Instance;
        // The rocket line appears only while the bird object exists and is active.
        if (GameController.Bird != null && GameController.Bird.activeInHierarchy)
        {
            Transform bird = GameController.Bird.transform;
            // An euler z above 180 is shown as negative, so a tilt of 355 degrees prints as -5.
            screen.AppendLine (string.Format (CultureInfo.InvariantCulture, "rocket x={0:F2} y={1:F2} steer={2:F2} tilt={3} colour={4} thrust={5:F2} {6}",
                bird.position.x, bird.position.y, GameController.rocketController.steerValue, Mathf.RoundToInt (bird.rotation.eulerAngles.z > 180f ? bird.rotation.eulerAngles.z - 360f : bird.rotation.eulerAngles.z),
                GameController.birdScript.myColor, GameController.rocketController.rocketThrust, master.playerState));
        }
        screen.Append ("level " + master.CurrentLevel + " " + master.GAMEMODE + ", lives " + GUIManager.Instance.livesManager.Lives + ", gems " + master.stageManager.AllLevelsData.GemsCount);
        // Menu music is checked first; "none" means neither source is playing.
        screen.Append (", music " + (AudioManager.Instance.MainMenu.isPlaying ? "menu" : AudioManager.Instance.InGame.isPlaying ? "in-game" : "none"));
        GameObject sky = GameObject.Find ("Sky");
        // Sky is made by SceneLevels.Build, so the offset appears once the RoyalRocket scene has
        // been built.
        if (sky != null)
        {
            screen.Append (string.Format (CultureInfo.InvariantCulture, ", sky offset {0:F2}", sky.GetComponent<Renderer> ().material.GetTextureOffset ("_MainTex").y));
        }
        return screen.ToString ();
    }

    /// <summary>
    /// Appends one entry per active child and recurses below it. Inactive children and their
    /// subtrees are skipped.
    /// </summary>
    static void Describe (Transform parent, StringBuilder screen)
    {
        foreach (Transform child in parent)
        {
            GameObject go = child.gameObject;
            if (!go.activeSelf)
            {
                continue;
            }
            UILabel label = go.GetComponent<UILabel> ();
            UIToggle toggle = go.GetComponent<UIToggle> ();
            UIProgressBar bar = go.GetComponent<UIProgressBar> ();
            UITexture texture = go.GetComponent<UITexture> ();
            LevelInfo level = go.GetComponent<LevelInfo> ();
            // Components are checked in a fixed order, so an object with several of them gets only
            // the first matching form. A plain object that has children prints nothing itself, but
            // its children still print.
            if (level != null)
            {
                // Prints one asterisk per active star. GetComponentsInChildren leaves out inactive
                // objects by default, and the count includes the level object and its levelLabel.
                // So Level3 with two active stars gives 4 - 2 = 2 asterisks.
                screen.Append (" " + go.name + new string ('*', child.GetComponentsInChildren<Transform> ().Length - 2));
            }
            else if (label != null)
            {
                screen.Append (" " + go.name + ": " + label.text.Replace ("\n", " ").Trim () + " |");
            }
            else if (toggle != null)
            {
                screen.Append (" [" + (toggle.value ? "x" : " ") + "]" + go.name);
            }
            else if (bar != null)
            {
                screen.Append (string.Format (CultureInfo.InvariantCulture, " {0}={1:F2}", go.name, bar.value));
            }
            else if (texture != null)
            {
                screen.Append (" " + go.name + "=" + texture.mainTexture);
            }
            else if (go.GetComponent<Button> () != null || go.GetComponent<LevelBrowser> () != null)
            {
                screen.Append (" (" + go.name + ")");
            }
            else if (child.childCount == 0)
            {
                screen.Append (" " + go.name);
            }
            // The children of a level entry are not listed again.
            if (level == null)
            {
                Describe (child, screen);
            }
        }
    }
}
