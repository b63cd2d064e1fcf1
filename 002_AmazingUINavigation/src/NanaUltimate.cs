/*
 * Sits on a MissileProjectile and adds a delayed follow-up strike to each effect it applies. Awake
 * subscribes Skill to onApplyEffect. For a living target whose effect isn't already applied, a
 * coroutine waits a random 0.3–0.6 s. It then spawns the projectile of `skill` at the target's
 * center, at the host missile's skill level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NanaUltimate : MonoBehaviour
{
    public MissileProjectile projectile;
    public SkillStruct skill;

    private void Awake()
    {
        projectile = GetComponent<MissileProjectile>();
        projectile.onApplyEffect += Skill;
    }
    
    private void Skill(Actor owner, Actor target, Marker effect, bool already)
    {
        if (target.status.IsDead() || already)
        {
            return;
        }

        // The coroutine runs on the target, so Unity stops it if the target's GameObject is
        // deactivated or destroyed.
        target.StartCoroutine(SkillThunder(owner, target, effect));
    }

    public IEnumerator SkillThunder(Actor owner, Actor target, Marker effect)
    {
        yield return new WaitForSeconds(Random.Range(0.3f, 0.6f));

        ProjectileSkill projectileSkill = skill.skill as ProjectileSkill;

        GameObject projectileObj = SimplePool.Spawn(projectileSkill.projectilePrefab.gameObject, target.center.position, projectileSkill.projectilePrefab.transform.rotation);
        Projectile projectile = projectileObj.GetComponent<Projectile>();

        SkillActivateInfo projctileInfo = new SkillActivateInfo
        {
            own = owner,
            dir = owner.aimDir,
            attackIndex = 0,
            skill = skill.skill,
            skillLevel = this.projectile.skillLevel,
            quantity = 1
        };

        projectile.Initialize(projctileInfo);
    }
}
