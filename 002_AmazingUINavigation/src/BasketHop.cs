/*
 * Basket goal for a ball minigame. While a collider tagged QuestItem overlaps it and its parent
 * Basketball reports Landing, the basket scores: it punches the sprite's scale, invokes onPoint,
 * plays particles and despawns the ball.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class BasketHop : MonoBehaviour
{
    public Transform target;
    public SpriteRenderer visuals;
    public ParticleSystem winParticleSystem;
    public UnityEvent onPoint;

    [Header("feedback")]
    public Vector2 feedbackScalePunch;
    public float feedbackDuration;

    private Sequence onHitSequence;

    void Start()
    {
        visuals.transform.localScale = Vector3.one;
        EventPointerArrowSpawner.TrySetup(transform);
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("QuestItem"))
        {
            Basketball ball = collision.GetComponentInParent<Basketball>();
            // Landing is false during the first part of a throw, so a ball passing over the basket
            // on its way up does not score.
            if (!ball.Landing)
                return;
            OnPoint(ball);
        }
    }
    
    void OnPoint(Basketball ball)
    {
        visuals.transform.DOKill();
        visuals.transform.localScale = Vector3.one;
        visuals.transform.DOPunchScale(feedbackScalePunch, feedbackDuration, 10, 1);
        onPoint?.Invoke();
        winParticleSystem.Play();
        ball.Despawn();
    }
}
