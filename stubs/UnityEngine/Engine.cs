// Stand-in for the Unity engine's player loop (plain stand-in): scenes, lifecycle messages found by name,
// the frame loop, coroutines, invokes, destroys and collider-box physics. The host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject> ();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
        static readonly List<Coroutine> coroutines = new List<Coroutine> ();
        static readonly List<Repeat> invokes = new List<Repeat> ();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>> ();
        static readonly Dictionary<string, KeyValuePair<int, Action>> scenes = new Dictionary<string, KeyValuePair<int, Action>> ();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo> ();
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>> ();
        static int building;
        static string pendingScene;
        static int currentScene;

        /// <summary>Raised once a frame after Update and coroutines, with the scaled and the unscaled step.</summary>
        public static event Action<float, float> Tick;

        class Repeat
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float rate;
        }

        public static void AddScene (string sceneName, int index, Action build)
        {
            scenes[sceneName] = new KeyValuePair<int, Action> (index, build);
        }

        public static int LoadedScene
        {
            get { return currentScene; }
        }

        /// <summary>Makes the objects that build creates, then wakes them all (Awake, OnEnable), as a scene load does.</summary>
        public static void Build (Action build)
        {
            building++;
            try
            {
                build ();
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                foreach (GameObject go in Objects ())
                {
                    if (go.transform.parent == null)
                    {
                        Sync (go);
                    }
                }
            }
        }

        public static void LoadScene (string sceneName)
        {
            KeyValuePair<int, Action> scene = scenes[sceneName];
            foreach (GameObject go in Objects ())
            {
                if (go.transform.parent == null && !go.kept)
                {
                    DestroyNow (go);
                }
            }
            currentScene = scene.Key;
            Build (scene.Value);
        }

        internal static void RequestLoad (string sceneName)
        {
            pendingScene = sceneName;
        }

        /// <summary>Destroys every object and clears the loop, time and input, for a new start.</summary>
        public static void Reset ()
        {
            // What an OnDisable or OnDestroy makes while the others go is destroyed in the next round.
            for (int round = 0; round < 5 && objects.Count > 0; round++)
            {
                foreach (GameObject go in Objects ())
                {
                    if (!go.destroyed && go.transform.parent == null)
                    {
                        DestroyNow (go);
                    }
                }
            }
            objects.Clear ();
            behaviours.Clear ();
            coroutines.Clear ();
            invokes.Clear ();
            destroys.Clear ();
            touching.Clear ();
            pendingScene = null;
            currentScene = 0;
            Time.Reset ();
            Input.Reset ();
            Debug.Lines.Clear ();
            Physics.ignored.Clear ();
            Application.quit = false;
        }

        internal static List<GameObject> Objects ()
        {
            return new List<GameObject> (objects);
        }

        internal static void Register (GameObject go)
        {
            go.scene = currentScene;
            objects.Add (go);
        }

        internal static void Added (Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            behaviours.Add (mb);
            if (building == 0 && c.gameObject.lastActive)
            {
                Wake (mb);
            }
        }

        /// <summary>Brings the lifecycle of an object's tree in line with its active state.</summary>
        internal static void Sync (GameObject go)
        {
            if (building > 0 || go.destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now != go.lastActive)
            {
                go.lastActive = now;
                foreach (Component c in go.components.ToArray ())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null)
                    {
                        continue;
                    }
                    if (now)
                    {
                        Wake (mb);
                    }
                    else
                    {
                        Sleep (mb);
                    }
                }
            }
            foreach (Transform child in go.transform)
            {
                Sync (child.gameObject);
            }
        }

        internal static void Sync (Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || building > 0 || !b.gameObject.lastActive)
            {
                return;
            }
            if (b.enabled)
            {
                Wake (mb);
            }
            else
            {
                Sleep (mb);
            }
        }

        static void Wake (MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call (mb, "Awake");
            }
            if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.lastActive)
            {
                mb.enabledCalled = true;
                Call (mb, "OnEnable");
            }
        }

        static void Sleep (MonoBehaviour mb)
        {
            if (mb.enabledCalled)
            {
                mb.enabledCalled = false;
                Call (mb, "OnDisable");
            }
        }

        static MethodInfo Method (Type type, string methodName)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string> (type, methodName);
            MethodInfo found;
            if (!methods.TryGetValue (key, out found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault (m => m.Name == methodName && m.GetParameters ().Length <= 1);
                }
                methods[key] = found;
            }
            return found;
        }

        internal static void Call (MonoBehaviour mb, string methodName, object arg = null)
        {
            MethodInfo m = Method (mb.GetType (), methodName);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke (mb, m.GetParameters ().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator)
                {
                    StartCoroutine (mb, (IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                // Exceptions thrown inside a message are rethrown out of the frame loop with their
                // original stack, so one failing script stops Step. Unity instead logs the
                // exception and goes on calling the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
            }
        }

        internal static void Send (GameObject go, string methodName, object arg)
        {
            foreach (Component c in go.components.ToArray ())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed)
                {
                    Call (mb, methodName, arg);
                }
            }
        }

        internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine, owner = owner };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError ("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return co;
            }
            if (Advance (co))
            {
                coroutines.Add (co);
            }
            return co;
        }

        static bool Advance (Coroutine co)
        {
            if (!co.routine.MoveNext ())
            {
                return false;
            }
            // Only WaitForSeconds delays a coroutine here. Unity also waits on other yielded
            // values, such as a nested Coroutine, WaitForFixedUpdate or WaitForEndOfFrame, but
            // here none of those is waited on.
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            co.resumeAt = wait == null ? Time.time : Time.time + wait.seconds;
            return true;
        }

        internal static void StopCoroutines (MonoBehaviour owner)
        {
            coroutines.RemoveAll (co => ReferenceEquals (co.owner, owner));
        }

        internal static void AddInvoke (MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add (new Repeat { owner = owner, method = method, at = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes (MonoBehaviour owner)
        {
            invokes.RemoveAll (r => ReferenceEquals (r.owner, owner));
        }

        internal static void Destroy (Object obj, float t)
        {
            if ((object)obj != null)
            {
                destroys.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
            }
        }

        static void DestroyNow (Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is MonoBehaviour)
                {
                    Finish ((MonoBehaviour)c);
                }
                c.destroyed = true;
                c.gameObject.components.Remove (c);
                return;
            }
            foreach (Transform child in go.transform)
            {
                DestroyNow (child.gameObject);
            }
            foreach (Component c in go.components.ToArray ())
            {
                if (c is MonoBehaviour)
                {
                    Finish ((MonoBehaviour)c);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            if (go.transform.parent != null)
            {
                go.transform.parent = null;
            }
            objects.Remove (go);
        }

        static void Finish (MonoBehaviour mb)
        {
            Sleep (mb);
            if (mb.awoken)
            {
                Call (mb, "OnDestroy");
            }
            behaviours.Remove (mb);
            CancelInvokes (mb);
            StopCoroutines (mb);
        }

        internal static GameObject Instantiate (GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
            building++;
            GameObject copy = Clone (source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray ())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields (pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            building--;
            Sync (copy);
            return copy;
        }

        static GameObject Clone (GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject (source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            // The copy's root takes the source's local position and rotation. Cloning a child
            // object therefore differs from Unity, which places the copy at the original's world
            // position and rotation.
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = copy.AddComponent (c.GetType ());
                }
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = Clone (child.gameObject, map);
                childCopy.transform.SetParent (copy.transform, false);
            }
            return copy;
        }

        static void CopyFields (Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType (); t != typeof (MonoBehaviour) && t != typeof (Behaviour) && t != typeof (Component); t = t.BaseType)
            {
                // Every instance field is copied, private and non-serialized ones too, while
                // Unity's Instantiate copies only serialized fields. References into the cloned
                // tree are redirected to the matching copies through the map.
                foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue (from);
                    Object reference = value as Object;
                    Object mapped;
                    if (reference != null && map.TryGetValue (reference, out mapped))
                    {
                        value = mapped;
                    }
                    f.SetValue (to, value);
                }
            }
        }

        public static void Step (int frames = 1)
        {
            for (int i = 0; i < frames && !Application.quit; i++)
            {
                Frame ();
            }
        }

        public static void RunSeconds (float seconds)
        {
            Step (Mathf.CeilToInt (seconds / FixedStep));
        }

        static List<MonoBehaviour> Live ()
        {
            return behaviours.Where (mb => !mb.destroyed && mb.enabledCalled).ToList ();
        }

        static void Frame ()
        {
            Time.BeginFrame ();
            foreach (MonoBehaviour mb in Live ())
            {
                if (!mb.started && mb.enabledCalled)
                {
                    mb.started = true;
                    Call (mb, "Start");
                }
            }
            if (Time.timeScale > 0f)
            {
                // FixedUpdate and the physics step run exactly once per frame on the frame's
                // delta. Unity runs them zero or more times a frame in fixed steps.
                foreach (MonoBehaviour mb in Live ())
                {
                    if (mb.enabledCalled)
                    {
                        Call (mb, "FixedUpdate");
                    }
                }
                Physics.Simulate (Time.deltaTime);
                DetectContacts ();
            }
            foreach (MonoBehaviour mb in Live ())
            {
                if (mb.enabledCalled)
                {
                    Call (mb, "Update");
                }
            }
            foreach (Coroutine co in coroutines.ToArray ())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove (co);
                }
                else if (Time.time >= co.resumeAt && coroutines.Contains (co) && !Advance (co))
                {
                    coroutines.Remove (co);
                }
            }
            foreach (Repeat r in invokes.ToArray ())
            {
                if (Time.time >= r.at && invokes.Contains (r))
                {
                    r.at += r.rate;
                    Call (r.owner, r.method);
                }
            }
            if (Tick != null)
            {
                Tick (Time.deltaTime, Time.unscaledDeltaTime);
            }
            foreach (KeyValuePair<Object, float> d in destroys.ToArray ())
            {
                if (Time.time >= d.Value)
                {
                    destroys.Remove (d);
                    DestroyNow (d.Key);
                }
            }
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                LoadScene (sceneName);
            }
        }

        /// <summary>
        /// New overlaps of collider boxes send OnTriggerEnter (either one a trigger) or OnCollisionEnter to
        /// both objects, and to the object of each one's rigidbody when that is a parent.
        /// </summary>
        static void DetectContacts ()
        {
            // Only the enter messages are raised. Unity also sends OnTriggerStay, OnTriggerExit,
            // OnCollisionStay and OnCollisionExit, which nothing here sends.
            List<Collider> live = Physics.Live ();
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>> ();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i];
                    Collider b = live[j];
                    Rigidbody ra = a.attachedRigidbody;
                    Rigidbody rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || Physics.Ignores (a, b) || !a.Bounds ().Overlaps (b.Bounds ()))
                    {
                        continue;
                    }
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider> (a, b);
                    now.Add (pair);
                    if (!touching.Contains (pair))
                    {
                        Contact (a, b);
                        Contact (b, a);
                    }
                }
            }
            touching = now;
        }

        static void Contact (Collider self, Collider other)
        {
            if (self.destroyed || other.destroyed)
            {
                return;
            }
            bool trigger = self.isTrigger || other.isTrigger;
            object arg = trigger ? (object)other : new Collision (other);
            string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
            Send (self.gameObject, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Send (body.gameObject, message, arg);
            }
        }
    }
}
