/*
 * Snow weather that follows the camera. Only when strength changes does it remap the snow and mist
 * particle settings, by interpolating strength between fixed low and high values. A frost overlay
 * fades in over 6 s when strength rises above 0.91 and fades out over 3 s when it drops below.
 * Start disables the object if either particle system is missing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SnowClimatic : BaseClimatic
{
    /// <summary>
    /// A strength of exactly 0.91 triggers neither fade, so the overlay keeps its current state.
    /// </summary>
    private const float BLIZZARD_LIMIT = 0.91f;
    public ParticleSystem snow;
    public ParticleSystem mist;
    public CanvasGroup frostCanvasGroup;

    private float previousStrength;
    private bool showingFrost;
    private Transform cameraTransform;

    /// <summary>
    /// Each mapper is a Lerp clamped to 0..1. For example, SnowRateOverTime(0.5) = 80 + 0.5 × 220 =
    /// 190 per second.
    /// </summary>
    private float SnowSpeedScale(float f) => Mathf.Lerp(0.00f, 0.005f, f);
    private float SnowVelocityXMin(float f) => Mathf.Lerp(1f, 30f, f);
    private float SnowVelocityXMax(float f) => Mathf.Lerp(5f, 50f, f);
    private float SnowVelocityYMin(float f) => Mathf.Lerp(-5f, -20f, f);
    private float SnowVelocityYMax(float f) => Mathf.Lerp(-8f, -50f, f);
    private float SnowRateOverTime(float f) => Mathf.Lerp(80f, 300f, f);
    private float MistStartAlpha(float f) => Mathf.Lerp(20f / 255f, 140f / 255f, f);
    private float MistLinearSpeedMin(float f) => Mathf.Lerp(2.5f, 12f, f);
    private float MistLinearSpeedMax(float f) => Mathf.Lerp(7.5f, 35f, f);
    private float MistRateOverTime(float f) => Mathf.Lerp(5f, 42f, f);

    // Start é executado uma vez no início
    public override void Start()
    {
        if (!snow || !mist)
        {
            gameObject.SetActive(false);
            return;
        }
        base.Start();
        cameraTransform = Camera.main.transform;
        // Because previousStrength starts at 0, a strength of 0 makes Update skip all particle
        // setup, and the systems keep their authored values.
        previousStrength = 0f;
        frostCanvasGroup.alpha = 0f;
        showingFrost = false;
    }

    // Update é executado uma vez por frame
    public override void Update()
    {
        base.Update();

        // Movimenta o efeito para acompanhar a câmera
        Vector2 camPos = cameraTransform.position;
        // Assigning a Vector2 sets z to 0, so the effect takes the camera's x and y but sits at z
        // 0.
        transform.position = camPos;

        // Se a força não mudou, não faz nada
        if (previousStrength == eventStrenght)
            return;

        // Ajusta o velocityScale do render
        snow.GetComponent<ParticleSystemRenderer>().velocityScale = SnowSpeedScale(eventStrenght);

        // Módulo de velocidade
        var velocityModule = snow.velocityOverLifetime;
        velocityModule.x = new ParticleSystem.MinMaxCurve(
            SnowVelocityXMin(eventStrenght),
            SnowVelocityXMax(eventStrenght)
        );
        velocityModule.y = new ParticleSystem.MinMaxCurve(
            SnowVelocityYMin(eventStrenght),
            SnowVelocityYMax(eventStrenght)
        );

        // Módulo de emissão
        var emissionModule = snow.emission;
        emissionModule.rateOverTime = SnowRateOverTime(eventStrenght);

        // Ajusta a cor inicial da névoa
        var mainModule = mist.main;
        // Only the alpha is changed; the start colour's RGB is kept.
        var color = mainModule.startColor.color;
        color.a = MistStartAlpha(eventStrenght);
        mainModule.startColor = color;

        // Ajusta a velocidade linear da névoa
        var mistVelocityModule = mist.velocityOverLifetime;
        mistVelocityModule.x = new ParticleSystem.MinMaxCurve(
            MistLinearSpeedMin(eventStrenght),
            MistLinearSpeedMax(eventStrenght)
        );

        // Ajusta a emissão da névoa
        var mistEmissionModule = mist.emission;
        mistEmissionModule.rateOverTime = MistRateOverTime(eventStrenght);

        // Tratamento do overlay de gelo
        if (!showingFrost && eventStrenght > BLIZZARD_LIMIT)
        {
            showingFrost = true;
            // DOKill(true) completes the running fade first, so a half-done fade jumps to its end
            // value before the new fade starts.
            frostCanvasGroup.DOKill(true);
            frostCanvasGroup.DOFade(1f, 6f).SetEase(Ease.Linear);
        }
        else if (showingFrost && eventStrenght < BLIZZARD_LIMIT)
        {
            showingFrost = false;
            frostCanvasGroup.DOKill(true);
            frostCanvasGroup.DOFade(0f, 3f).SetEase(Ease.Linear);
        }

        // Atualiza o valor anterior
        previousStrength = eventStrenght;
    }
}
