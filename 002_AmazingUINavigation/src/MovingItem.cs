/*
 * Wanders an object between random points near a randomly chosen character. Each leg moves at a
 * constant speed, then after waitTime seconds StartMoving picks the next point. Disabling the
 * object kills the current tween.
 */
using DG.Tweening;
using UnityEngine;

public class MovingItem : MonoBehaviour
{
    public float radiusFromPlayer = 3f;
    public float speed = 2f;
    public float waitTime = 2f;
    private Tween moveTween;

    private void OnEnable()
    {
        StartMoving();
    }

    private void OnDisable()
    {
        moveTween?.Kill();
    }

    private void StartMoving()
    {
        Vector3 target = GetPoint();
        float distance = Vector3.Distance(transform.position, target);
        // Duration is derived from distance so the speed stays the same. A 6 unit leg at speed 2
        // takes 3 seconds.
        float duration = distance / speed;

        moveTween = transform.DOMove(target, duration)
            .SetEase(Ease.InOutQuad)
            .OnComplete(() =>
            {
                Invoke(nameof(StartMoving), waitTime);
            });
    }

    public Vector3 GetPoint()
    {
        var player = Singleton<PlayersManager>.Instance.GetRandomCharacter();
        return Singleton<GameManager>.Instance.GetRandomPosition
            (player.transform.position, radiusFromPlayer, true, true);
    }
}
