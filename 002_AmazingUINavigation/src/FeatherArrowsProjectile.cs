/*
 * Spawns a burst of pooled feather projectiles along a line segment, then returns itself to the
 * pool. Initialize places this object ahead of the owner along the aim direction and starts a
 * coroutine. The coroutine splits the segment from lineStart to lineEnd into equal sections and
 * drops a random number of feathers at random points in each section, pausing briefly after each
 * one. Every feather gets the same skill, owner, level and direction.
 */
using System.Linq;
using UnityEngine;
using System.Collections;

/// <summary>
/// Projectile for a feather arrows skill.
/// </summary>
public class FeatherArrowsProjectile : Projectile
{
    [Header("Spawn Settings")]
    public Transform lineStart;
    public Transform lineEnd;

    public int sections = 5;

    public int minFeathersPerSection = 1;
    public int maxFeathersPerSection = 3;

    public SkillStruct skillZ;
    public Vector3 direction;
    public float spawnDistance; 
    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        direction = info.own.aimDir.normalized;
        
        transform.position = info.own.center.position + direction*spawnDistance;
        StartCoroutine(SpawnFeathers(skillZ));
    }

    private IEnumerator SpawnFeathers(SkillStruct newSkill)
    {
        Vector3 start = lineStart.position;
        Vector3 end = lineEnd.position;

        for (int i = 0; i < sections; i++)
        {
            // With sections = 5 and i = 2, this section spans t from 0.4 to 0.6, so the feathers
            // fill the line in order from start to end.
            float t0 = (float)i / sections;
            float t1 = (float)(i + 1) / sections;

            // The integer Range excludes its upper bound, hence the +1: the defaults give 1 to 3
            // feathers.
            int feathersInSection = UnityEngine.Random.Range(minFeathersPerSection, maxFeathersPerSection + 1);

            for (int j = 0; j < feathersInSection; j++)
            {
                // Tirage t sur la ligne
                float t = UnityEngine.Random.Range(t0, t1);
                Vector3 spawnPos = start + (end - start) * t;

                // Spawn de la plume
                Projectile projectile = SimplePool.Spawn(skillZ.skill.projectilePrefab.gameObject, spawnPos, newSkill.skill.projectilePrefab.transform.rotation).GetComponent<Projectile>();
                newSkill.skill.upgradeIndexes = skill.upgradeIndexes.ToList();
                projectile.Initialize(new SkillActivateInfo()
                {
                    own = owner,
                    ownInfo = owner.actorInfo,
                    dir = new Vector2(direction.x, direction.y),
                    attackIndex = 0,
                    skill = skillZ.skill,
                    skillLevel = activateInfo.skillLevel,
                    quantity = 1
                });
                
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.4f));
            }
        }
        yield return new WaitForSeconds(1);
        SimplePool.Despawn(gameObject);
    }
}
