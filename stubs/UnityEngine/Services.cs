// Stand-in for the Unity engine's services (plain stand-in): time, input, player prefs kept in a file,
// the log, the application and the assets the game touches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        public static float fixedDeltaTime
        {
            get { return Engine.FixedStep; }
        }

        internal static void BeginFrame ()
        {
            // Unity's deltaTime is the measured frame time; here every frame lasts exactly
            // Engine.FixedStep scaled by timeScale.
            deltaTime = Engine.FixedStep * timeScale;
            unscaledDeltaTime = Engine.FixedStep;
            time += deltaTime;
            // Unity reads realtimeSinceStartup from the wall clock; here it only counts fixed
            // steps, so it stands still between frames.
            realtimeSinceStartup += unscaledDeltaTime;
            Input.BeginFrame ();
        }

        internal static void Reset ()
        {
            timeScale = 1f;
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        LeftArrow,
        RightArrow
    }

    /// <summary>Keys by name ("left", "right", "escape"); the host presses and releases them.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string> ();
        static readonly HashSet<string> releasing = new HashSet<string> ();
        static readonly HashSet<string> released = new HashSet<string> ();

        public static void Press (string key)
        {
            held.Add (key);
        }

        /// <summary>The key reads as up during the next frame.</summary>
        public static void Release (string key)
        {
            held.Remove (key);
            releasing.Add (key);
        }

        public static bool GetKey (string name) { return held.Contains (name); }
        public static bool GetKey (KeyCode key) { return GetKey (Name (key)); }
        public static bool GetKeyUp (string name) { return released.Contains (name); }
        public static bool GetKeyUp (KeyCode key) { return GetKeyUp (Name (key)); }

        static string Name (KeyCode key)
        {
            return key == KeyCode.LeftArrow ? "left" : key == KeyCode.RightArrow ? "right" : key.ToString ().ToLowerInvariant ();
        }

        internal static void BeginFrame ()
        {
            released.Clear ();
            released.UnionWith (releasing);
            releasing.Clear ();
        }

        internal static void Reset ()
        {
            held.Clear ();
            releasing.Clear ();
            released.Clear ();
        }
    }

    /// <summary>Kept in a JSON file at Path, written on every change.</summary>
    public static class PlayerPrefs
    {
        static string path = "game.prefs";
        static Dictionary<string, string> values;

        public static string Path
        {
            get { return path; }
            set
            {
                path = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists (path) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (path)) : new Dictionary<string, string> ();
                }
                return values;
            }
        }

        static string Get (string key)
        {
            string value;
            return Values.TryGetValue (key, out value) ? value : null;
        }

        static void Set (string key, string value)
        {
            Values[key] = value;
            Save ();
        }

        public static int GetInt (string key, int defaultValue = 0)
        {
            string value = Get (key);
            return value == null ? defaultValue : int.Parse (value);
        }

        public static void SetInt (string key, int value) { Set (key, value.ToString ()); }

        public static string GetString (string key, string defaultValue = "") { return Get (key) ?? defaultValue; }
        public static void SetString (string key, string value) { Set (key, value); }

        public static void DeleteKey (string key)
        {
            Values.Remove (key);
            Save ();
        }

        public static void DeleteAll ()
        {
            Values.Clear ();
            Save ();
        }

        public static void Save ()
        {
            File.WriteAllText (path, JsonSerializer.Serialize (Values));
        }
    }

    public static class Debug
    {
        public static readonly List<string> Lines = new List<string> ();
        public static bool Echo;

        public static void Log (object message)
        {
            Lines.Add (message + string.Empty);
            if (Echo)
            {
                Console.WriteLine ("  log: " + message);
            }
        }

        /// <summary>
        /// Unity keeps warnings and errors as separate log types; here they land in Lines like
        /// plain logs, with nothing marking them.
        /// </summary>
        public static void LogWarning (object message) { Log (message); }
        public static void LogError (object message) { Log (message); }
    }

    public static class Application
    {
        internal static bool quit;

        public static int loadedLevel
        {
            get { return Engine.LoadedScene; }
        }

        public static bool HasQuit
        {
            get { return quit; }
        }

        public static void LoadLevel (string name)
        {
            Engine.RequestLoad (name);
        }

        public static void Quit ()
        {
            quit = true;
        }

        public static void OpenURL (string url)
        {
            // Unity opens the address in the system browser; this stub only logs it.
            Debug.Log ("OpenURL " + url);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Unity frees unreferenced assets and returns an AsyncOperation; this does nothing and
        /// returns void.
        /// </summary>
        public static void UnloadUnusedAssets ()
        {
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds (float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage (AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute (string header)
        {
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    /// <summary>Missing art is blank: EncodeToPNG gives the raw blank pixels.</summary>
    public class Texture2D : Texture
    {
        public Texture2D (int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public byte[] EncodeToPNG ()
        {
            return new byte[width * height * 4];
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();

        public void SetTextureOffset (string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset (string propertyName)
        {
            Vector2 offset;
            return offsets.TryGetValue (propertyName, out offset) ? offset : Vector2.zero;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material own;

        public Material material
        {
            get { return own ?? (own = new Material ()); }
            set { own = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play ()
        {
            // No clip is played here: isPlaying stays true until Stop, while in Unity it turns
            // false once a non-looping clip ends.
            isPlaying = true;
        }

        public void Stop ()
        {
            isPlaying = false;
        }
    }
}
