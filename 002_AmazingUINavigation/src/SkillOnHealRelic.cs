/*
 * On each heal of the owning actor, fires the skill with its level set to the healed amount
 * truncated to an int; a zero heal does nothing.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/SkillOnHealRelic", order = 1)]
public class SkillOnHealRelic : Relic
{
    public SkillStruct skill;

    public override void ApplyRelic(Actor actor)
    {
        actor.onHeal.AddListener(OnGetDamage);
    }

    public void OnGetDamage(float dano, Actor owner)
    {
        if(dano == 0)
        {
            return;
        }

        skill.skillLevel = (int)dano;
        owner.NewAttack(skill, false);
    }
}
