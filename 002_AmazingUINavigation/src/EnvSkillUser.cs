/*
 * Drops a skill on the nearest boss within 20 units, or else on the nearest enemy. When enabled it
 * moves to that target and lets an optional marker follow it for followDuration, then linger for
 * waitDuration. It then spawns newSkill's projectile from the pool at the marker's spot, rescales
 * it, and destroys both the marker and itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnvSkillUser : MonoBehaviour
{
    public GameObject location;
    public float circleRange;
    public SkillStruct newSkill;
    public Vector3 offset;
    public Transform target;
    public float followDuration = 2f;
    public float waitDuration = 1f;
    public int projectileScale = 1;

    private void OnEnable()
    {
        StartCoroutine(LifeCoroutine());
    }

    private IEnumerator LifeCoroutine()
    {
        target = GameManager.Instance.GetNearestBoss(20, transform.position).transform;
        if(target == null)
        {
            // Looks for the nearest enemy only when no boss target was set.
            target = GameManager.Instance.GetNearestEnemy(20, transform.position).transform;
        }
        if(target != null)
        {
            transform.position = target.position;
        }

        GameObject locationInstance = null;

        if (location != null)
        {
            locationInstance = Instantiate(location, transform.position + offset, Quaternion.identity);
            // The marker is told to last followDuration plus waitDuration, 3 seconds with the
            // defaults, which matches the loop and the wait below.
            locationInstance.GetComponent<SkillTargetArea>().Setup(followDuration + waitDuration, 2);

            float followTimer = 0f;

            // The marker tracks the target every frame. If the target is gone, the marker stays
            // where it was last placed.
            while (followTimer < followDuration)
            {
                if (target != null)
                {
                    locationInstance.transform.position = target.position + offset;
                }

                followTimer += Time.deltaTime;
                yield return null;
            }

            yield return new WaitForSeconds(waitDuration);
        }

        // Uses the marker's position, or the offset position when no marker was created.
        Vector3 spawnPosition = locationInstance != null ? locationInstance.transform.position : transform.position + offset;
        Projectile pro = SimplePool.Spawn(newSkill.skill.projectilePrefab.gameObject, spawnPosition, newSkill.skill.projectilePrefab.transform.rotation).GetComponent<Projectile>();
        pro.gameObject.SetActive(true);
        // The projectile gets no owner, a zero direction, the level from newSkill and an empty
        // upgrade list.
        pro.Initialize(new SkillActivateInfo
        {
            own = null,
            dir = new Vector2(0, 0),
            attackIndex = 0,
            skill = newSkill.skill,
            skillLevel = newSkill.skillLevel,
            quantity = 1,
            upgradesIndexes = new List<int>()
        });

        // The scale is set 0.05 s after Initialize, so it replaces whatever scale the projectile
        // had then. projectileScale is an int, so 2 gives a uniform scale of 2.
        yield return new WaitForSeconds(0.05f);
        pro.transform.localScale = Vector3.one * projectileScale;

        if (locationInstance != null)
        {
            Destroy(locationInstance);
        }

        Destroy(gameObject);

    }
}
