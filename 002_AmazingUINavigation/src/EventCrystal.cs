/*
 * A crystal that charges while at least one player stands in its trigger. cd grows with frame
 * time, the cooldown sprite shrinks from scale 2 toward 0, and the crystal shakes and emits
 * particles. When all players leave, the effects stop but cd is kept. Once cd reaches
 * timeToComplete, onFinish fires once and the crystal scales out and destroys itself.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EventCrystal : MonoBehaviour
{
    public Transform cristal;
    public float timeToComplete = 10f;
    public ParticleSystem ParticleSystem;
    public List<Player> playerList = new List<Player>();
    List<Collider2D> playerColliders = new List<Collider2D>();
    public SpriteRenderer cooldownImage;
    public float cd;
    public UnityEngine.Events.UnityEvent onFinish;
    public bool finish;

    private bool despawning;

    private bool isEnergizing;
    private Tween shakeTween;

    void Start()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f);
        cd = 0f;
    }

    void Update()
    {
        if (finish) return;

        if (playerList.Count > 0)
        {
            cd += Time.deltaTime;
            // With timeToComplete 10 and cd 5, the scale is 2 × (1 − 0.5) = 1.
            cooldownImage.transform.localScale = Vector3.one * 2f * (1f - cd / timeToComplete);

            if (!isEnergizing)
            {
                isEnergizing = true;
                if (!ParticleSystem.isPlaying) ParticleSystem.Play();

                // The endlessly looping shake is stored so it can be killed when players leave or
                // on despawn.
                shakeTween = cristal
                    .DOShakePosition(
                        duration: 0.2f,
                        strength: 0.1f,
                        vibrato: 10,
                        randomness: 90f,
                        snapping: false,
                        fadeOut: true
                    )
                    .SetLoops(-1, LoopType.Restart);
            }
        }
        else
        {
            if (isEnergizing)
            {
                isEnergizing = false;
                ParticleSystem.Stop();
                if (shakeTween != null && shakeTween.IsActive())
                {
                    shakeTween.Kill();
                    // A killed shake can leave the crystal offset, so its local position is reset.
                    cristal.localPosition = Vector3.zero;
                }
            }
        }

        if (cd >= timeToComplete && !finish)
        {
            onFinish?.Invoke();
            finish = true;
            Despawn();
        }


    }

    public void Despawn()
    {
        // Despawn is public and is also called on finish, so this flag stops a second scale-out.
        if (despawning) return;
        despawning = true;

        if (ParticleSystem.isPlaying)
            ParticleSystem.Stop();

        if (shakeTween != null && shakeTween.IsActive())
        {
            shakeTween.Kill();
        }

        transform.DOScale(Vector3.zero, 0.5f).OnComplete(() => { Destroy(gameObject); });
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        var trigger = collision.gameObject.GetComponent<Player>();
        // Every collider is recorded, including several from one player, so that player counts as
        // present while any of them touches.
        if (trigger != null) playerColliders.Add(collision);
        if (trigger != null && !playerList.Contains(trigger))
        {
            playerList.Add(trigger);
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        var trigger = collision.gameObject.GetComponent<Player>();
        playerColliders.Remove(collision);
        // The player is removed only when none of the remaining tracked colliders belongs to it.
        if (trigger != null && playerList.Contains(trigger) && !playerColliders.Exists(c => c != null && c.gameObject.GetComponent<Player>() == trigger))
        {
            playerList.Remove(trigger);
        }

    }
}
