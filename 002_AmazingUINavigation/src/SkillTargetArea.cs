using DG.Tweening;
using UnityEngine;

/// <summary>
/// Ground marker of where a skill will land. It pops in at the given scale, its fill grows over
/// the duration, and it returns to the pool when the duration ends.
/// </summary>
public class SkillTargetArea : MonoBehaviour
{
    public Transform fill;
    public float popTime = 0.15f;

    public void Setup(float duration, float scale)
    {
        StopAllCoroutines();
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one * scale, popTime);
        if (fill)
        {
            fill.DOKill();
            fill.localScale = Vector3.zero;
            fill.DOScale(Vector3.one, duration).SetEase(Ease.Linear);
        }
        DOVirtual.DelayedCall(duration, () =>
        {
            if (this != null && gameObject.activeSelf) SimplePool.Despawn(gameObject);
        }).SetId(this);
    }

    void OnDisable()
    {
        DOTween.Kill(this);
    }
}
