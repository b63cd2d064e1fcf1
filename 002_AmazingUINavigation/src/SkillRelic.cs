/*
 * Adds a skill to a player's relic skills: the configured one, or, with getActorSuppSkill, a reset
 * clone of the character's support skill with a multiplicative cooldown modifier of 2. On each use
 * of that skill, its level becomes the current wave divided by levelByWaves, or 0 when that is 0,
 * and the visual spawns. The description is formatted with the skill's base cooldown.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ScriptableObjects/Relics/SkillRelic", order = 1)]
public class SkillRelic : Relic
{
    public SkillStruct skill;
    public bool getActorSuppSkill;
    public int levelByWaves;

    public override void ApplyRelic(Actor actor)
    {
        Player player = (actor as Player);
        if (player == null) { return; }

        actor.ReadActions(OnApplyActions);

        if (getActorSuppSkill)
        {
            skill = ((SkillStruct)player.character.characterSupp.Clone());
            skill.skill.ResetValues();
            skill.skill.nCooldown.AddModifier(2, StackMode.Multiplicative);
            (skill.skill as SupportSkill).cloneSkill = true;
        }
        actor.RelicSkills.Add((SkillStruct)skill.Clone());

        actor.UpdateRelicSkills();
        actor.OnUseSkill.AddListener(OnUseSkill);
        
    }

    public void OnUseSkill(SkillStruct skillStruct, Actor actor)
    {
        if (skill.skill == skillStruct.skill)
        {
            int level = 0;
            if (levelByWaves > 0)
            {
                // Integer division: wave 7 with levelByWaves 3 gives level 2.
                level = GameManager.Instance.currentWave / levelByWaves;
            }
            skillStruct.skillLevel = level;

            SpawnVisual(actor);
        }

        
    }

    public override string GetDescription()
    {
        return string.Format(base.GetDescription(), skill.skill.nCooldown.baseValue);
    }
}
