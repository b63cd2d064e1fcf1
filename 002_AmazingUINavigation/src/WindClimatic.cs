using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class WindClimatic : BaseClimatic
{
    public List<ParticleSystem> chuva = new List<ParticleSystem>();
    public SkillStruct Skill;
    /// <summary>
    /// Index-aligned with chuva; nulls store 0 so indices still match.
    /// </summary>
    private List<float> originalRates = new List<float>(); // Armazenará a taxa de emissão original de cada sistema
    private Transform cameraTransform;
    public override void Start()
    {
        base.Start();


        foreach (var p in chuva)
        {
            if (p != null)
            {
                var emission = p.emission;
                originalRates.Add(emission.rateOverTime.constant);
            }
            else
            {
                originalRates.Add(0);
            }
        }
    }

    public override void Update()
    {
        base.Update();
        // Atualiza a taxa de emissão das partículas com base no estado atual da chuva
        for (int i = 0; i < chuva.Count; i++)
        {
            if (chuva[i] != null)
            {
                var emission = chuva[i].emission;
                // Emission follows strength linearly, e.g. a rate of 50 at strength 0.4 gives 20.
                float newRate = originalRates[i] * eventStrenght;
                emission.rateOverTime = newRate; // Ajusta a taxa de acordo com o valor atual de chuva
            }
        }
    }

    /// <summary>
    /// Wind has no special trigger; it waits one frame and ends.
    /// </summary>
    public override System.Collections.IEnumerator EventSpecialTrigger(float value = 0)
    {
        yield return null;
    }

    public System.Collections.IEnumerator useSkill()
    {
        // Skill.skill must be set; nothing here checks it for null.
        Skill.skill.Activate(new SkillActivateInfo
        {
            own = null,
            dir = Vector2.zero,
            attackIndex = 0,
            skill = Skill.skill,
            skillLevel = Skill.skillLevel,
            quantity = 1
        });
        yield return new WaitForSeconds(1);

    }
}
