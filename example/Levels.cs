// The RoyalRocket scene as its scene file would hold it: controller, camera, rocket, ammo pool, touch
// buttons and the levels, made from a few tiny text templates.
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Builds every object of the RoyalRocket scene in code. Scene.Start registers Build for that
/// scene, and Build stores the level objects in the GameController by level number.
/// </summary>
static class SceneLevels
{
    /// <summary>
    /// Template rows are this far apart, counted up from y = -4 at the bottom row. An eight-row
    /// template such as Plain puts its top row at -4 + 2 × 7 = 10.
    /// </summary>
    const float RowHeight = 2f;

    // One character a cell, nine cells a row (x -4 … 4), the top row furthest up. G R Y O P candies,
    // lower case striped; [ ] bounce walls pushing right / left; H hazard; B D bombs pushing right / left;
    // X sharp object; M moving and T turning sharp object; A alien boss; N banana; C candy help;
    // L entry laser; F finish gate; V ammo catcher (below the start). A star is a candy of the level's colour,
    // a tilde a striped candy of the colour after it.
    static readonly string[] Plain = { "....F....", ".........", "..R.G....", ".........", "....G..Y.", ".........", "..o.G....", "....C...." };
    /// <summary>
    /// Each '[' or ']' becomes its own bounce wall, so these three rows give three pairs of walls
    /// facing each other at x = -4 and x = 4. The single M puts a moving sharp object at x = -2.
    /// </summary>
    static readonly string[] Walls = { "....F....", ".........", "[...G...]", ".........", "[...G...]", "..M......", "[...G...]", "........." };
    static readonly string[] Hazards = { "....F....", ".........", "...HG.X..", ".........", ".T..G....", "..B......", "...HG.D..", "........." };
    /// <summary>
    /// The template has fifteen rows, so the alien in the third row sits at y = -4 + 2 × 12 = 20.
    /// The V in the last row ignores its cell and always lands at (0, -10).
    /// </summary>
    static readonly string[] Boss = { "....F....", ".........", "......A..", ".........", "....N....", "....N....", "....N....", "....N....", "....N....", "....N....", "....N....", "....G....", "....G....", "....G....", "V........" };
    /// <summary>
    /// The row of nine L cells makes one gate, because Level skips an L that repeats its left
    /// neighbour. The stars take the level's colour from LaserColors.
    /// </summary>
    static readonly string[] Laser = { "....F....", "..~......", "[...*...]", ".........", "....*..M.", ".........", "....*....", "LLLLLLLLL", "........." };

    /// <summary>
    /// Levels 21 and up take these colours in turn by (number - 21) % 5: level 21 gets P_GREEN,
    /// level 25 gets P_PURPLE, and level 26 wraps back to P_GREEN.
    /// </summary>
    static readonly CandyTags._COLOR[] LaserColors = { CandyTags._COLOR.P_GREEN, CandyTags._COLOR.P_RED, CandyTags._COLOR.P_YELLOW, CandyTags._COLOR.P_ORANGE, CandyTags._COLOR.P_PURPLE };

    /// <summary>
    /// Creates a named object under parent at a local position on the z = 0 plane. With a null
    /// parent the position is in world space.
    /// </summary>
    static GameObject Make (string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject (name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3 (x, y, 0);
        return go;
    }

    /// <summary>
    /// Adds a collider sized width × height × 1 that is a trigger unless told otherwise. A null tag
    /// keeps the object's current tag. The collider is returned so callers can adjust it or store
    /// it.
    /// </summary>
    static Collider Box (GameObject go, float width, float height, bool trigger = true, string tag = null)
    {
        Collider box = go.AddComponent<Collider> ();
        box.size = new Vector3 (width, height, 1);
        box.isTrigger = trigger;
        go.tag = tag ?? go.tag;
        return box;
    }

    /// <summary>
    /// Makes an object that starts inactive; it is used here for effect objects, the prefab holder
    /// and the level roots.
    /// </summary>
    static GameObject Hidden (string name, Transform parent)
    {
        GameObject go = Make (name, parent);
        go.SetActive (false);
        return go;
    }

    /// <summary>
    /// Wires the controller, sky, camera, rocket and ammo pool first, then builds all the levels.
    /// Each level gets the ammo template so that a boss level can hand it to its alien.
    /// </summary>
    public static void Build ()
    {
        GameController controller = Make ("GameController", null).AddComponent<GameController> ();
        GameObject sky = Make ("Sky", null);
        sky.AddComponent<Renderer> ();
        sky.AddComponent<ScrollTexture> ();
        controller.SkyBG = sky;
        // The spawn point and the rocket made below share the position (0, -7.5).
        controller.RocketSpawnPoint = Make ("RocketSpawnPoint", null, 0, -7.5f);
        controller.AllExlposionparticles = new GameObject[0];
        controller.JB_COLOR = new Texture[7];
        // Makes one texture for each colour value from 0 to 6, named by converting the index to
        // CandyTags._COLOR.
        for (int i = 0; i < 7; i++)
        {
            controller.JB_COLOR[i] = new Texture2D (4, 4) { name = ((CandyTags._COLOR)i).ToString () };
        }

        GameObject camera = Make ("Main Camera", null, 0, 0);
        camera.AddComponent<Camera> ();
        camera.AddComponent<MCameraChildren> ().candyTextureGO = Make ("CandyIcon", camera.transform, -3f, 8f);

        GameObject bird = Make ("bird", null, 0, -7.5f);
        // A zero-sized, non-trigger collider tagged Rocket, whose radius is then set to 0.4.
        Box (bird, 0f, 0f, false, "Rocket").radius = 0.4f;
        bird.AddComponent<Rigidbody> ().useGravity = false;
        BirdScript birdScript = bird.AddComponent<BirdScript> ();
        birdScript.myColor = BirdScript._COLOR.P_NONE;
        birdScript.Glider = Make ("Glider", bird.transform);
        birdScript.Glider.AddComponent<SpriteRenderer> ();
        birdScript.HUDspawn = Make ("HUDspawn", bird.transform, 0, 1);
        // Each sound gets its own AudioSource component on the same object.
        birdScript.ComboAudio = bird.AddComponent<AudioSource> ();
        birdScript.BounceAudio = bird.AddComponent<AudioSource> ();
        birdScript.PopAudio = bird.AddComponent<AudioSource> ();
        birdScript.ShockAudio = bird.AddComponent<AudioSource> ();
        RocketController rocket = bird.AddComponent<RocketController> ();
        rocket.speedHorizontal = 6f;
        rocket.tilt = 5f;
        // The horizontal limits sit half a unit inside the outermost grid columns at x = ±4.
        rocket.boundary = new Boundary { xMin = -3.5f, xMax = 3.5f };
        // Kept as top-level objects so that Program's touch command can find them by name with
        // GameObject.Find.
        rocket.MoveLeft = Make ("MoveLeft", null);
        rocket.MoveRight = Make ("MoveRight", null);
        BirdCollisionHandler crash = bird.AddComponent<BirdCollisionHandler> ();
        crash.rocketExplode = Hidden ("rocketExplode", bird.transform);
        crash.BouncePFX = Hidden ("BouncePFX", bird.transform);
        crash.HazardPFX = Hidden ("HazardPFX", bird.transform);
        crash.ShockPFX = Hidden ("ShockPFX", bird.transform);
        crash.RocketCrash = bird.AddComponent<AudioSource> ();
        crash.CandyCollected = bird.AddComponent<AudioSource> ();
        crash.HazardSound = bird.AddComponent<AudioSource> ();
        // A small trigger 0.2 above the rocket on EntryLaserLayer. Scene.Start turns off
        // collisions between that layer and layer 0.
        GameObject laser = Make ("EntryLaser", bird.transform, 0, 0.2f);
        laser.layer = Scene.EntryLaserLayer;
        Box (laser, 0.2f, 0.2f, true, "EntryLaser");

        Make ("Ammo", null).AddComponent<SpawnPool> ().poolName = "Ammo";
        // The ammo template sits under an inactive holder, so the template itself stays inactive.
        // It is the object later given to the alien as Ammo.
        GameObject prefabs = Hidden ("Prefabs", null);
        GameObject ammo = Make ("AmmoShot", prefabs.transform);
        Box (ammo, 0.4f, 0.4f, true, "Ammo");
        ammo.AddComponent<Rigidbody> ().useGravity = false;

        // The array has one slot more than the level count so that the index equals the level
        // number; slot 0 stays null.
        controller.AllLevels = new GameObject[Scene.TotalLevels + 1];
        for (int level = 1; level <= Scene.TotalLevels; level++)
        {
            controller.AllLevels[level] = Level (level, ammo);
        }
    }

    static GameObject Level (int number, GameObject ammo)
    {
        // Level 20 uses Boss and levels 21 and up use Laser. The rest cycle by (number - 1) % 3:
        // level 1 is Plain, 2 Walls, 3 Hazards, 4 Plain again, and 19 Plain.
        string[] rows = number == 20 ? Boss : number > 20 ? Laser : new[] { Plain, Walls, Hazards }[(number - 1) % 3];
        // Level 20 asks for any colour, levels 21 and up take LaserColors in turn, and levels 1 to
        // 19 all collect green.
        CandyTags._COLOR color = number > 20 ? LaserColors[(number - 21) % LaserColors.Length] : number == 20 ? CandyTags._COLOR.P_ANYCOLOR : CandyTags._COLOR.P_GREEN;
        GameObject root = Hidden ("Level" + number, null);
        LevelProperties properties = root.AddComponent<LevelProperties> ();
        properties.CandyColorToBeCollected = color;
        properties.CandyCountNeeded = 3;
        properties.ScoreFor3Stars = 360;
        properties.MAX_ComboCount = 3;
        properties.MAX_BounceCount = 2;
        // True for levels 10, 20, 30, 40, 50 and 60.
        properties.bounceUnlimited = number % 10 == 0;
        for (int r = 0; r < rows.Length; r++)
        {
            // The row index counts down from the top. In the fifteen-row Boss template, row 14
            // gives y = -4 and row 0 gives y = 24.
            float y = -4f + RowHeight * (rows.Length - 1 - r);
            for (int c = 0; c < rows[r].Length; c++)
            {
                char cell = rows[r][c];
                // Empty cells are skipped. An L, F or V equal to its left neighbour is dropped,
                // because each of those makes a single full-width object. Repeats of any other
                // letter each get their own object.
                if (cell != '.' && (c == 0 || cell != rows[r][c - 1] || "LFV".IndexOf (cell) < 0))
                {
                    // Column 0 maps to x = -4 and column 8 to x = 4.
                    Cell (cell, root.transform, properties, c - 4f, y, ammo);
                }
            }
        }
        return root;
    }

    static void Cell (char cell, Transform level, LevelProperties properties, float x, float y, GameObject ammo)
    {
        // The position of a letter in this string is cast straight to CandyTags._COLOR below, so
        // this order has to follow the first five values of that enum.
        const string colors = "YRGOP";
        // Upper-casing makes a striped lower-case letter pick the same colour as its capital. Any
        // other character gives -1.
        int candy = colors.IndexOf (char.ToUpperInvariant (cell));
        if (cell == '*' || cell == '~')
        {
            // Takes the level's colour value, adds one for '~', and wraps the result into 0 to 4.
            // A colour of value 4 gives 4 for '*' and (4 + 1) % 5 = 0 for '~'.
            candy = ((int)properties.CandyColorToBeCollected + (cell == '~' ? 1 : 0)) % colors.Length;
        }
        if (candy >= 0)
        {
            GameObject go = Make ("Candy", level, x, y);
            Box (go, 1f, 1f);
            CandyTags tags = go.AddComponent<CandyTags> ();
            tags.myColor = (CandyTags._COLOR)candy;
            // Lower-case letters and '~' are striped; capitals and '*' are simple.
            tags.CANDY_TYPE = char.IsLower (cell) || cell == '~' ? CandyTags.TYPE.JB_STRIPED : CandyTags.TYPE.JB_SIMPLE;
            go.AddComponent<CandyCollisionHandler> ().candyCollected = go.AddComponent<AudioSource> ();
            // A candy cell ends here, so none of the switch cases can also apply to it.
            return;
        }
        switch (cell)
        {
            case '[':
            case ']':
                // One unit wide and two tall; '[' is tagged BounceRight and ']' BounceLeft.
                Box (Make ("BounceWall", level, x, y), 1f, 2f, true, cell == '[' ? "BounceRight" : "BounceLeft");
                break;
            case 'H':
                GameObject hazard = Make ("Hazard", level, x, y);
                Box (hazard, 1f, 1f, true, "Hazard");
                hazard.AddComponent<HazardProperty> ().Damage = 2;
                break;
            case 'B':
            case 'D':
                // The bomb sits at the origin of a holder placed on the cell. Its tag picks the
                // push direction, and its collider lives on the separate BombBody child.
                GameObject bomb = Make ("Bomb", Make ("BombHolder", level, x, y).transform);
                bomb.tag = cell == 'B' ? "BounceRight" : "BounceLeft";
                bomb.AddComponent<Rigidbody> ().isKinematic = true;
                bomb.AddComponent<BombHazard> ().bombExplode = Hidden ("bombExplode", bomb.transform);
                Box (Make ("BombBody", bomb.transform), 1f, 1f);
                break;
            case 'X':
                // A solid, non-trigger box tagged Death.
                Box (Make ("Spike", level, x, y), 1f, 1f, false, "Death");
                break;
            case 'M':
                GameObject saw = Make ("Saw", level, x, y);
                Box (saw, 1f, 1f, false, "Death");
                MoveInX move = saw.AddComponent<MoveInX> ();
                // MoveToX and MoveTime go to MoveInX. The Yoyo loop type makes DOTween play the
                // tween forward and then backward on alternate repeats.
                move.MoveToX = 2f;
                move.MoveTime = 2f;
                move.looptype = LoopType.Yoyo;
                move.easeType = Ease.Linear;
                break;
            case 'T':
                GameObject blade = Make ("Blade", level, x, y);
                // A thin 2 × 0.4 solid bar tagged Death.
                Box (blade, 2f, 0.4f, false, "Death");
                RotateInZ turn = blade.AddComponent<RotateInZ> ();
                turn.RotationTime = 4f;
                // With an Incremental loop, DOTween adds each cycle's change on top of the
                // previous one instead of restarting from the same angle.
                turn.looptype = LoopType.Incremental;
                turn.easeType = Ease.Linear;
                break;
            case 'A':
                Alien alien = Make ("Alien", level, x, y).AddComponent<Alien> ();
                alien.ShootAmmo = true;
                // The alien gets the inactive AmmoShot template made in Build.
                alien.Ammo = ammo;
                alien.ammoSpeed = 300;
                alien.fireRate = 1f;
                alien.AlienHitAudio = alien.gameObject.AddComponent<AudioSource> ();
                alien.pBarSpawnPoint = Make ("pBarSpawnPoint", alien.transform, 0, 1);
                alien.AlienHitPFX = Hidden ("AlienHitPFX", alien.transform);
                alien.AlienDeathPFX = Hidden ("AlienDeathPFX", alien.transform);
                alien.MainGunNossle = Make ("MainGunNossle", alien.transform, 0, -1);
                // The level records its boss, and the alien then starts inactive.
                properties.AlienBoss = alien.gameObject;
                alien.gameObject.SetActive (false);
                break;
            case 'N':
                GameObject banana = Make ("Banana", level, x, y);
                // The collider returned by Box is handed to the banana handler.
                banana.AddComponent<BananaCollisionHandler> ().myCollider = Box (banana, 1f, 1f);
                break;
            case 'C':
                Box (Make ("CandyHelp", level, x, y), 1f, 1f).gameObject.AddComponent<CandyCollectHelp> ();
                break;
            case 'L':
                // The gate ignores its column: it is centred at x = 0, spans all nine columns, and
                // uses the same layer as the rocket's entry trigger.
                GameObject gate = Make ("LaserGate", level, 0, y);
                gate.layer = Scene.EntryLaserLayer;
                Box (gate, 9f, 0.5f);
                EnterCollisionHandler entry = gate.AddComponent<EnterCollisionHandler> ();
                // The gate carries the level's colour, and its texture is named after that colour.
                entry.myColor = properties.CandyColorToBeCollected;
                entry.myLaserColor = new Texture2D (4, 4) { name = "laser " + entry.myColor };
                break;
            case 'F':
                GameObject finish = Make ("Finish", level, 0, y);
                Box (finish, 9f, 0.5f);
                // The colour is carried across by name, so Enum.Parse needs a
                // FinishCollisionHandler._COLOR member with the same name as the level colour,
                // including P_ANYCOLOR on level 20, or it throws.
                finish.AddComponent<FinishCollisionHandler> ().myColor = (FinishCollisionHandler._COLOR)System.Enum.Parse (typeof (FinishCollisionHandler._COLOR), properties.CandyColorToBeCollected.ToString ());
                Make ("Quad", finish.transform).AddComponent<Renderer> ();
                break;
            case 'V':
                // Placed at (0, -10), below the rocket's start at -7.5, and nine units wide,
                // whatever cell the V came from.
                Box (Make ("AmmoCatcher", level, 0, -10f), 9f, 0.5f).gameObject.AddComponent<AmmoCollisionHandler> ();
                break;
        }
    }
}
