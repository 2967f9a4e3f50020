// Stand-in for the EasyTouch add-on (HedgehogTeam, touch input): the events the game listens to, raised by the host.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public GameObject pickedObject;
    }

    public static class EasyTouch
    {
        public delegate void TouchHandler(Gesture gesture);

        public static event TouchHandler On_TouchStart;
        public static event TouchHandler On_TouchDown;
        public static event TouchHandler On_TouchUp;

        // Hooks for the host (the device's part): a finger lands on, stays on, or leaves `picked`.
        public static void RaiseTouchStart(GameObject picked)
        {
            On_TouchStart?.Invoke(new Gesture { pickedObject = picked });
        }

        public static void RaiseTouchDown(GameObject picked)
        {
            On_TouchDown?.Invoke(new Gesture { pickedObject = picked });
        }

        public static void RaiseTouchUp(GameObject picked)
        {
            On_TouchUp?.Invoke(new Gesture { pickedObject = picked });
        }
    }
}
