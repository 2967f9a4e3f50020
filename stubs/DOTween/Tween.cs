// Stand-in for the DOTween add-on (tweens): a tween of a Vector3, stepped by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        protected Tween()
        {
            if (!hooked)
            {
                Engine.Tick += StepAll;
                hooked = true;
            }
            running.Add(this);
        }

        /// <summary>
        /// Only the tween itself can end here. DOTween gives callers a public Kill, but this stub
        /// gives game code no way to stop a tween.
        /// </summary>
        protected void Kill()
        {
            running.Remove(this);
        }

        static void StepAll(float dt, float unscaledDt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (running.Contains(t))
                {
                    t.Step(dt, unscaledDt);
                }
            }
        }

        protected abstract void Step(float dt, float unscaledDt);
    }

    public sealed class Tweener : Tween
    {
        readonly Transform target;
        readonly Action<Vector3> setter;
        readonly float duration;
        Vector3 from;
        Vector3 to;
        float elapsed;
        int loops = 1;
        int loopsDone;
        LoopType loopType;
        Ease ease;
        bool independent;
        TweenCallback onComplete;

        internal Tweener(Transform target, Vector3 from, Vector3 to, float duration, Action<Vector3> setter)
        {
            this.target = target;
            this.from = from;
            this.to = to;
            this.duration = duration;
            this.setter = setter;
        }

        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            independent = isIndependentUpdate;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        protected override void Step(float dt, float unscaledDt)
        {
            if (target == null)
            {
                Kill();
                return;
            }
            elapsed += independent ? unscaledDt : dt;
            while (duration <= 0f || elapsed >= duration)
            {
                loopsDone++;
                if (duration <= 0f || (loops >= 0 && loopsDone >= loops))
                {
                    Apply(Backwards(loopsDone - 1) ? 0f : 1f);
                    Kill();
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    return;
                }
                elapsed -= duration;
                if (loopType == LoopType.Incremental)
                {
                    Vector3 change = to - from;
                    from = to;
                    to = to + change;
                }
            }
            float p = elapsed / duration;
            Apply(Backwards(loopsDone) ? 1f - p : p);
        }

        bool Backwards(int loop)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1;
        }

        void Apply(float p)
        {
            setter(from + (to - from) * Curve(ease, p));
        }

        static float Curve(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
