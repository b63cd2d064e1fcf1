/*
 * Sits on a Projectile and turns a hit, and optionally a lifetime despawn, into a spawn of SkillZ.
 * The new object is placed at the host's position plus dir × offset plus offsetVec. The host is
 * then despawned at once.
 */
using UnityEngine;

public class OnHitSkill : MonoBehaviour
{
    public Projectile projectile;
    public SkillStruct SkillZ;
    public bool despawnOnHit = false;
    public float offset;
    public Vector3 offsetVec;
    public bool skillOnDespawn;

    private void Awake()
    {
        projectile = GetComponent<Projectile>();
        projectile.onHit += Skill;
        projectile.onBeforeLifetimeDespawn += OnBeforeDestroy;
    }

    private void Skill(Actor owner, Actor target, Skill skill, SkillActivateInfo activateInfo)
    {
        // Example: dir (1,0), offset 0.5, offsetVec (0,0.2,0) spawns 0.5 right and 0.2 up.
        projectile.SpawnProjectile(SkillZ, transform.position + (Vector3)activateInfo.dir * offset + offsetVec, projectile.skill.upgradeIndexes);
        // The host is despawned right after every hit's spawn.
        projectile.Despawn(0);
    }

    private void OnBeforeDestroy(SkillActivateInfo info)
    {
        // Without skillOnDespawn, a lifetime expiry spawns nothing.
        if (!skillOnDespawn)
        {
            return;
        }
        projectile.SpawnProjectile(SkillZ, transform.position + (Vector3)info.dir * offset + offsetVec, projectile.skill.upgradeIndexes);
        projectile.Despawn(0);
    }
}
