/*
 * Charges a crystal while players stand in its trigger and fires onFinish once the stored time
 * reaches timeToComplete. Trigger enter and exit keep a list of overlapping player colliders and a
 * list of distinct players. A player with several colliders therefore counts as leaving only when
 * none of them remain inside. Update adds time while any player is present, toggles particles,
 * shake and ring rotation when charging starts or stops, scales the progress circle by charge, and
 * despawns after finishing. FinalEvent reads playerList to pause its timer and listens to
 * onFinish.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FinalEventCrystal : MonoBehaviour
{
    /// <summary>
    /// Charge in seconds. It is never reduced, so progress is kept when players leave.
    /// </summary>
    public float cd;
    public List<Player> playerList = new List<Player>();
    List<Collider2D> playerColliders = new List<Collider2D>();
    public float timeToComplete = 10f;
    public bool finish;

    [Header("References")]
    public Transform cristal;
    public ParticleSystem ParticleSystem;
    public Transform circlesAnchor;
    public SpriteRenderer cooldownImage;
    public SpriteRenderer circleDetails;
    public Color detailsMinColor;
    public Color detailsMaxColor;

    public UnityEvent onFinish;
    public UnityEvent onStartCharge;
    public UnityEvent onEndCharge;

    private bool despawning = false;

    private bool isEnergizing = false;
    private Tween shakeTween;

    private Vector3 cooldownImageMaxScale;

    void Start()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f);
        cd = 0;
        // Full-charge size of the progress circle. At half charge (cd 5 of the default 10), the
        // circle is scaled to 4.56.
        cooldownImageMaxScale = Vector3.one * 9.12f;
        cooldownImage.transform.localScale = Vector3.zero;
        if (circleDetails)
        {
            circleDetails.color = detailsMinColor;
        }
    }

    void Update()
    {
        if (finish)
            return;

        if (playerList.Count > 0) // O cristal está sendo energizado
        {
            cd += Time.deltaTime;
            
            if (!isEnergizing)
            {
                isEnergizing = true;
                
                if (!ParticleSystem.isPlaying)
                {
                    ParticleSystem.Play();
                }

                // The endless shake is stored so it can be killed when charging stops or on
                // despawn.
                shakeTween = cristal.DOShakePosition(0.2f, 0.1f, 10, 90, false, true, ShakeRandomnessMode.Full).SetLoops(-1, LoopType.Restart);
                
                if (circleDetails)
                {
                    circleDetails.DOColor(detailsMaxColor, 0.1f); ;
                    // Killing the ring's tweens first stops the previous rotation loop before the
                    // new one starts. The ring turns 360 degrees every 10 seconds while charging
                    // and every 20 seconds when idle.
                    circleDetails.transform.DOKill();
                    circleDetails.transform.DOLocalRotate(circleDetails.transform.localEulerAngles + Vector3.forward * 360f, 10f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
                }

                onStartCharge?.Invoke();
            }
        }
        else // O cristal não está sendo energizado
        {
            cd = Mathf.Max(0, cd);
            if (isEnergizing)
            {
                isEnergizing = false;
                ParticleSystem.Stop();

                if (shakeTween != null && shakeTween.IsActive())
                {
                    shakeTween.Kill();
                    // Snapping back to local zero removes any offset the killed shake left behind.
                    cristal.localPosition = Vector3.zero;
                }

                if (circleDetails)
                {
                    circleDetails.DOColor(detailsMinColor, 0.1f);
                    circleDetails.transform.DOKill();
                    circleDetails.transform.DOLocalRotate(circleDetails.transform.localEulerAngles + Vector3.forward * 360f, 20f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
                }

                onEndCharge?.Invoke();
            }
        }

        float timeValue = Mathf.Clamp01(cd / timeToComplete);
        cooldownImage.transform.localScale = cooldownImageMaxScale * timeValue;
        
        if (cd >= timeToComplete && !finish)
        {
            onFinish?.Invoke();
            // finish is set before Despawn so every later Update returns at once.
            finish = true;
            Despawn();
        }
    }

    public void Despawn()
    {
        // Both Update and FinalEvent call Despawn, so later calls return immediately.
        if (despawning)
            return;

        despawning = true;

        if (ParticleSystem.isPlaying)
            ParticleSystem.Stop();

        if (shakeTween != null && shakeTween.IsActive())
            shakeTween.Kill();

        float duration = 0.5f;

        foreach (var spriteRenderer in transform.GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.DOFade(0, duration).SetEase(Ease.OutCirc);
        }

        circlesAnchor.DOScale(circlesAnchor.transform.localScale + Vector3.one * 0.5f, duration).SetEase(Ease.OutCirc);

        // Destruction is delayed three seconds, well past the half-second fade, using a DOTween
        // delayed call.
        DOVirtual.DelayedCall(3, () =>
        {
            Destroy(gameObject);
        });
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        Player a = collision.gameObject.GetComponentInParent<Player>();
        // Every player collider is recorded, including several from the same player, while
        // playerList holds each player only once.
        if (a != null) playerColliders.Add(collision);

        if (a != null && !playerList.Contains(a))
        {
            playerList.Add(a);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        Player a = collision.gameObject.GetComponentInParent<Player>();
        playerColliders.Remove(collision);

        // A player is removed only when no recorded collider still belongs to it. Destroyed
        // colliders are skipped by the null check.
        if (a != null && playerList.Contains(a) && !playerColliders.Exists(c => c != null && c.gameObject.GetComponentInParent<Player>() == a))
        {
            playerList.Remove(a);
        }
    }
}
