/*
 * Picks a target point by targetType, scatters it by radius, optionally shows a location object
 * and waits, then spawns skillZ there and destroys itself a frame later. GetPoint rerolls through
 * SetPoint when onGround demands a valid position. SetPoint chooses the base position and adds the
 * random offset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomAroundProjectile : Projectile
{
    [Header("Random Around")]
    public float distance = 100;
    public SkillStruct skillZ;
    public float radius;
    public bool normalized;
    public TargetSelectType targetType;
    public bool focusBoss;
    public GameObject location;
    public float timeToSpawn;
    public bool onGround;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);
        // The point is chosen once, at activation time.
        StartCoroutine(Spawn(info));
    }


    public IEnumerator Spawn(SkillActivateInfo info)
    {
        Vector3 point = GetPoint(info);

        if (location != null)
        {
            //Tiro gizmo
            Instantiate(location, point, location.transform.rotation);
            // The spawn is delayed by timeToSpawn only when a location object is shown.
            yield return new WaitForSeconds(timeToSpawn);
        }

        SpawnProjectile(skillZ, point);

        // Waits one frame after spawning before destroying this object.
        yield return null;

        Destroy(gameObject);
    }

    public Vector3 GetPoint(SkillActivateInfo info)
    {
        Vector3 point = transform.position;

        point = SetPoint(info);

        //if not on Ground
        bool valid = !onGround;
        // When onGround is false the loop is skipped and the first point is used. Otherwise up to
        // 99 more points are drawn until GameManager accepts one; if none is accepted, the last
        // drawn point is returned.
        int maxTryiesCount = 99;
        while (!valid && maxTryiesCount-- > 0)
        {
            point = SetPoint(info);
            valid = Singleton<GameManager>.Instance.IsPositionValid(point);
        }

        return point;
    }

    public Vector3 SetPoint(SkillActivateInfo info)
    {
        Vector3 point = transform.position;
        // A case replaces the base position only when its lookup finds something; otherwise the
        // projectile's own position stays.
        switch (targetType)
        {
            case TargetSelectType.RANDOM_PLAYER:
                if (Singleton<PlayersManager>.Instance && Singleton<PlayersManager>.Instance.playerList != null && Singleton<PlayersManager>.Instance.playerList.Count >= 1)
                {
                    point = Singleton<PlayersManager>.Instance.GetRandomCharacter().transform.position;
                }
                break;
            case TargetSelectType.TARGET_PLAYER:
                Enemy target = info.own as Enemy;
                if (target != null)
                {
                    point = target.player.transform.position;
                }
                break;
            case TargetSelectType.NEAREST_ENEMY:
                // The enemy searches are centred on the owner and limited by distance, so info.own
                // must be set for these cases.
                Enemy e = Singleton<GameManager>.Instance.GetNearestEnemy(distance, info.own.transform.position);
                if (e != null)
                {
                    point = e.transform.position;
                }
                break;
            case TargetSelectType.RANDOM_ENEMY:
                List<Enemy> enemies = Singleton<GameManager>.Instance.GetNearestEnemies(distance, info.own.transform.position);
                if (enemies.Count > 0)
                {
                    point = enemies.GetRandomElement().transform.position;
                    // With focusBoss, a random boss within range replaces the random pick when one
                    // exists.
                    if (focusBoss)
                    {
                        List<Enemy> bosses = enemies.Where(enemy => enemy.boss).ToList();
                        if (bosses.Count > 0)
                        {
                            point = bosses.GetRandomElement().transform.position;
                        }
                    }
                }
                break;
            case TargetSelectType.MAP_CENTER:
                point = Singleton<GameManager>.Instance.currentMap.transform.position;
                break;
            case TargetSelectType.SELF:
                break;
        }
        // insideUnitCircle gives a point within radius, while normalized puts it exactly on the
        // circle, so radius 2 always lands 2 units from the base point.
        return (Vector3)((normalized ? Random.insideUnitCircle.normalized : Random.insideUnitCircle) * radius) + point;
    }
}
