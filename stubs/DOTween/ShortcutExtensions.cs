// Stand-in for DOTween's ShortcutExtensions : DO… shortcuts on Transform, Material, AudioSource and any Component; the object is the tween's target.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        // ---- moves ----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position, v => target.position = Snap(v, snapping), endValue, duration).SetTarget(target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.x, x => target.position = Snap(With(target.position, 0, x), snapping), endValue, duration).SetTarget(target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position.y, y => target.position = Snap(With(target.position, 1, y), snapping), endValue, duration).SetTarget(target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration).SetTarget(target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.localPosition.y, y => target.localPosition = Snap(With(target.localPosition, 1, y), snapping), endValue, duration).SetTarget(target);
        }

        // ---- rotation ----
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            Tweener tw = null;
            tw = Tweener.Custom(target, duration, () =>
            {
                Quaternion q0 = local ? target.localRotation : target.rotation;
                Vector3 e0 = local ? target.localEulerAngles : target.eulerAngles;
                if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
                {
                    return f =>
                    {
                        Quaternion add = Quaternion.Euler(endValue * f);
                        Quaternion q = mode == RotateMode.WorldAxisAdd ? add * q0 : q0 * add;
                        if (local)
                        {
                            target.localRotation = q;
                        }
                        else
                        {
                            target.rotation = q;
                        }
                    };
                }
                Vector3 end = tw.isRelative ? e0 + endValue : endValue;
                Vector3 change = end - e0;
                if (mode == RotateMode.Fast)
                {
                    // The shortest way round on each axis.
                    change = new Vector3(DeltaAngle(e0.x, end.x), DeltaAngle(e0.y, end.y), DeltaAngle(e0.z, end.z));
                }
                return f =>
                {
                    Vector3 e = e0 + change * f;
                    if (local)
                    {
                        target.localEulerAngles = e;
                    }
                    else
                    {
                        target.eulerAngles = e;
                    }
                };
            });
            return tw;
        }

        // ---- scale ----
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // ---- punch and shake: decaying oscillations that end where they started ----
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Offset(target, duration, () => target.localScale, v => target.localScale = v, () => PunchCurve(punch, vibrato, elasticity));
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Offset(target, duration, () => target.localPosition, v => target.localPosition = Snap(v, snapping), () => PunchCurve(punch, vibrato, elasticity));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Harmonic)
        {
            return target.DOShakePosition(duration, new Vector3(strength, strength, 0f), vibrato, randomness, snapping, fadeOut, randomnessMode);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Harmonic)
        {
            return Offset(target, duration, () => target.localPosition, v => target.localPosition = Snap(v, snapping),
                () => ShakeCurve(duration, strength, vibrato, randomness, fadeOut, randomnessMode));
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f,
            bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Harmonic)
        {
            return target.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut, randomnessMode);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f,
            bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Harmonic)
        {
            return Offset(target, duration, () => target.localScale, v => target.localScale = v,
                () => ShakeCurve(duration, strength, vibrato, randomness, fadeOut, randomnessMode));
        }

        // Applies start + curve(eased position); the curve is made when the tween starts.
        static Tweener Offset(Transform target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Func<float, Vector3>> makeCurve)
        {
            return Tweener.Custom(target, duration, () =>
            {
                Vector3 start = getter();
                Func<float, Vector3> curve = makeCurve();
                return f => setter(start + curve(f));
            });
        }

        static Func<float, Vector3> PunchCurve(Vector3 punch, int vibrato, float elasticity)
        {
            int swings = Math.Max(1, vibrato);
            return f =>
            {
                if (f <= 0f || f >= 1f)
                {
                    return Vector3.zero;
                }
                float s = (float)Math.Sin(Math.PI * swings * f) * (1f - f);
                return punch * (s < 0f ? s * elasticity : s);
            };
        }

        static Func<float, Vector3> ShakeCurve(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut, ShakeRandomnessMode mode)
        {
            // Random points, each roughly opposite the previous one, joined by straight lines; back to zero at the end.
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var points = new List<Vector3> { Vector3.zero };
            float angle = UnityEngine.Random.Range(0f, 360f);
            float spread = mode == ShakeRandomnessMode.Full ? randomness : randomness / 2f;
            for (int i = 0; i < n; i++)
            {
                float k = fadeOut ? (float)(n - i) / n : 1f;
                double rad = angle * Math.PI / 180.0;
                var dir = new Vector3((float)Math.Cos(rad), (float)Math.Sin(rad), UnityEngine.Random.Range(-1f, 1f));
                points.Add(new Vector3(dir.x * strength.x, dir.y * strength.y, dir.z * strength.z) * k);
                angle += 180f + UnityEngine.Random.Range(-spread, spread);
            }
            points.Add(Vector3.zero);
            return f =>
            {
                float p = Math.Max(0f, Math.Min(f, 1f)) * (points.Count - 1);
                int i = Math.Min((int)p, points.Count - 2);
                return points[i] + (points[i + 1] - points[i]) * (p - i);
            };
        }

        // ---- jumps: a sequence moving to the end value with numJumps arcs of height jumpPower ----
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.position, v => target.position = Snap(v, snapping), endValue, jumpPower, numJumps, duration);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, jumpPower, numJumps, duration);
        }

        static Sequence Jump(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Math.Max(1, numJumps);
            var move = Tweener.Custom(target, duration, () =>
            {
                Vector3 start = getter();
                return f =>
                {
                    float p = f * jumps - (float)Math.Floor(f * jumps);
                    if (f >= 1f)
                    {
                        p = 0f;
                    }
                    setter(start + (endValue - start) * f + Vector3.up * (jumpPower * 4f * p * (1f - p)));
                };
            }).SetEase(Ease.Linear);
            var s = DOTween.Sequence(target).SetEase(DOTween.defaultEaseType);
            s.Append(move);
            return s;
        }

        // ---- spiral around axis (localPosition) ----
        public static Tweener DOSpiral(this Transform target, float duration, Vector3? axis = null, SpiralMode mode = SpiralMode.Expand,
            float speed = 1f, float frequency = 10f, float depth = 0f, bool snapping = false)
        {
            Vector3 ax = (axis ?? Vector3.forward).normalized;
            Vector3 u = Cross(ax, Vector3.up);
            if (u.sqrMagnitude < 0.0001f)
            {
                u = Cross(ax, Vector3.right);
            }
            u = u.normalized;
            Vector3 v = Cross(ax, u);
            return Tweener.Custom(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return f =>
                {
                    float time = f * duration;
                    float radius = speed * (mode == SpiralMode.ExpandThenContract && f > 0.5f ? duration - time : time);
                    float a = frequency * time;
                    Vector3 p = start + (u * (float)Math.Cos(a) + v * (float)Math.Sin(a)) * radius + ax * (depth * f);
                    target.localPosition = Snap(p, snapping);
                };
            });
        }

        // ---- Material ----
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            // This stub does not check that the material has the property. DOTween's DOFloat logs
            // a missing-property warning and returns null in that case.
            return DOTween.To(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration).SetTarget(target);
        }

        // ---- AudioSource ----
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.To(() => target.volume, x => target.volume = x, endValue, duration).SetTarget(target);
        }

        // ---- control of the tweens targeting a component ----
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        public static bool DOIsTweening(this Component target, bool alsoCheckIfPlaying = false)
        {
            return DOTween.IsTweening(target, alsoCheckIfPlaying);
        }

        internal static Vector3 With(Vector3 v, int axis, float value)
        {
            return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        internal static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }
}
