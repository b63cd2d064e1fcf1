/*
 * On each kill reported by the owning player, it rolls chance, provided the damage has an owner
 * and a target. On success it fires one projectile of the skill from the killed target's center,
 * along the damage owner's aim direction, at the skill's level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/SkillOnEnemyDeath", order = 1)]
public class SkillOnEnemyDeath : Relic
{
    public SkillStruct skill;
    Player player;
    [Range(0f, 1f)] public float chance;
    public override void ApplyRelic(Actor actor)
    {
        player = (actor as Player);
        player.OnKill.AddListener(OnKill);
    }

    public void OnKill(DamageInfo damageInfo, Actor actor)
    {
        if(damageInfo.damageOwner.GetOwner() == null)
        {
            return;
        }

        if(damageInfo.target == null)
        {
            return;
        }

        if (Utils.RandomChance(chance))
        {
            // The coroutine runs on the actor passed with the event, which need not be the damage
            // owner.
            actor.StartCoroutine(Skill(damageInfo.damageOwner, damageInfo.target));
        }
    }
    public IEnumerator Skill(Actor owner, Actor target)
    {
        Projectile bullet = SimplePool.Spawn(skill.skill.projectilePrefab.gameObject, target.center.position, skill.skill.projectilePrefab.transform.rotation).GetComponent<Projectile>();
        SkillActivateInfo info = new SkillActivateInfo { own = owner, dir = owner.aimDir, attackIndex = 0, skill = skill.skill, skillLevel = skill.skillLevel, quantity = 1 };

        bullet.Initialize(info);

        yield return null;
    }
}
