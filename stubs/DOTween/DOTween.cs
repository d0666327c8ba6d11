// Stands in for DOTween: DOLocalMove, DOScale, Image.DOColor, OnComplete and SetEase, run on the engine's frame clock.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuint
    }

    /// <summary>
    /// A running tween, linear unless eased. It takes its start value at its first EngineHost.FrameTick, advances by Time.deltaTime,
    /// sets the exact end value when done, then calls OnComplete; it stops silently once its target is destroyed.
    /// </summary>
    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        float elapsed;
        bool begun;
        internal Ease? ease;
        internal TweenCallback onComplete;

        static Tween()
        {
            EngineHost.FrameTick += () =>
            {
                foreach (Tween tween in running.ToArray())
                {
                    tween.Step();
                }
            };
        }

        internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            running.Add(this);
        }

        /// <summary>A tween from the value get() gives at its start to end; apply(1) sets end exactly.</summary>
        internal static Tween To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp, float duration)
        {
            T from = default(T);
            return new Tween(target, duration, () => from = get(), t => set(t >= 1 ? end : lerp(from, end, t)));
        }

        void Step()
        {
            if (target == null)
            {
                running.Remove(this);
                return;
            }
            if (!begun)
            {
                begun = true;
                begin();
            }
            elapsed += Time.deltaTime;
            float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
            apply(t >= 1 ? 1 : ease == Ease.OutQuint ? 1 - (float)Math.Pow(1 - t, 5) : t);
            if (t >= 1)
            {
                running.Remove(this);
                onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Tween.To(target, () => target.localPosition, v => target.localPosition = v, endValue, Vector3.Lerp, duration);

        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            Tween.To(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, Vector3.Lerp, duration);
    }

    public static class DOTweenModuleUI
    {
        public static Tween DOColor(this Image target, Color endValue, float duration) =>
            Tween.To(target, () => target.color, c => target.color = c, endValue,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
