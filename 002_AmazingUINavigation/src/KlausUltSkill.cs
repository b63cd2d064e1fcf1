/*
 * After a delay, fires a missile from every enemy that carries a poison marker. The coroutine runs
 * on info.own.GetOwner(). Each missile spawns at the enemy's center, flies along the caster's aim,
 * and takes the marker's stack count as its skill level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZLinq;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skills/KlausUltSkill", order = 1)]
public class KlausUltSkill : Skill
{
    /// <summary>
    /// skill.skill is expected to be a ProjectileSkill whose prefab carries a MissileProjectile.
    /// </summary>
    public SkillStruct skill;
    public float radius = 5f;
    public float activationDelay = 0.5f;
    
    public override void Activate(SkillActivateInfo info)
    {
        info.own.GetOwner().StartCoroutine(DelayedActivation(info));
    }

    private IEnumerator DelayedActivation(SkillActivateInfo info)
    {
        yield return new WaitForSeconds(activationDelay);
        
        // The list is built after the delay, so enemies poisoned during the wait are included.
        // ToList builds a separate list, so the loop doesn't walk GameManager.enemies directly.
        List<Enemy> effectedEnemies = GameManager.Instance.enemies.AsValueEnumerable().Where(enemy => { return enemy.HasTypeMarker(typeof(PoisonMarker)); }).ToList();
        foreach (Enemy enemy in effectedEnemies)
        {
            // The match is on the exact type PoisonMarker, not subclasses, and the entry must be a
            // PoisonMarkerBehaviour; otherwise the enemy is skipped.
            if (enemy.markers.Find(x => { return x.marker.GetType() == typeof(PoisonMarker);}) is PoisonMarkerBehaviour marker)
            {
                ProjectileSkill projectileSkill = skill.skill as ProjectileSkill;

                GameObject projectileObj = SimplePool.Spawn(projectileSkill.projectilePrefab.gameObject, enemy.center.position, projectileSkill.projectilePrefab.transform.rotation);
                MissileProjectile projectile = projectileObj.GetComponent<MissileProjectile>();

                SkillActivateInfo projctileInfo = new SkillActivateInfo
                {
                    own = info.own,
                    dir = info.own.aimDir,
                    attackIndex = 0,
                    skill = skill.skill,
                    skillLevel = marker.currentStacks,
                    quantity = 1
                };

                projectile.Initialize(projctileInfo);
            }
        }
    }
}
