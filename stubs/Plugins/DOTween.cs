// Stand-in for DOTween (DG.Tweening, DG.Tweening.Core): a small linear tween engine driven by the engine's frames on scaled Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A running tween. Start values are read at its first update after the delay; it ends on the exact end value,
    /// then it is gone and its OnComplete runs.
    /// </summary>
    public abstract class Tween
    {
        internal readonly UnityEngine.Object target;
        internal readonly bool hasTarget;
        internal readonly float duration;
        internal float delay;
        internal TweenCallback onComplete;
        internal bool active = true;

        private readonly Func<Action<float>> startup;
        private Action<float> apply;
        private float delayElapsed;
        private float elapsed;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.hasTarget = !ReferenceEquals(target, null);
            this.duration = duration;
            this.startup = startup;
        }

        internal void Advance(float deltaTime)
        {
            if (!active || TargetGone())
                return;
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                    return;
                deltaTime = delayElapsed - delay;
            }
            elapsed += deltaTime;
            // Progress maps linearly to elapsed / duration, while DOTween's default ease is
            // OutQuad, so values between start and end differ from the library's; the end value is
            // the same.
            if (elapsed < duration)
                Apply(elapsed / duration);
            else
                Finish();
        }

        internal void Finish()
        {
            if (!active || TargetGone() || !Apply(1f))
                return;
            active = false;
            if (onComplete != null)
                PluginRunner.Run(new Action(onComplete));
        }

        // A destroyed target kills the tween quietly, as DOTween's safe mode does.
        private bool TargetGone()
        {
            if (hasTarget && target == null)
                active = false;
            return !active;
        }

        // A getter or setter that throws kills the tween quietly.
        private bool Apply(float t)
        {
            try
            {
                if (apply == null)
                    apply = startup();
                apply(t);
                return true;
            }
            catch (Exception)
            {
                active = false;
                return false;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
            : base(target, duration, startup)
        {
        }
    }

    public class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Returns a plain Tweener, while DOTween.To returns TweenerCore&lt;float, float,
        /// FloatOptions&gt;, which derives from Tweener, so callers that only chain settings see no
        /// difference.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                float start = getter();
                return t => setter(Lerp(start, endValue, t));
            }));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                int start = getter();
                return t => setter(t >= 1f ? endValue : (int)Math.Round(start + (endValue - start) * t));
            }));
        }

        internal static Tweener Add(Tweener tween)
        {
            PluginRunner.Ensure();
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            Tween[] now = tweens.ToArray();
            for (int i = 0; i < now.Length; i++)
                now[i].Advance(deltaTime);
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Clear()
        {
            tweens.Clear();
        }

        internal static float Lerp(float from, float to, float t)
        {
            return t >= 1f ? to : from + (to - from) * t;
        }

        internal static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return t >= 1f ? to : new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active)
                t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
                t.onComplete = action;
            return t;
        }
    }

    /// <summary>
    /// Extension methods, so a null or finished tween is accepted and ignored.
    /// </summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
                return;
            if (complete)
                t.Finish();
            t.active = false;
        }

        public static void Complete(this Tween t)
        {
            if (t == null || !t.active)
                return;
            t.Finish();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return FadeColor(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return FadeColor(target, () => target.color, c => target.color = c, endValue, duration);
        }

        static Tweener FadeColor(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = get().a;
                return t =>
                {
                    Color c = get();
                    c.a = DOTween.Lerp(start, endValue, t);
                    set(c);
                };
            }));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float end = Math.Max(0f, Math.Min(1f, endValue));
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = target.volume;
                return t => target.volume = DOTween.Lerp(start, end, t);
            }));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float end = Math.Max(0f, Math.Min(1f, endValue));
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = target.fillAmount;
                return t => target.fillAmount = DOTween.Lerp(start, end, t);
            }));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return t => target.localScale = DOTween.Lerp(start, endValue, t);
            }));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = target.localScale.y;
                return t =>
                {
                    Vector3 s = target.localScale;
                    target.localScale = new Vector3(s.x, DOTween.Lerp(start, endValue, t), s.z);
                };
            }));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 start = target.position;
                return t => target.position = DOTween.Lerp(start, endValue, t);
            }));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = target.position.y;
                return t =>
                {
                    Vector3 p = target.position;
                    target.position = new Vector3(p.x, DOTween.Lerp(start, endValue, t), p.z);
                };
            }));
        }

        /// <summary>
        /// Shakes the local rotation by a fading wave (vibrato swings over the duration) and ends on the start rotation.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
        {
            // The randomness argument is ignored, so the shake is a fixed sine along strength,
            // while DOTween shakes in randomized directions within that angle.
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 start = target.localEulerAngles;
                return t =>
                {
                    float wave = t >= 1f ? 0f : (float)Math.Sin(t * vibrato * 2.0 * Math.PI) * (1f - t);
                    target.localEulerAngles = new Vector3(start.x + strength.x * wave, start.y + strength.y * wave, start.z + strength.z * wave);
                };
            }));
        }
    }
}
