// Replacement for DOTween (DG.Tweening): value, rotation, fade and shake tweens on scaled time, with
// the eases the scripts use and completion callbacks. A tween whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Every tween joins one running list and moves only in DOTween.Tick, which the engine's Frame
    /// calls after Update, so a tween made in Update takes its first step that same frame. Each
    /// step hands the eased fraction to the tween's apply closure, and a finished tween leaves the
    /// list before its callback runs.
    /// </summary>
    public enum Ease { OutQuad, InOutSine, InExpo, OutExpo }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> _running = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Start(null, duration, t => setter(start + (endValue - start) * t));
        }

        internal static Tweener Start(Object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            _running.Add(tween);
            return tween;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1) / 2;
                case Ease.InExpo: return t == 0 ? 0 : MathF.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t == 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        internal static void Tick(float dt)
        {
            foreach (var tween in _running.ToArray())
            {
                if (!ReferenceEquals(tween.target, null) && !tween.target) { _running.Remove(tween); continue; }
                tween.elapsed += dt;
                float t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                try
                {
                    tween.apply(Evaluate(tween.ease, t));
                    if (t < 1) continue;
                    _running.Remove(tween);
                    tween.onComplete?.Invoke();
                }
                catch (Exception) { _running.Remove(tween); }
            }
        }

        internal static void Kill(Object target) => _running.RemoveAll(t => ReferenceEquals(t.target, target));

        internal static void Reset() => _running.Clear();
    }

    public static class ShortcutExtensions
    {
        /// <summary>Stops the tweens whose target this is, where they stand.</summary>
        public static void DOKill(this Component target) => DOTween.Kill(target);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion from = target.localRotation, to = Quaternion.Euler(endValue);
            return DOTween.Start(target, duration, t => target.localRotation = Quaternion.Slerp(from, to, t));
        }

        /// <summary>
        /// randomness is ignored here, unlike DOTween, which uses it to vary the shake directions.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            Vector3 start = target.localPosition;
            return DOTween.Start(target, duration, Shake(vibrato, strength, offset => target.localPosition = start + offset)).SetEase(Ease.OutQuad);
        }

        /// <summary>
        /// randomness is ignored here as well, where DOTween uses it.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90)
        {
            Quaternion start = target.localRotation;
            return DOTween.Start(target, duration, Shake(vibrato, strength, offset => target.localRotation = start * Quaternion.Euler(offset))).SetEase(Ease.OutQuad);
        }

        /// <summary>A new random direction vibrato times over the shake, fading out; it ends at zero offset.</summary>
        static Action<float> Shake(int vibrato, float strength, Action<Vector3> apply)
        {
            var offsets = new Vector3[Math.Max(1, vibrato)];
            for (int i = 0; i < offsets.Length; i++)
                offsets[i] = UnityEngine.Random.rotation * Vector3.forward * strength;
            return t => apply(t >= 1 ? Vector3.zero : offsets[Math.Min(offsets.Length - 1, (int)(t * offsets.Length))] * (1 - t));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            Color c = target.color;
            return DOTween.Start(target, duration, t => target.color = new Color(c.r, c.g, c.b, c.a + (endValue - c.a) * t));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            Color c = target.color;
            return DOTween.Start(target, duration, t => target.color = new Color(c.r, c.g, c.b, c.a + (endValue - c.a) * t));
        }
    }
}
