/*
 * Turret that, once initialized, runs its life coroutine alongside an endless firing loop. Every
 * skillZ cooldown, it fires one skillZ projectile from its position plus offset. The shot goes
 * toward the nearest enemy within 10 units, or in a random unit direction when there is none. Each
 * shot copies this turret's upgrade indexes onto skillZ's skill and passes the turret's owner and
 * activation level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretProjectile : Projectile
{
    public SkillStruct skillZ;
    public Vector3 offset;

    public override void Awake()
    {
        base.Awake();
    }
    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        rend.color = Color.white;

        StartCoroutine(SpawnTurretProjectile(skillZ));
        StartCoroutine(LifeCoroutine());
    }

    public IEnumerator SpawnTurretProjectile(SkillStruct newSkill)
    {
        // The loop has no exit of its own; it stops only when this object's coroutines stop.
        while (true)
        {
            // The cooldown is read on every pass, so a changed value applies from the next wait.
            yield return new WaitForSeconds(newSkill.skill.nCooldown.Value);
            List<Enemy> nearest = new();
            Vector2 direction = owner.aimDir.normalized;
            nearest = Singleton<GameManager>.Instance.GetNearestEnemies(10, transform.position);
            if (nearest.Count > 0)
            {
                direction = (nearest[0].transform.position - transform.position).normalized;
            }
            else
            {
                direction = Random.insideUnitCircle.normalized;
            }

            var newProj = SimplePool.Spawn(newSkill.skill.projectilePrefab.gameObject, transform.position + offset, newSkill.skill.projectilePrefab.transform.rotation).GetComponent<Projectile>();
            // A new list is built from this skill's indexes, so the shared skill does not hold the
            // turret's own list.
            newSkill.skill.upgradeIndexes = new List<int>(skill.upgradeIndexes);
            newProj.Initialize(new SkillActivateInfo { own = owner, ownInfo = owner.actorInfo, dir = direction, attackIndex = 0, skill = newSkill.skill, skillLevel = activateInfo.skillLevel, quantity = 1 });
        }
    }
}
