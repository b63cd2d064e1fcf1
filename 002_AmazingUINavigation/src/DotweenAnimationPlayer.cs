/*
 * Replays every DOTweenAnimation on this object each time it is enabled, and can also fade a
 * CanvasGroup from 0 to 1 over 0.4 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static DG.Tweening.DOTweenAnimation;

public class DotweenAnimationPlayer : MonoBehaviour
{
    [SerializeField] CanvasGroup CanvasGroup;

    public DOTweenAnimation[] animations;

    void Awake()
    {
        animations = GetComponents<DOTweenAnimation>();
    }

    private void OnEnable()
    {
        OnPlay();
    }
    public void OnPlay()
    {
        if (CanvasGroup != null)
        {
            CanvasGroup.alpha = 0;
            CanvasGroup.DOFade(1, 0.4f);
        }

        foreach (var i in animations)
        {
            if(i != null && i.tween != null)
            {
                // With auto-kill off, the tween stays alive after it completes, so DORestart can
                // run it again on the next enable.
                i.tween.SetAutoKill(false);
                i.DORestart();
                i.DOPlay();
            }
        }
    }
}
