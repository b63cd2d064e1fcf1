/*
 * Wraps a list of skills: each activation picks one, at random or in turn. The pick gets this
 * asset's upgradeIndexes and starts on the owner through NewAttackCoroutine, carrying timesUsed
 * and skillLevel.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skills/MultiSkillSkill", order = 1)]
public class MultiSkillSkill : Skill
{
    [Tooltip("If true, picks a random skill. If false, cycles through skills in order.")]
    public bool random = true;
    public List<Skill> skills = new List<Skill>();
    /// <summary>
    /// The index lives on the asset, so every user of this asset shares one cycle position.
    /// </summary>
    private int currentSkillIndex = 0;

    public override void Activate(SkillActivateInfo info)
    {
        base.Activate(info);
        
        Skill skill;
        if (random)
        {
            skill = skills.GetRandomElement();
        }
        else
        {
            // Cycle through skills in order
            skill = skills[currentSkillIndex];
            // With 3 skills the order runs 0, 1, 2, 0, and so on.
            currentSkillIndex = (currentSkillIndex + 1) % skills.Count;
        }
        
        SkillStruct info_ = new SkillStruct();
        info_.timesUsed = info.timesUsed;
        info_.skillLevel = info.skillLevel;
        info_.skill = skill;
        // This writes onto the chosen skill asset itself, so the value stays after this call.
        info_.skill.upgradeIndexes = upgradeIndexes;
        info.own.StartCoroutine(info.own.NewAttackCoroutine(info_));
    }
}
