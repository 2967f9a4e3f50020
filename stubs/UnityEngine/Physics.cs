// Stand-in for the Unity engine's physics (plain stand-in): bodies move by their velocity, colliders are
// boxes in the x-y plane, a ray finds the nearest box. No gravity, mass or response: the game sets velocities.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        /// <summary>
        /// Simulate never reads this flag, so nothing falls here, while Unity pulls a non-kinematic
        /// body with useGravity down each step.
        /// </summary>
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>A push over one physics step.</summary>
        public void AddForce (Vector3 force)
        {
            velocity = velocity + force * (Time.fixedDeltaTime / mass);
        }
    }

    /// <summary>
    /// A box of the given size around the object's position, scaled and turned with it; with a radius, a
    /// ball, which turning does not change (kept as its square).
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public float radius;
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody> ();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Unity's box collider is an oriented box in 3D; here only the z turn counts, and the
        /// result is the axis-aligned box around the turned rectangle, so a 2 by 1 box turned 45°
        /// reads 2.12 wide.
        /// </summary>
        internal Box Bounds ()
        {
            Vector3 s = Vector3.Scale (transform.lossyScale, size);
            float r = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
            float cos = Math.Abs ((float)Math.Cos (r));
            float sin = Math.Abs ((float)Math.Sin (r));
            float hx = (Math.Abs (s.x) * cos + Math.Abs (s.y) * sin) / 2f;
            float hy = (Math.Abs (s.x) * sin + Math.Abs (s.y) * cos) / 2f;
            if (radius > 0f)
            {
                hx = hy = radius * Math.Abs (transform.lossyScale.x);
            }
            Vector3 c = transform.position;
            return new Box { minX = c.x - hx, maxX = c.x + hx, minY = c.y - hy, maxY = c.y + hy };
        }
    }

    internal struct Box
    {
        public float minX, maxX, minY, maxY;

        public bool Overlaps (Box o)
        {
            return minX < o.maxX && o.minX < maxX && minY < o.maxY && o.minY < maxY;
        }

        public bool Holds (Vector3 p)
        {
            return p.x >= minX && p.x <= maxX && p.y >= minY && p.y <= maxY;
        }
    }

    public class Collision
    {
        public Collision (Collider other)
        {
            collider = other;
        }

        public Collider collider { get; private set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
    }

    public static class Physics
    {
        internal static readonly HashSet<int> ignored = new HashSet<int> ();

        /// <summary>What the project's layer matrix holds: objects on these two layers never touch.</summary>
        public static void IgnoreLayerCollision (int layer1, int layer2)
        {
            ignored.Add (Math.Min (layer1, layer2) * 32 + Math.Max (layer1, layer2));
        }

        internal static bool Ignores (Collider a, Collider b)
        {
            int x = a.gameObject.layer;
            int y = b.gameObject.layer;
            return ignored.Contains (Math.Min (x, y) * 32 + Math.Max (x, y));
        }

        internal static List<Collider> Live ()
        {
            List<Collider> live = new List<Collider> ();
            foreach (GameObject go in Engine.Objects ())
            {
                if (go.activeInHierarchy)
                {
                    Collider c = go.GetComponent<Collider> ();
                    if (c != null && c.enabled)
                    {
                        live.Add (c);
                    }
                }
            }
            return live;
        }

        internal static void Simulate (float dt)
        {
            foreach (GameObject go in Engine.Objects ())
            {
                Rigidbody body = go.GetComponent<Rigidbody> ();
                if (body != null && !body.isKinematic && go.activeInHierarchy)
                {
                    // Only velocity moves a body in this stub: angularVelocity is never applied
                    // and nothing stops it at a collider, while Unity turns the body by its
                    // angular velocity and blocks it at other solid colliders.
                    body.position = body.position + body.velocity * dt;
                }
            }
        }

        /// <summary>The nearest box on the ray; a box that holds the ray's start is not hit.</summary>
        public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit ();
            float length = direction.magnitude;
            if (length == 0f)
            {
                return false;
            }
            Vector3 d = direction / length;
            float best = maxDistance;
            foreach (Collider c in Live ())
            {
                Box box = c.Bounds ();
                if (box.Holds (origin))
                {
                    continue;
                }
                float near = 0f;
                float far = best;
                if (Slab (origin.x, d.x, box.minX, box.maxX, ref near, ref far) && Slab (origin.y, d.y, box.minY, box.maxY, ref near, ref far) && near <= best)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab (float start, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs (dir) < 1e-6f)
            {
                return start >= min && start <= max;
            }
            float t1 = (min - start) / dir;
            float t2 = (max - start) / dir;
            near = Math.Max (near, Math.Min (t1, t2));
            far = Math.Min (far, Math.Max (t1, t2));
            return near <= far;
        }
    }
}
