// Small working replacement of DOTween: tweens advanced each frame by the engine's time, with the eases,
// delays, callbacks and sequences the scripts use. Tweens on destroyed targets die quietly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only five eases exist here, and their numbers differ from DOTween's Ease, which has many
    /// more (its OutQuad is 6, here 2), so an ease stored or cast as an int gives a different
    /// curve.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        OutQuart,
        OutBounce
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool autoKill = true;
        internal bool started;
        internal bool completed;
        internal bool killed;
        internal bool nested;

        internal bool TargetGone { get { return target is UnityEngine.Object o && !o; } }

        internal abstract void Begin();

        // Plays the tween at t seconds after its delay; true once it is done.
        internal abstract bool Run(float t);

        // Advances by dt; returns the time left over once the tween is complete, or -1 while it runs.
        internal float Tick(float dt)
        {
            if (TargetGone)
            {
                killed = true;
                return -1;
            }
            elapsed += dt;
            if (elapsed < delay) return -1;
            if (!started)
            {
                started = true;
                Begin();
            }
            float t = elapsed - delay;
            if (!Run(t) || killed) return -1;
            completed = true;
            if (onComplete != null) onComplete();
            return Math.Max(0, t - duration);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> set;

        internal override void Begin()
        {
            if (begin != null) begin();
        }

        internal override bool Run(float t)
        {
            set(duration <= 0 ? 1 : Evaluate(ease, Math.Min(t, duration) / duration));
            return t >= duration;
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        int current;
        float carry;

        internal override void Begin()
        {
        }

        // Children play one after another, each with its own delay.
        internal override bool Run(float t)
        {
            // The Sequence's own ease is never used, because children receive unscaled time;
            // DOTween eases a whole Sequence's timeline with the ease set on it.
            float dt = t - carry;
            carry = t;
            while (current < items.Count)
            {
                float left = items[current].Tick(dt);
                if (items[current].killed)
                {
                    current++;
                    continue;
                }
                if (left < 0) return false;
                current++;
                dt = left;
            }
            duration = t;
            return true;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Engine.Updating += () => Update(Time.deltaTime);
            Engine.Resetting += () => active.Clear();
        }

        internal static T Play<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        public static Sequence Sequence()
        {
            return Play(new Sequence());
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Play(new Tweener { duration = duration, set = k => setter(startValue + (endValue - startValue) * k) });
        }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tween t in active)
            {
                if (t.target == target && !t.killed)
                {
                    t.killed = true;
                    n++;
                }
            }
            return n;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.nested || t.killed || (t.completed && t.autoKill)) continue;
                if (!t.completed) t.Tick(dt);
            }
            active.RemoveAll(t => t.nested || t.killed || (t.completed && t.autoKill));
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(Transform target, float duration, Func<Action<float>> begin)
        {
            Tweener t = new Tweener { target = target, duration = duration };
            t.begin = () => t.set = begin();
            t.set = k => { };
            return DOTween.Play(t);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = Vector3.LerpUnclamped(from, endValue, k);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 from = target.position;
                return k => target.position = Vector3.LerpUnclamped(from, endValue, k);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return k => target.localPosition = Vector3.LerpUnclamped(from, endValue, k);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.localPosition.x;
                return k =>
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(from + (endValue - from) * k, p.y, p.z);
                };
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Quaternion from = target.rotation, to = Quaternion.Euler(endValue);
                return k => target.rotation = Quaternion.Slerp(from, to, k);
            });
        }

        /// <summary>
        /// The complete argument is ignored. Tweens are only marked killed, so they stop where they
        /// are and fire no OnComplete. DOTween with complete true first jumps them to their end
        /// values and fires their callbacks.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target);
        }
    }

    public static class TweenExtensions
    {
        // Seconds played, after the delay.
        public static float Elapsed(this Tween t)
        {
            return Math.Max(0, t.elapsed - t.delay);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        // As in DOTween, a Sequence that has already started takes no more tweens; the tween then plays alone.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s.started)
            {
                Debug.LogWarning("DOTween: you can't add elements to a Sequence once it has started");
                return s;
            }
            t.nested = true;
            s.items.Add(t);
            return s;
        }
    }
}
