// Stand-in for DOTween's Tween, Tweener and Sequence : timing (delay, loops, ease, callbacks) advanced by the frame loop; a sequence plays its nested tweens on one timeline.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public abstract partial class Tween
    {
        public float timeScale = 1f;
        public object id;
        public object target;

        internal TweenCallback onStart, onStepComplete, onComplete, onKill;
        internal bool active = true, isPlaying = true, autoKill = true, isIndependentUpdate, isRelative, isSpeedBased;
        internal bool started, isComplete, muteCallbacks;
        internal float delay, delayElapsed, duration, elapsed, overshoot = 1.70158f;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.Linear;
        internal AnimationCurve easeCurve;
        internal Sequence owner;
        internal float lastLocal = float.NaN;

        internal abstract void Render(int loop, float t);

        internal virtual void OnStartup()
        {
        }

        internal virtual void Rewound()
        {
        }

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        internal float Evaluate(float t)
        {
            return easeCurve != null ? easeCurve.Evaluate(t) : EaseManager.Evaluate(ease, t, overshoot);
        }

        internal static void Fire(TweenCallback callback)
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
                // DOTween's safe mode reports an error inside a callback and goes on.
                Debug.LogWarning("DOTween: an error inside a tween callback was caught (" + e + ")");
            }
        }

        internal bool Matches(object o)
        {
            if (o == null)
            {
                return false;
            }
            if (ReferenceEquals(target, o) || (id != null && id.Equals(o)))
            {
                return true;
            }
            // A sequence also answers for the tweens nested in it.
            var s = this as Sequence;
            return s != null && s.items.Exists(i => i.tween != null && i.tween.Matches(o));
        }

        internal void Tick(float dt)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            if (TargetGone)
            {
                Kill();
                return;
            }
            dt *= timeScale;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            if (!started)
            {
                Startup();
            }
            if (active)
            {
                SetElapsed(elapsed + dt);
            }
        }

        internal void Startup()
        {
            started = true;
            OnStartup();
            Fire(onStart);
        }

        // Moves to a time past the delay: renders, fires step/update/complete callbacks, kills on completion.
        internal void SetElapsed(float value)
        {
            float total = loops < 0 ? float.PositiveInfinity : duration * loops;
            value = Math.Max(0f, Math.Min(value, total));
            int newLoops;
            float t;
            if (duration <= 0f)
            {
                newLoops = loops < 0 ? completedLoops + 1 : loops;
                t = 1f;
            }
            else if (value >= total)
            {
                newLoops = loops;
                t = 1f;
            }
            else
            {
                newLoops = (int)(value / duration);
                t = (value - newLoops * duration) / duration;
            }
            elapsed = value;
            if (newLoops < completedLoops)
            {
                completedLoops = newLoops;
                isComplete = false;
            }
            while (completedLoops < newLoops)
            {
                Render(completedLoops, 1f);
                completedLoops++;
                Fire(onStepComplete);
                if (!active)
                {
                    return;
                }
            }
            bool done = loops >= 0 && completedLoops >= loops;
            if (!done)
            {
                Render(completedLoops, t);
            }
            if (done && !isComplete && active)
            {
                isComplete = true;
                if (owner == null)
                {
                    isPlaying = false;
                }
                Fire(onComplete);
                if (autoKill && owner == null)
                {
                    Kill();
                }
            }
        }

        internal void DoComplete(bool withCallbacks)
        {
            if (!active || loops < 0 || owner != null)
            {
                return;
            }
            if (!started)
            {
                delayElapsed = delay;
                Startup();
            }
            muteCallbacks = !withCallbacks;
            SetElapsed(duration * loops);
            muteCallbacks = false;
        }

        internal void GoBack(bool includeDelay)
        {
            elapsed = 0f;
            completedLoops = 0;
            isComplete = false;
            if (includeDelay)
            {
                delayElapsed = 0f;
            }
            if (started)
            {
                muteCallbacks = true;
                Render(0, 0f);
                muteCallbacks = false;
            }
            Rewound();
        }

        internal void Restart(bool includeDelay = true)
        {
            if (!active || owner != null)
            {
                return;
            }
            GoBack(includeDelay);
            isPlaying = true;
        }

        internal void Rewind(bool includeDelay = true)
        {
            if (!active || owner != null)
            {
                return;
            }
            GoBack(includeDelay);
            isPlaying = false;
        }

        internal void Play()
        {
            if (active && !isPlaying && !isComplete)
            {
                isPlaying = true;
            }
        }

        internal void Pause()
        {
            isPlaying = false;
        }

        internal void Kill(bool complete = false)
        {
            if (!active || owner != null)
            {
                return;
            }
            if (complete)
            {
                DoComplete(true);
                if (!active)
                {
                    return;
                }
            }
            Discard();
            Fire(onKill);
        }

        // Ends the tween (and its nested ones) without callbacks.
        internal virtual void Discard()
        {
            active = false;
            isPlaying = false;
        }
    }

    public partial class Tweener : Tween
    {
        // Reads the start values when the tween starts and returns how to apply an eased position (0..1).
        internal Func<Action<float>> startup;
        Action<float> apply;

        internal static Tweener Custom(object target, float duration, Func<Action<float>> startup)
        {
            var t = new Tweener { target = target, duration = duration, startup = startup, ease = DOTween.defaultEaseType };
            DOTween.Register(t);
            return t;
        }

        internal static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance)
        {
            Tweener t = null;
            t = Custom(null, duration, () =>
            {
                T start = getter();
                T end = t.isRelative ? add(start, endValue) : endValue;
                if (t.isSpeedBased)
                {
                    t.duration = t.duration > 0f ? distance(start, end) / t.duration : 0f;
                }
                return f => setter(lerp(start, end, f));
            });
            return t;
        }

        internal override void OnStartup()
        {
            apply = startup();
        }

        internal override void Render(int loop, float t)
        {
            if (apply == null || TargetGone)
            {
                return;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            float f = Evaluate(t);
            if (loopType == LoopType.Incremental)
            {
                f += loop;
            }
            apply(f);
        }
    }

    public sealed partial class Sequence : Tween
    {
        internal sealed partial class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        internal readonly List<Item> items = new List<Item>();
        internal float lastAt;
        int lastLoop = -1;
        float lastT = -1f, callbacksDoneTo = -1f;

        internal static float Span(Tween t)
        {
            return t.delay + t.duration * Math.Max(1, t.loops);
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            // Adds even after the sequence has started, while DOTween logs an error and leaves the
            // sequence unchanged once it is locked at startup.
            if (tween != null)
            {
                DOTween.tweens.Remove(tween);
                tween.owner = this;
                tween.isPlaying = false;
                if (tween.loops < 0)
                {
                    tween.loops = 1;
                }
            }
            var item = new Item { at = at, tween = tween, callback = callback };
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at)
            {
                i--;
            }
            items.Insert(i, item);
            lastAt = at;
            duration = Math.Max(duration, at + (tween != null ? Span(tween) : 0f));
        }

        internal override void Render(int loop, float t)
        {
            bool backLoop = loopType == LoopType.Yoyo && loop % 2 == 1;
            if (backLoop)
            {
                t = 1f - t;
            }
            float time = Evaluate(t) * duration;
            if (loop != lastLoop)
            {
                lastLoop = loop;
                callbacksDoneTo = -1f;
            }
            // Going back renders the later tweens first, so the earliest ones set the values last.
            bool backward = time < lastT;
            lastT = time;
            for (int k = 0; k < items.Count; k++)
            {
                var it = items[backward ? items.Count - 1 - k : k];
                if (it.tween != null)
                {
                    RenderNested(it.tween, time - it.at);
                }
                else if (!backLoop && !muteCallbacks && it.at > callbacksDoneTo && it.at <= time)
                {
                    Fire(it.callback);
                }
                if (!active)
                {
                    return;
                }
            }
            if (!backLoop)
            {
                callbacksDoneTo = Math.Max(callbacksDoneTo, time);
            }
        }

        static void RenderNested(Tween t, float local)
        {
            if (local < 0f && !t.started)
            {
                return;
            }
            local = Math.Max(0f, Math.Min(local, Span(t)));
            if (local == t.lastLocal)
            {
                return;
            }
            t.lastLocal = local;
            float e = local - t.delay;
            if (e < 0f)
            {
                if (!t.started)
                {
                    return;
                }
                e = 0f;
            }
            if (!t.started)
            {
                t.Startup();
            }
            t.SetElapsed(e);
        }

        internal override void Rewound()
        {
            lastLoop = 0;
            callbacksDoneTo = -1f;
        }

        internal override void Discard()
        {
            base.Discard();
            foreach (var i in items)
            {
                if (i.tween != null)
                {
                    i.tween.Discard();
                }
            }
        }
    }
}
