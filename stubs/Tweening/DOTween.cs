// Stand-in for DOTween (DG.Tweening), written from the game's callers: the Transform, Image, Text and CanvasGroup
// shortcuts, the chained settings (SetDelay, SetEase, SetLoops, OnStart, OnComplete) and DOKill. Tweens run over
// game time, advanced by a hidden DontDestroyOnLoad runner object whose MonoBehaviour updates them every frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds only seven of DOTween's ease curves; any other curve DOTween offers does not exist
    /// here.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InBack,
        OutBack,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>A running tween. Its start value is read when it starts, after its delay.</summary>
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal bool killed;
        private bool started;
        private float elapsed;

        internal abstract void Startup();

        internal abstract void Apply(float eased);

        /// <summary>Moves the tween on by dt seconds; sets killed once it is finished or its target is gone.</summary>
        internal void Advance(float dt)
        {
            if (killed || target == null)
            {
                killed = true;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
                Call(onStart);
                if (killed || target == null)
                {
                    killed = true;
                    return;
                }
            }
            float played = elapsed - delay;
            int loop = duration > 0f ? (int)(played / duration) : int.MaxValue;
            if (loops >= 0 && loop >= loops)
            {
                bool endsAtStart = loopType == LoopType.Yoyo && loops % 2 == 0;
                Apply(Easing.Evaluate(ease, endsAtStart ? 0f : 1f));
                killed = true;
                Call(onComplete);
                return;
            }
            float local = duration > 0f ? (played - loop * duration) / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                local = 1f - local;
            }
            Apply(Easing.Evaluate(ease, local));
        }

        private static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>A tween of one value of its target, from the value it has at start to the end value.</summary>
    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> setter;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> setter)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.setter = setter;
        }

        internal override void Startup()
        {
            startup();
        }

        internal override void Apply(float eased)
        {
            setter(eased);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>loops: how many times the tween plays; -1 plays forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.Add(new Tweener(target, duration,
                () => from = target.localScale,
                t => target.localScale = Lerp(from, endValue, t)));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenManager.Add(new Tweener(target, duration,
                () => from = target.position,
                t => target.position = Lerp(from, endValue, t)));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return TweenManager.Add(new Tweener(target, duration,
                () => from = target.localPosition.y,
                t =>
                {
                    float y = from + (endValue - from) * t;
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(p.x, snapping ? MathF.Round(y) : y, p.z);
                }));
        }

        // Image and Text alike.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return TweenManager.Add(new Tweener(target, duration,
                () => from = target.color.a,
                t =>
                {
                    Color c = target.color;
                    c.a = from + (endValue - from) * t;
                    target.color = c;
                }));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return TweenManager.Add(new Tweener(target, duration,
                () => from = target.alpha,
                t => target.alpha = from + (endValue - from) * t));
        }

        /// <summary>Kills (without completing) every tween whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target)
        {
            // Takes no complete argument, so killed tweens never jump to their end or fire
            // OnComplete, where DOTween's DOKill can be passed true to complete them first.
            return TweenManager.Kill(target);
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    /// <summary>The list of live tweens and the hidden runner object that advances them.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenRunner runner;

        internal static Tweener Add(Tweener tween)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                runner = go.AddComponent<DOTweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            tweens.Add(tween);
            return tween;
        }

        internal static int Kill(UnityEngine.Object target)
        {
            int count = 0;
            foreach (Tween tween in tweens)
            {
                if (!tween.killed && ReferenceEquals(tween.target, target))
                {
                    tween.killed = true;
                    count++;
                }
            }
            return count;
        }

        internal static void Update(float dt)
        {
            // Tweens created by callbacks during this pass start moving on the next one.
            foreach (Tween tween in tweens.ToArray())
            {
                tween.Advance(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    internal class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }
    }

    /// <summary>The easing curves the game names, as functions of progress 0..1.</summary>
    internal static class Easing
    {
        private const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InBack:
                    return t * t * ((Back + 1f) * t - Back);
                case Ease.OutBack:
                    float u = t - 1f;
                    return 1f + u * u * ((Back + 1f) * u + Back);
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return t;
            }
        }

        internal static float OutExpo(float t)
        {
            return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
        }

        private static float OutBounce(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f)
            {
                return k * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }
    }
}
