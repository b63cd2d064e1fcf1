/*
 * Chargeable crystal that fills while at least one player stands in its trigger. Update adds frame
 * time to cd and grows the cooldown ring toward full size. When cd reaches timeToComplete, it
 * fires onFinish once and starts Despawn. Charging effects (particles, looping shake, faster ring
 * spin and brighter color) switch only when the area goes from empty to occupied and back, with
 * onStartCharge and onEndCharge marking each switch. The trigger handlers keep one playerList
 * entry per player even when a player has several colliders.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class ShardEventCrystal : MonoBehaviour
{
    [Header("References")]
    public List<Sprite> cristalSprites = new List<Sprite>();
    /// <summary>
    /// Accumulated charge in seconds. Nothing here lowers it, so progress is kept while the area is
    /// empty and resumes when a player returns.
    /// </summary>
    public float cd;
    public float timeToComplete = 10f;
    /// <summary>
    /// Distinct players currently inside the trigger. RescueShardEvent pauses its own countdown
    /// while this list is non-empty.
    /// </summary>
    public List<Player> playerList = new List<Player>();
    /// <summary>
    /// One entry per entering collider, so a player with several colliders can appear here more
    /// than once.
    /// </summary>
    List<Collider2D> playerColliders = new List<Collider2D>();
    public bool finish;
    public SpriteRenderer cristalDeFora;
    public Transform cristal;
    public ParticleSystem ParticleSystem;
    public Transform circlesAnchor;
    public SpriteRenderer cooldownImage;
    public SpriteRenderer circleDetails;
    public Transform circlesTransform;
    public Color detailsMinColor;
    public Color detailsMaxColor;

    public UnityEvent onFinish;
    public UnityEvent onEndAnimation;
    public UnityEvent onStartCharge;
    public UnityEvent onEndCharge;
    /// <summary>
    /// Makes Despawn run only once, whether it is reached from Update or called from outside.
    /// </summary>
    private bool despawning;
    /// <summary>
    /// Tracks whether charging effects are on, so they start and stop only on transitions and not
    /// every frame.
    /// </summary>
    private bool isEnergizing;

    // Store the shaking tween reference
    private Tween shakeTween;

    // Store the maximum scale vector (for easy synchronization with cd)
    private Vector3 cooldownImageMaxScale;

    /// <summary>
    /// The crystal pops in from zero scale over 0.5 seconds, and the cooldown ring starts empty.
    /// </summary>
    private void Start()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f);

        cd = 0f;
        // Initialize cooldownImage max scale and reset its current scale
        cooldownImageMaxScale = Vector3.one * 9.12f;
        cooldownImage.transform.localScale = Vector3.zero;

        if (circleDetails)
            circleDetails.color = detailsMinColor;
    }

    public void Setup(int element)
    {
        // element is used directly as an index into cristalSprites, so it must be below the list's
        // count.
        cristal.GetComponent<SpriteRenderer>().sprite = cristalSprites[element];
    }

    private void Update()
    {
        // Once finished, Update does nothing more and the Despawn animation takes over.
        if (finish)
            return;

        if (playerList.Count > 0)
        {
            // Increment 'cd' only while players are on the trigger
            cd += Time.deltaTime;

            // Start spin and shake tweens if they are not already active
            if (!isEnergizing)
            {
                isEnergizing = true;

                if (!ParticleSystem.isPlaying)
                    ParticleSystem.Play();

                // The shake loops forever (-1 loops) until it is killed when players leave or in
                // Despawn.
                shakeTween = cristal.DOShakePosition(.2f, .1f, 10, 90, false, true).SetLoops(-1);

                if (circleDetails)
                {
                    circleDetails.DOColor(detailsMaxColor, .1f);
                    // Killing the old rotation first keeps the charging and idle spin loops from
                    // stacking. A full turn takes 10 seconds while charging and 20 seconds when
                    // idle.
                    circleDetails.transform.DOKill();
                    circleDetails.transform.DOLocalRotate(circleDetails.transform.localEulerAngles + Vector3.forward * 360f, 10, RotateMode.FastBeyond360)
                        .SetEase(Ease.Linear).SetLoops(-1);
                }

                onStartCharge?.Invoke();
            }
        }
        else
        {
            // Prevent 'cd' from going below zero
            cd = Mathf.Max(0f, cd);

            // Stop spin and shake tweens if they are active
            if (isEnergizing)
            {
                isEnergizing = false;
                ParticleSystem.Stop();

                if (shakeTween != null && shakeTween.IsActive())
                {
                    shakeTween.Kill();
                    // Killing the shake can leave the crystal offset, so it is put back at its
                    // local origin.
                    cristal.localPosition = Vector3.zero; // Reset position
                }

                if (circleDetails)
                {
                    circleDetails.DOColor(detailsMinColor, .1f);
                    circleDetails.transform.DOKill();
                    circleDetails.transform.DOLocalRotate(circleDetails.transform.localEulerAngles + Vector3.forward * 360f, 20, RotateMode.FastBeyond360)
                        .SetEase(Ease.Linear).SetLoops(-1);
                }


                onEndCharge?.Invoke();
            }
        }

        // Calculate the scale of the cooldown circle and set it according to 'cd'
        float scaleMultiplier = Mathf.Clamp01(cd / timeToComplete);
        // Example: with timeToComplete 10 and cd 4, the multiplier is 0.4 and the ring scale is
        // 9.12 × 0.4 = 3.648 on each axis.
        cooldownImage.transform.localScale = cooldownImageMaxScale * scaleMultiplier;

        // Check if the crystal has finished charging
        if (cd >= timeToComplete && !finish)
        {
            // Listeners run before finish is set and before Despawn begins.
            onFinish?.Invoke();
            finish = true;
            Despawn();
        }
    }

    public void Despawn()
    {
        if (despawning) return;

        despawning = true;

        if (ParticleSystem.isPlaying)
            ParticleSystem.Stop();

        if (shakeTween != null && shakeTween.IsActive())
        {
            shakeTween.Kill();
        }

        // Exit timeline: rings and outer crystal fade over 0.5 seconds, the inner crystal rises
        // 1.5 units over 2 seconds and then fades over 0.2 seconds, and the object is destroyed at
        // 3.5 seconds. RescueShardEvent's 2.7-second wait covers the rise and fade.
        float time = .5f;

        cristalDeFora.DOFade(0f, time);

        foreach (var item in circlesTransform.GetComponentsInChildren<SpriteRenderer>())
        {
            item.DOFade(0f, time).SetEase(Ease.OutCirc);
        }

        cristal.GetComponent<SpriteRenderer>().sortingOrder = 1;

        cristal.DOLocalMove(new Vector3(0, 1.5f, 0f), 2).OnComplete(() =>
        {
            onEndAnimation?.Invoke();
            cristal.GetComponent<SpriteRenderer>().DOFade(0f, .2f);
        });

        // The circles grow by 0.5 on each axis from their current scale.
        circlesAnchor.DOScale(circlesAnchor.transform.localScale + Vector3.one * .5f, time).SetEase(Ease.OutCirc);

        DOVirtual.DelayedCall(3.5f, () =>
        {
            Destroy(gameObject);
        });
    }

    // Handles players entering the crystal area
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Player player = collision.gameObject.GetComponentInParent<Player>();
        // Every collider belonging to a player is recorded, even if the player is already listed.
        if (player != null) playerColliders.Add(collision);

        if (player != null && !playerList.Contains(player))
        {
            playerList.Add(player);
        }
    }

    // Handles players leaving the crystal area
    private void OnTriggerExit2D(Collider2D collision)
    {
        Player player = collision.gameObject.GetComponentInParent<Player>();
        // The collider is dropped whether or not it belongs to a player.
        playerColliders.Remove(collision);

        // The player is removed only when none of their remaining recorded colliders is still
        // inside. Destroyed colliders are skipped by the null check.
        if (player != null && playerList.Contains(player) && !playerColliders.Exists(c => c != null && c.gameObject.GetComponentInParent<Player>() == player))
        {
            playerList.Remove(player);
        }
    }
}
