/*
 * Makes an actor fire the skill whenever its status reports damage; the actor passed by the event
 * does the attacking, not the stored field.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/SkillOnDamageRelic", order = 1)]
public class SkillOnDamageRelic : Relic
{
    public SkillStruct skill;

    Actor actor;
    public override void ApplyRelic(Actor actor)
    {
        this.actor = actor;
        actor.status.onGetDamage.AddListener(OnGetDamage);
    }

    public void OnGetDamage(float dano, Actor actor)
    {
        actor.NewAttack(skill, false);
    }
}
