// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions : chained settings, sequence building and control of a tween.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // -1 loops forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        // The duration given is then a speed (units per second).
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t.isSpeedBased = isSpeedBased;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        // true: runs on unscaled time (goes on while Time.timeScale is 0).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.updateType = updateType;
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onPlay = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onRewind = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.duration, t, null);
            return s;
        }

        // At the start of the last tween, interval or callback added.
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s.lastAt, t, null);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Add(atPosition, t, null);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            s.Shift(Sequence.Span(t));
            s.Add(0f, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.lastAt = s.duration;
            s.duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.Shift(interval);
            s.lastAt = 0f;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.duration, null, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.Add(atPosition, null, callback);
            return s;
        }
    }

    public static partial class TweenExtensions
    {
        public static void Play(this Tween t)
        {
            t.Play();
        }

        public static void Pause(this Tween t)
        {
            t.Pause();
        }

        public static void TogglePause(this Tween t)
        {
            if (t.isPlaying)
            {
                t.Pause();
            }
            else
            {
                t.Play();
            }
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            t.Restart(includeDelay);
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            t.Rewind(includeDelay);
        }

        // Sends the tween to its end (not for infinite loops); withCallbacks: a sequence's own callbacks too.
        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            t.DoComplete(withCallbacks);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t.Kill(complete);
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            t.Goto(to, andPlay);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.isPlaying;
        }

        public static bool IsComplete(this Tween t)
        {
            return t.isComplete;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return includeLoops && t.loops > 1 ? t.duration * t.loops : t.duration;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            return includeLoops ? t.elapsed : t.elapsed - t.completedLoops * t.duration;
        }

        public static int Loops(this Tween t)
        {
            return t.loops;
        }

        public static int CompletedLoops(this Tween t)
        {
            return t.completedLoops;
        }

        // A coroutine yielding this waits until the tween completes or is killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWait(t, false);
        }

        public static CustomYieldInstruction WaitForKill(this Tween t)
        {
            return new TweenWait(t, true);
        }
    }

    internal partial class TweenWait : CustomYieldInstruction
    {
        readonly Tween tween;
        readonly bool untilKilled;

        public TweenWait(Tween tween, bool untilKilled)
        {
            this.tween = tween;
            this.untilKilled = untilKilled;
        }

        public override bool keepWaiting
        {
            get { return tween.active && (untilKilled || !tween.isComplete); }
        }
    }
}
