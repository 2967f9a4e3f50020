// Stand-in for the Unity engine's object model (plain stand-in: what the game's scripts call, on plain .NET).
// Scenes, messages and the frame loop are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static void Destroy (Object obj, float t = 0f)
        {
            Engine.Destroy (obj, t);
        }

        /// <summary>The game clones whole objects (prefabs), never a lone component.</summary>
        public static T Instantiate<T> (T original) where T : Object
        {
            // A lone component passed as the argument fails the GameObject cast with an
            // InvalidCastException here. Unity would instead clone the component's whole object
            // and return the copied component.
            return (T)(Object)Engine.Instantiate ((GameObject)(Object)original);
        }

        public static void DontDestroyOnLoad (Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // The root of the whole tree is kept, whatever object is passed. Unity applies
            // DontDestroyOnLoad only to root objects and just warns for others.
            go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T> () where T : Object
        {
            foreach (GameObject go in Engine.Objects ())
            {
                if (go.activeInHierarchy)
                {
                    T found = go.GetComponent<T> ();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public static bool operator == (Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull == bNull;
            }
            return ReferenceEquals (a, b);
        }

        public static bool operator != (Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool (Object o)
        {
            return o != null;
        }

        public override string ToString ()
        {
            return name;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component> ();
        internal bool active = true;
        internal bool lastActive;
        internal bool kept;
        internal int scene;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject (string name)
        {
            this.name = name;
            transform = new Transform ();
            transform.gameObject = this;
            components.Add (transform);
            Engine.Register (this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive (bool value)
        {
            active = value;
            Engine.Sync (this);
        }

        public T GetComponent<T> ()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default (T);
        }

        public T AddComponent<T> () where T : Component
        {
            return (T)AddComponent (typeof (T));
        }

        public Component AddComponent (Type type)
        {
            Component c = (Component)Activator.CreateInstance (type);
            c.gameObject = this;
            components.Add (c);
            Engine.Added (c);
            return c;
        }

        public T[] GetComponentsInChildren<T> (bool includeInactive = false)
        {
            List<T> found = new List<T> ();
            Collect (found, includeInactive);
            return found.ToArray ();
        }

        void Collect<T> (List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add ((T)(object)c);
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Collect (found, includeInactive);
            }
        }

        public void SendMessage (string methodName, object value = null)
        {
            // No error is logged when no script has the method, unlike Unity's default
            // SendMessage, which reports a missing receiver.
            Engine.Send (this, methodName, value);
        }

        public static GameObject Find (string name)
        {
            foreach (GameObject go in Engine.Objects ())
            {
                // Only an exact name matches here, while Unity's Find also accepts a path such as
                // parent/child.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T> ()
        {
            return gameObject.GetComponent<T> ();
        }

        public T[] GetComponentsInChildren<T> (bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T> (includeInactive);
        }

        public void SendMessage (string methodName, object value = null)
        {
            gameObject.SendMessage (methodName, value);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                Engine.Sync (this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        public Coroutine StartCoroutine (IEnumerator routine)
        {
            return Engine.StartCoroutine (this, routine);
        }

        public void InvokeRepeating (string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke (this, methodName, time, repeatRate);
        }

        public void CancelInvoke ()
        {
            Engine.CancelInvokes (this);
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
    }

    /// <summary>
    /// Position, rotation and scale relative to the parent. Rotations are kept as Euler angles and the
    /// game turns things only around z, so the hierarchy is worked out in the x-y plane.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform> ();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent (value, true); }
        }

        public void SetParent (Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            float angle = rotation.eulerAngles.z;
            if (parentTransform != null)
            {
                parentTransform.children.Remove (this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add (this);
            }
            if (worldPositionStays)
            {
                // Keeping the world pose here restores position and z rotation only and leaves
                // localScale as it is, whereas Unity also adjusts the scale to keep the world
                // scale.
                position = world;
                Vector3 e = localRotation.eulerAngles;
                localRotation = Quaternion.Euler (e.x, e.y, angle - (newParent == null ? 0f : newParent.rotation.eulerAngles.z));
            }
            Engine.Sync (gameObject);
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return localPosition;
                }
                Vector3 scaled = Vector3.Scale (parentTransform.lossyScale, localPosition);
                return parentTransform.position + Turn (scaled, parentTransform.rotation.eulerAngles.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 back = Turn (value - parentTransform.position, -parentTransform.rotation.eulerAngles.z);
                Vector3 s = parentTransform.lossyScale;
                localPosition = new Vector3 (Divide (back.x, s.x), Divide (back.y, s.y), Divide (back.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get
            {
                if (parentTransform == null)
                {
                    return localRotation;
                }
                return Quaternion.Euler (localRotation.eulerAngles + new Vector3 (0, 0, parentTransform.rotation.eulerAngles.z));
            }
            set
            {
                float parentAngle = parentTransform == null ? 0f : parentTransform.rotation.eulerAngles.z;
                localRotation = Quaternion.Euler (value.eulerAngles - new Vector3 (0, 0, parentAngle));
            }
        }

        public Vector3 up
        {
            get { return Turn (Vector3.up, rotation.eulerAngles.z); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild (int index)
        {
            return children[index];
        }

        public Transform FindChild (string childName)
        {
            return children.Find (c => c.name == childName);
        }

        public void Rotate (float xAngle, float yAngle, float zAngle)
        {
            localRotation = Quaternion.Euler (localRotation.eulerAngles + new Vector3 (xAngle, yAngle, zAngle));
        }

        public IEnumerator GetEnumerator ()
        {
            return new List<Transform> (children).GetEnumerator ();
        }

        internal static Vector3 Turn (Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            float cos = (float)Math.Cos (r);
            float sin = (float)Math.Sin (r);
            return new Vector3 (v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        static float Divide (float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }
}
