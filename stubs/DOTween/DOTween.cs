// Stand-in for DOTween's DOTween/DOVirtual classes, enums and delegates : keeps the live tweens and ticks them from a hidden object in the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Lacks DOTween's Flash, InFlash, OutFlash and InOutFlash eases, and its internal Ease values.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum ShakeRandomnessMode { Full, Harmonic }

    public enum SpiralMode { Expand, ExpandThenContract }

    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public static partial class DOTween
    {
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;

        // Root tweens in creation order; tweens nested in a sequence are not here.
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static void Register(Tween t)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void Tick(float scaledDelta, float unscaledDelta)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                try
                {
                    t.Tick((t.isIndependentUpdate ? unscaledDelta : scaledDelta) * timeScale);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: a failing tween is killed and reported, the others go on.
                    Debug.LogWarning("DOTween: a tween failed and was killed (" + e.Message + ")");
                    t.Kill();
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void RunnerDestroyed(DOTweenComponent c)
        {
            if (!ReferenceEquals(c, runner))
            {
                return;
            }
            runner = null;
            timeScale = 1f;
            defaultEaseType = Ease.OutQuad;
            foreach (var t in tweens)
            {
                t.Discard();
            }
            tweens.Clear();
        }

        static int Each(object targetOrId, Action<Tween> op)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.active && t.Matches(targetOrId))
                {
                    op(t);
                    n++;
                }
            }
            return n;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration, (a, b, f) => (int)Math.Round(a + (b - a) * f), (a, b) => a + b, (a, b) => Math.Abs(b - a));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b, (a, b) => (b - a).magnitude);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) => a + b, (a, b) => (b - a).magnitude);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration,
                (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
                (a, b) => Math.Abs(b.r - a.r) + Math.Abs(b.g - a.g) + Math.Abs(b.b - a.b) + Math.Abs(b.a - a.a));
        }

        // Virtual tween: the setter gets the value going from startValue to endValue.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x =>
            {
                v = x;
                setter(x);
            }, endValue, duration);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Register(s);
            return s;
        }

        public static Sequence Sequence(object target)
        {
            var s = Sequence();
            s.target = target;
            return s;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            return Each(targetOrId, t => t.Kill(complete));
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            return Each(targetOrId, t => t.DoComplete(withCallbacks));
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return tweens.Exists(t => t.active && t.Matches(targetOrId) && (!alsoCheckIfIsPlaying || t.isPlaying));
        }

        // Pools are not kept here: nothing to reserve.
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }
    }

    public static partial class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTween.To(x => onVirtualUpdate(x), from, to, duration);
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = Tweener.Custom(null, delay, () => f => { });
            t.ease = Ease.Linear;
            t.isIndependentUpdate = ignoreTimeScale;
            t.onStepComplete = callback;
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden object that ticks the tweens; Engine.Reset destroys it and the tweens go with it.
    internal partial class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
        }

        void OnDestroy()
        {
            DOTween.RunnerDestroyed(this);
        }
    }
}
