// Replacement of the DOTween library: linear tweens over scaled game time, advanced each frame by a hidden updater object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear }
    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal Action<float> apply;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;

        // Moves the value to where it is after dt more seconds; true once the last loop ended.
        internal bool Advance(float dt)
        {
            elapsed += dt;
            bool end = loops > 0 && (duration <= 0 || elapsed + 1e-5f >= duration * loops);
            float p = end ? loops : elapsed / duration;
            int i = end ? loops - 1 : (int)p;
            float f = end ? 1 : p - i;
            apply(loopType == LoopType.Yoyo && i % 2 == 1 ? 1 - f : f);
            return end;
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// The ease argument is ignored and every tween here is linear, whereas DOTween shapes each
        /// tween by its ease, which is OutQuad unless set.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = getter();
            return Add(null, duration, t => setter((int)Math.Round(start + (endValue - start) * (double)t)));
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            if (updater == null)
            {
                tweens.Clear(); // the old updater went with the world it ran in, and its tweens with it
                updater = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            var tw = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tw);
            return tw;
        }

        internal static int Kill(UnityEngine.Object target) => tweens.RemoveAll(t => ReferenceEquals(t.target, target));

        internal static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!tweens.Contains(t)) continue;
                if (!ReferenceEquals(t.target, null) && t.target == null) { tweens.Remove(t); continue; }
                if (!t.Advance(dt)) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float a = target.color.a;
            return DOTween.Add(target, duration, t => { Color c = target.color; c.a = a + (endValue - a) * t; target.color = c; });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float a = target.alpha;
            return DOTween.Add(target, duration, t => target.alpha = a + (endValue - a) * t);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float y = target.anchoredPosition.y;
            return DOTween.Add(target, duration, t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y + (endValue - y) * t));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float x = target.localPosition.x;
            return DOTween.Add(target, duration, t => { Vector3 p = target.localPosition; p.x = x + (endValue - x) * t; target.localPosition = p; });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping)
            => DOShakePosition(target, duration, strength, vibrato, randomness, snapping, true);

        /// <summary>
        /// vibrato and randomness are ignored and a new random offset is drawn every frame, whereas
        /// DOTween uses them to set how often the shake changes direction and how far that
        /// direction varies.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector3 start = target.localPosition;
            return DOTween.Add(target, duration, t =>
            {
                if (t >= 1) { target.localPosition = start; return; }
                float k = fadeOut ? 1 - t : 1;
                Vector3 p = start + new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y, UnityEngine.Random.Range(-1f, 1f) * strength.z) * k;
                target.localPosition = snapping ? new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z)) : p;
            });
        }

        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
