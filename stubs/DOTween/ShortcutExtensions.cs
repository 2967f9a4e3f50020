// Stand-in for the DOTween add-on (tweens): the Transform shortcuts the game calls. Start values are read at creation.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here. When snapping is true, DOTween rounds the values
        /// to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(t, t.position, endValue, duration, v => t.position = v);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return new Tweener(t, t.localScale, endValue, duration, v => t.localScale = v);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            Vector3 start = new Vector3(t.localPosition.x, 0f, 0f);
            return new Tweener(t, start, new Vector3(endValue, 0f, 0f), duration, v =>
            {
                Vector3 p = t.localPosition;
                p.x = v.x;
                t.localPosition = p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            Vector3 start = new Vector3(0f, t.localPosition.y, 0f);
            return new Tweener(t, start, new Vector3(0f, endValue, 0f), duration, v =>
            {
                Vector3 p = t.localPosition;
                p.y = v.y;
                t.localPosition = p;
            });
        }

        // Turns by endValue on the local axes, on top of the current rotation (the game uses RotateMode.LocalAxisAdd).
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored, so every mode adds endValue as a local turn. In
            // DOTween, RotateMode.Fast turns to endValue as a target rotation.
            Vector3 applied = Vector3.zero;
            return new Tweener(t, Vector3.zero, endValue, duration, v =>
            {
                Vector3 d = v - applied;
                applied = v;
                t.Rotate(d.x, d.y, d.z);
            });
        }
    }
}
