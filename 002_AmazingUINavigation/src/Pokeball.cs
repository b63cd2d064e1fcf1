/*
 * Animates a captured ball that attaches to target, spirals in to targetPosition and bursts. Start
 * is a coroutine, so target must be set before Start runs. Start drives SpiralMovement through a
 * tweened 0 to 1 value, then fades and punches the ball, applies the effects plus the UI skills
 * setup for Type, plays the hit sound and destroys the object after 0.8 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Pokeball : Item
{
    public PokeballType Type;
    public List<Sprite> sprites = new List<Sprite>();
    public SpriteRenderer Renderer;
    public bool onAir;
    
    [Header("Spiral")]
    public Vector2 targetPosition = Vector2.up * 2f;
    public float duration = 2f;
    public float initialRadius = 5f;
    public float frequency = 10f; 

    public GameObject burstParticlesGroup;
    public TrailRenderer trailRenderer;
    private Vector2 anchorPosition;
    private float initialDistance;

    public override void Awake()
    {
        Renderer = GetComponent<SpriteRenderer>();
        // The enum value is used as an index, so sprites must be ordered to match PokeballType.
        Renderer.sprite = sprites[(int)Type];
    }

    private IEnumerator Start()
    {
        transform.SetParent(target.transform);

        // The anchor is taken in the target's local space after reparenting, so the spiral follows
        // the target as it moves.
        anchorPosition = transform.localPosition;
        initialDistance = Vector2.Distance(anchorPosition, targetPosition);

        trailRenderer.enabled = true;
        burstParticlesGroup.SetActive(false);
        SpiralMovement(0f);
        // The trail is cleared only after the first spiral placement, so it does not draw a streak
        // from the spawn position.
        trailRenderer.Clear();

        yield return DOVirtual.Float(0f, 1f, duration, f => SpiralMovement(f))
            .SetEase(Ease.OutCirc)
            .WaitForCompletion();

        burstParticlesGroup.SetActive(true);

        Renderer = this.GetComponent<SpriteRenderer>();
        // SetUpdate(true) lets the fade run independently of Time.timeScale.
        Renderer.DOFade(0f, 0.2f).SetUpdate(true);
        transform.DOPunchScale(Vector3.one * 1f, 0.25f, 10, 1f);
        ApplyItem();

        Singleton<AudioManager>.Instance.PlaySfx(Sfx.PokeballHit, gameObject);

        trailRenderer.enabled = false;
        yield return new WaitForSeconds(0.8f);
        ODestroy();
    }

    private void SpiralMovement(float t)
    {
        // Multiplying t by 4 means the straight-line part reaches targetPosition at t = 0.25.
        // After that, only the spiral offset moves the ball.
        Vector2 linearPosition = Vector2.Lerp(anchorPosition, targetPosition, Mathf.Clamp01(t * 4f));

        // With frequency 10, the ball makes 10 full orbits as t goes from 0 to 1.
        float angle = 360f * frequency * t;
        Vector2 circleDirection = RotateVector(Vector2.right, angle);
        // The radius shrinks to zero at t = 1 and is scaled by the initial distance divided by 4,
        // clamped to 0.5 to 1. At a distance of 2 the scale is 0.5, so the start radius is 5 × 0.5
        // = 2.5.
        float currentRadius = initialRadius * (1f - t) * Mathf.Clamp(initialDistance / 4f, 0.5f, 1f);
        Vector2 circularOffset = circleDirection * currentRadius;

        transform.localPosition = linearPosition + circularOffset;
        // The sprite spins at twice the orbit angle.
        transform.localEulerAngles = Vector3.forward * angle * 2;
    }

    /// <summary>
    /// Rotates counterclockwise by a angle in degrees. Rotating (1,0) by 90 gives (0,1).
    /// </summary>
    public Vector2 RotateVector(Vector2 v, float a)
    {
        float radians = a * Mathf.Deg2Rad;
        float sin = Mathf.Sin(radians);
        float cos = Mathf.Cos(radians);

        float x = v.x;
        float y = v.y;

        return new Vector2(cos * x - sin * y, sin * x + cos * y);
    }

    /// <summary>
    /// Left empty so the inherited homing movement does not fight the spiral.
    /// </summary>
    public override void Update()
    {
    }

    public override void ApplyItem()
    {
        base.ApplyItem();
        Singleton<UIManager>.Instance.InitializeSkillsUI(Type);
    }
    
    public void ODestroy()
    {
        target = null;
        Destroy(gameObject);
    }
    
    public override bool CanGet()
    {
        return !onAir;
    }
}
