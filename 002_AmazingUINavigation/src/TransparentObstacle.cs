using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fades the sprite while any collider on the watched layers is inside this trigger and restores it
/// once none remain.
/// </summary>
public class TransparentObstacle : MonoBehaviour
{
    [Header("Transparency Settings")]
    public SpriteRenderer treeSprite;      // Assign the sprite for fading
    public float transparentAlpha = 0.5f;  // Transparency level when something is behind
    public float fadeSpeed = 10f;          // Speed of transparency transition

    /// <summary>
    /// 7616 is the sum of 1 &lt;&lt; n for layers 6, 7, 8, 10, 11 and 12, so other layers never
    /// change the count.
    /// </summary>
    private const int layerMaskBits = 7616; // Layers 6, 7, 8, 10, 11 and 12.

    private Color originalColor;
    private Color transparentColor;
    private Color targetColor;

    private int objectsBehind; // Counts objects behind the tree.
    private Collider2D triggerCollider;

    // --- Periodically force a rebuild of the 2D physics collider ---
    [Tooltip("Tempo em segundos para forçar um recalculo do collider.")]
    public float refreshIntervals = 15f;
    private float refreshTimer;

    void Awake()
    {
        if (treeSprite == null)
            treeSprite = GetComponentInParent<SpriteRenderer>();

        originalColor = treeSprite.color;
        transparentColor = new Color(originalColor.r, originalColor.g, originalColor.b, transparentAlpha);
        targetColor = originalColor;

        triggerCollider = GetComponent<Collider2D>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (((1 << collision.gameObject.layer) & layerMaskBits) != 0)
        {
            objectsBehind++;
            // The colour changes only when the count goes from 0 to 1; further entries just add to
            // the count.
            if (objectsBehind == 1)
                targetColor = transparentColor;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (((1 << collision.gameObject.layer) & layerMaskBits) != 0)
        {
            // Clamped at zero because the periodic reset can zero the count while colliders are
            // still inside, and their later exits would otherwise push it below zero.
            objectsBehind = Mathf.Max(0, objectsBehind - 1);
            if (objectsBehind == 0)
                targetColor = originalColor;
        }
    }

    void Update()
    {
        // fade visual
        if (treeSprite.color.a != targetColor.a)
        {
            // Exponential easing that never reaches the target exactly, so this check stays true
            // and Lerp keeps running every frame.
            treeSprite.color = Color.Lerp(
                treeSprite.color,
                targetColor,
                Time.deltaTime * fadeSpeed
            );
        }

        // ------------ forçar recalculo do collider a cada timer ------------
        refreshTimer -= Time.deltaTime;
        if (refreshTimer <= 0f)
        {
            refreshTimer = refreshIntervals;
            ForceRefreshCollider();
        }
    }

    private void ForceRefreshCollider()
    {
        if (triggerCollider == null) return;

        // desliga e re-liga para atualizar a shape no broad phase
        triggerCollider.enabled = false;
        // Turning the collider off and on again triggers exit and then enter callbacks for
        // overlapping colliders, which rebuild the count from scratch.
        triggerCollider.enabled = true;

        // reseta contador e força estado coerente
        objectsBehind = 0;
        // Reset after the toggle and the callbacks it raises; if a collider is still inside, the
        // fade back to opaque holds until its next enter.
        targetColor = originalColor;
    }
}
