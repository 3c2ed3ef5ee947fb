// Stand-in for DOTween's tweens (DG.Tweening.Tween, Tweener, Ease, TweenCallback and the SetEase /
// OnComplete / Kill / IsActive extensions): a tween reads its start value when it first runs, eases towards its end
// value over its duration and calls its OnComplete callback once it gets there.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Linear and OutQuad (DOTween's default ease) are the eases here.
    public enum Ease
    {
        Linear = 1,
        OutQuad = 6
    }

    public abstract class Tween
    {
        internal float Duration;
        internal float Elapsed;
        internal Ease EaseType = Ease.OutQuad;
        internal TweenCallback OnCompleteCallback;
        internal bool Started;

        public bool active { get; internal set; } = true;

        internal void Advance(float deltaTime)
        {
            if (!Started)
            {
                Started = true;
                Begin();
            }
            Elapsed += deltaTime;
            var t = Duration <= 0f ? 1f : Mathf.Clamp01(Elapsed / Duration);
            Apply(Evaluate(t));
            if (t >= 1f)
            {
                Complete();
            }
        }

        internal void Complete()
        {
            active = false;
            if (OnCompleteCallback != null)
            {
                OnCompleteCallback();
            }
        }

        private float Evaluate(float t)
        {
            return EaseType == Ease.Linear ? t : t * (2f - t);
        }

        internal abstract void Begin();

        internal abstract void Apply(float easedTime);

        internal abstract void ApplyEnd();
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly T endValue;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            Duration = duration;
        }

        internal override void Begin()
        {
            startValue = getter();
        }

        internal override void Apply(float easedTime)
        {
            setter(lerp(startValue, endValue, easedTime));
        }

        internal override void ApplyEnd()
        {
            setter(endValue);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.EaseType = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Whether the tween is still alive (not completed nor killed).
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        // Stops the tween where it is; with complete, it first jumps to its end and calls OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active)
            {
                return;
            }
            if (complete)
            {
                t.ApplyEnd();
                t.Complete();
            }
            t.active = false;
        }
    }
}
