// Stand-in for DOTween Pro's DOTweenAnimation : a component keeping a tween's settings that builds the tween on Awake and plays it on request.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public partial class DOTweenAnimation : MonoBehaviour
    {
        public enum DOTweenAnimationType
        {
            None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, AnchorPos, PunchPosition, PunchScale, ShakePosition, ShakeScale
        }

        public DOTweenAnimationType animationType;
        // What is tweened; unset: this object's Transform, or its CanvasGroup/Graphic/SpriteRenderer for Color and Fade.
        public Component target;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isRelative;
        public bool isIndependentUpdate;
        public bool autoPlay = true;
        public bool autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        // Punch/shake: vibrato, and elasticity (punch) or randomness (shake).
        public int optionalInt0 = 10;
        public float optionalFloat0 = 1f;

        public Tween tween;

        void Awake()
        {
            tween = CreateTween();
            if (tween == null)
            {
                return;
            }
            // The custom curve is used only when easeType is Unset. DOTween Pro marks a custom
            // curve with Ease.INTERNAL_Custom and also passes an overshoot/amplitude and a period
            // to SetEase, which this stub has no fields for.
            if (easeCurve != null && easeType == Ease.Unset)
            {
                tween.SetEase(easeCurve);
            }
            else
            {
                tween.SetEase(easeType);
            }
            tween.SetDelay(delay).SetLoops(loops, loopType).SetRelative(isRelative).SetUpdate(isIndependentUpdate).SetAutoKill(autoKill);
            if (!string.IsNullOrEmpty(id))
            {
                tween.SetId(id);
            }
            if (!autoPlay)
            {
                tween.Pause();
            }
        }

        Tween CreateTween()
        {
            Transform tr = target as Transform ?? transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: return tr.DOMove(endValueV3, duration);
                case DOTweenAnimationType.LocalMove: return tr.DOLocalMove(endValueV3, duration);
                case DOTweenAnimationType.Rotate: return tr.DORotate(endValueV3, duration);
                case DOTweenAnimationType.LocalRotate: return tr.DOLocalRotate(endValueV3, duration);
                case DOTweenAnimationType.Scale: return tr.DOScale(endValueV3, duration);
                case DOTweenAnimationType.AnchorPos: return ((RectTransform)tr).DOAnchorPos(endValueV2, duration);
                case DOTweenAnimationType.PunchPosition: return tr.DOPunchPosition(endValueV3, duration, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.PunchScale: return tr.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.ShakePosition: return tr.DOShakePosition(duration, endValueV3, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.ShakeScale: return tr.DOShakeScale(duration, endValueV3, optionalInt0, optionalFloat0);
                case DOTweenAnimationType.Color:
                case DOTweenAnimationType.Fade:
                    return ColorTween(animationType == DOTweenAnimationType.Fade);
            }
            return null;
        }

        Tween ColorTween(bool fade)
        {
            Component c = target != null && !(target is Transform) ? target : null;
            var group = (c ?? GetComponent<CanvasGroup>()) as CanvasGroup;
            if (group != null)
            {
                return group.DOFade(fade ? endValueFloat : endValueColor.a, duration);
            }
            var graphic = (c ?? GetComponent<Graphic>()) as Graphic;
            if (graphic != null)
            {
                return fade ? graphic.DOFade(endValueFloat, duration) : graphic.DOColor(endValueColor, duration);
            }
            var sprite = (c ?? GetComponent<SpriteRenderer>()) as SpriteRenderer;
            if (sprite != null)
            {
                return fade ? sprite.DOFade(endValueFloat, duration) : sprite.DOColor(endValueColor, duration);
            }
            return null;
        }

        public void DOPlay()
        {
            tween?.Play();
        }

        public void DOPause()
        {
            tween?.Pause();
        }

        public void DORestart()
        {
            tween?.Restart();
        }

        public void DORewind()
        {
            tween?.Rewind();
        }

        void OnDestroy()
        {
            tween?.Kill();
        }
    }
}
