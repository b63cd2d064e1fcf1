/*
 * A gift box for GiftFindEvent. Setup resets it for a round and marks whether it is the right
 * option. A Player-tagged trigger opens it and reports the outcome through NotifyOpen. The event
 * itself previews boxes, reveals the untouched ones and decides when interaction is on; Setup
 * always leaves interaction off until the event calls SetInteraction(true).
 */
using UnityEngine;
using DG.Tweening;
using FMODUnity;

public class EventGiftBox : MonoBehaviour
{

    [SerializeField] SpriteRenderer rewardRenderer;

    [Header("Particle System")]
    [SerializeField] ParticleSystem highlightPS;
    [SerializeField] ParticleSystem winPS;
    [SerializeField] ParticleSystem losePS;
    [SerializeField] ParticleSystem interactablePS;

    [Header("Audio")]
    [SerializeField] EventReference winSFX;
    [SerializeField] EventReference loseSFX;

    Sprite rewardSprite;
    Collider2D coll2D;
    Animator animator;

    GiftFindEvent baseEvent;

    bool rightOption;
    bool open;

    public void Setup(GiftFindEvent baseEvent, bool rightOption)
    {
        this.baseEvent = baseEvent;
        this.rightOption = rightOption;
        open = false;

        transform.localScale = Vector3.one;
        animator = GetComponent<Animator>();
        animator.SetTrigger("Reset");

        coll2D = GetComponent<Collider2D>();

        SetInteraction(false);

        // The first Setup caches the prefab's reward sprite. Later calls keep that cache even
        // after a wrong-option round has set the sprite to null, so a reused box can show the
        // reward again.
        if (rewardRenderer.sprite != null)
        {
            rewardSprite = rewardRenderer.sprite;
        }

        rewardRenderer.sprite = rightOption ? rewardSprite : null;
    }

    public void SetInteraction(bool value)
    {
        if (coll2D)
        {
            coll2D.enabled = value;
        }

        if (interactablePS)
        {
            interactablePS.gameObject.SetActive(value);
        }
    }

    public void PreviewReward()
    {
        animator.SetTrigger("Prep");
        if (rightOption)
        {
            highlightPS.Play();
        }
    }

    public void OpenBox(bool selected = false)
    {
        // Prevents a second opening, for example a trigger hit followed by the event's reveal pass
        // in the same round. Setup clears the flag.
        if (open)
        {
            return;
        }

        open = true;

        SetInteraction(false);
        animator.SetTrigger("Show");

        // Only a box the player touched plays win or lose particles and sound. Boxes opened by the
        // event's reveal only play the "Show" animation.
        if (!selected)
        {
            return;
        }

        if (rightOption)
        {
            winPS.Play();
            RuntimeManager.PlayOneShot(winSFX);
        }
        else
        {
            losePS.Play();
            RuntimeManager.PlayOneShot(loseSFX);
        }
    }

    void Update()
    {
        // Keeps the box upright while its parent anchor spins.
        transform.eulerAngles = Vector3.zero;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player"))
        {
            return;
        }

        OpenBox(true);

        if(baseEvent != null)
        {
            baseEvent.NotifyOpen(rightOption);
        }
    }

    private void OnDisable()
    {
        SetInteraction(false);
    }
}
