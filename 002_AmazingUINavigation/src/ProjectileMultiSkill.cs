/*
 * Fires several projectiles in one activation, fanned evenly across spreadAngle around the aim;
 * with one projectile the offset is 0, so it flies straight along the aim. Each projectile goes
 * through ProjectileSkill.SpawnProjectile with its own rotated direction.
 */
using UnityEngine;

/// <summary>
/// Fires projectilesPerAttack projectiles at once, fanned evenly over spreadAngle around the aim.
/// </summary>
[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skills/ProjectileMultiSkill", order = 1)]
public class ProjectileMultiSkill : ProjectileSkill
{
    public int projectilesPerAttack = 3;
    public float spreadAngle = 30f;

    /// <summary>
    /// Calls SpecialEffectVisual rather than base.Activate, because ProjectileSkill.Activate would
    /// spawn one more projectile along the unrotated aim.
    /// </summary>
    public override void Activate(SkillActivateInfo info)
    {
        SpecialEffectVisual(info.own);
        Vector2 aim = info.dir;
        for (int i = 0; i < projectilesPerAttack; i++)
        {
            // With 3 projectiles over 30 degrees the offsets are -15, 0 and 15.
            float offset = projectilesPerAttack > 1 ? -spreadAngle / 2 + spreadAngle * i / (projectilesPerAttack - 1) : 0;
            // A fresh info is built for each projectile. dir is not copied, because
            // SpawnProjectile writes the rotated direction into the info it receives.
            SkillActivateInfo projectileInfo = new SkillActivateInfo
            {
                own = info.own,
                ownInfo = info.ownInfo,
                initialDir = info.initialDir,
                attackIndex = info.attackIndex,
                attackTimes = info.attackTimes,
                skill = info.skill,
                upgradesIndexes = info.upgradesIndexes,
                skillLevel = info.skillLevel,
                quantity = info.quantity,
                timesUsed = info.timesUsed
            };
            SpawnProjectile(projectileInfo, Utils.RotateVector(aim, offset, false));
        }
    }
}
