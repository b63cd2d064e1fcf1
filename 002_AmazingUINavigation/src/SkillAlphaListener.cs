/*
 * Applies the global skill transparency setting to every renderer under a skill effect. Awake
 * collects all sprite, particle, trail and line renderers in the children, including inactive
 * ones. It subscribes to the SettingsManager's alpha change event and applies the current alpha
 * immediately. OnDestroy unsubscribes, so the settings event does not keep calling a destroyed
 * object. Each later change to the setting calls ChangeAlpha with the new value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class SkillAlphaListener : MonoBehaviour
{
    [Header("Render References")]
    public List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
    public List<ParticleSystem> particleSystems = new List<ParticleSystem>();
    public List<TrailRenderer> trailRenderers = new List<TrailRenderer>();
    public List<LineRenderer> lineRenderers = new List<LineRenderer>();
    
    void Awake()
    {
        // AddRange appends to any entries already set in the Inspector. A renderer listed in both
        // places is simply set twice.
        spriteRenderers.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
        particleSystems.AddRange(GetComponentsInChildren<ParticleSystem>(true));
        trailRenderers.AddRange(GetComponentsInChildren<TrailRenderer>(true));
        lineRenderers.AddRange(GetComponentsInChildren<LineRenderer>(true));
        // Without a SettingsManager instance, the renderers are collected but never faded.
        if (Singleton<SettingsManager>.Instance == null) return;
        Singleton<SettingsManager>.Instance.onChangeSkillsAlpha.AddListener(ChangeAlpha);
        ChangeAlpha(Singleton<SettingsManager>.Instance.SkillsAlpha);
    }

    void OnDestroy()
    {
        if (Singleton<SettingsManager>.Instance == null) return;
        Singleton<SettingsManager>.Instance.onChangeSkillsAlpha.RemoveListener(ChangeAlpha);
    }

    /// <summary>
    /// Sprite, trail and line renderers are faded through their material's "_FullAlphaDissolveFade"
    /// float. Materials without that property are left untouched. Reading .material gives each
    /// renderer its own material instance. Particle systems are faded through their start colour
    /// instead, so the change applies only to particles emitted after this call.
    /// </summary>
    public void ChangeAlpha(float value)
    {
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            if(spriteRenderer == null) continue;
            if (spriteRenderer.material.HasProperty("_FullAlphaDissolveFade"))
            {
                spriteRenderer.material.SetFloat("_FullAlphaDissolveFade", value);    
            }
        }

        foreach (ParticleSystem particleSystem in particleSystems)
        {
            // The main module is a struct view. The start colour must be copied, changed and
            // assigned back for the change to take effect.
            var main = particleSystem.main;
            switch (main.startColor.mode)
            {
                case ParticleSystemGradientMode.RandomColor:
                {
                    ParticleSystem.MinMaxGradient startColor = main.startColor;
                    Gradient start = startColor.gradient;
                    // The alpha keys are replaced with a constant alpha, while the colour keys are
                    // kept. For example, a value of 0.3 gives alpha 0.3 at both gradient ends.
                    start.alphaKeys = new []
                    {
                        new GradientAlphaKey(value, 0f),
                        new GradientAlphaKey(value, 1.0f)
                    };
                    startColor.gradient = start;
                    main.startColor = startColor;
                }
                break;
                case ParticleSystemGradientMode.Color :
                default:
                {
                    // Every mode other than RandomColor takes this path. Assigning a plain Color
                    // leaves the start colour as one constant colour with the new alpha.
                    Color newColor = main.startColor.color;
                    newColor.a = value;
                    main.startColor = newColor;
                }
                break;
            }
        }
        
        foreach (TrailRenderer trailRenderer in trailRenderers)
        {
            if(trailRenderer == null) continue;
            if (trailRenderer.material.HasProperty("_FullAlphaDissolveFade"))
            {
                trailRenderer.material.SetFloat("_FullAlphaDissolveFade", value);    
            }
        }
        
        foreach (LineRenderer lineRenderer in lineRenderers)
        {
            if(lineRenderer == null) continue;
            if (lineRenderer.material.HasProperty("_FullAlphaDissolveFade"))
            {
                lineRenderer.material.SetFloat("_FullAlphaDissolveFade", value);    
            }
        }
    }
}
