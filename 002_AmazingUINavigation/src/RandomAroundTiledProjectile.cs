/*
 * Works like the plain random-around spawner, but snaps each point to a tile grid and reserves the
 * tile in a static list shared by all instances, so instances alive together pick distinct tiles.
 * Spawn draws up to 999 tiled points until one is free and jitters it slightly. It then spawns
 * skillZ after the optional location delay and destroys itself after the skill's level-0 time.
 * OnDisable releases the reserved tile, so the tile stays taken for that whole wait.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomAroundTiledProjectile : Projectile
{
    [Header("Random Around")]
    public float tileSize = 1;
    public float distance = 100;
    public SkillStruct skillZ;
    public float radius;
    public bool normalized;
    public TargetSelectType targetType;
    public GameObject location;
    public float timeToSpawn;
    public bool onGround;
    /// <summary>
    /// The tile this instance reserved, or OFFSCREEN when none was reserved.
    /// </summary>
    Vector2 localTile;

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);
        if (UsedTiles == null)
        {
            UsedTiles = new List<Vector2>();
        }

        StartCoroutine(Spawn(info));
    }

    /// <summary>
    /// Converts to (-100, -100) and serves as the marker for "no reservation".
    /// </summary>
    Vector2 OFFSCREEN = Vector3.one * -100;

    /// <summary>
    /// Static, so reservations are shared by all instances and last until each instance's OnDisable
    /// removes its own.
    /// </summary>
    static List<Vector2> UsedTiles = new List<Vector2>();

    public IEnumerator Spawn(SkillActivateInfo info)
    {
        Vector3 point = localTile = OFFSCREEN;
        var valid = false;
        for (int i = 0; i < 999 && !valid; i++)
        {
            point = TiledPosition(GetPoint(info));

            // A taken tile is rerolled. If all 999 draws collide, the last drawn tile is used
            // without a reservation and localTile stays OFFSCREEN.
            if (UsedTiles.Contains(point))
            {
                continue;
            }
            localTile = point;

            UsedTiles.Add(localTile);
            valid = true;
        }
        // Shifts the point by 1% to 20% of a tile in a random direction, keeping it near the tile
        // centre.
        point += (Vector3)Utils.RotateVector(Vector2.up * tileSize * Random.Range(0.01f, 0.2f), Random.Range(0f, 360f));

        if (location != null)
        {
            //Tiro gizmo
            Instantiate(location, point, location.transform.rotation);
            yield return new WaitForSeconds(timeToSpawn);
        }

        SpawnProjectile(skillZ, point);

        // Staying alive for the skill time keeps the tile reserved until OnDisable runs on
        // destroy.
        yield return new WaitForSeconds(info.skill.GetTime(0));
        Destroy(gameObject);
    }

    public Vector3 GetPoint(SkillActivateInfo info)
    {
        Vector3 point = SetPoint(info);


        //if not on Ground
        bool valid = !onGround;
        int maxTryiesCount = 99;
        // Same reroll rule as the untiled version: skipped unless onGround, with at most 99 extra
        // draws.
        while (!valid && maxTryiesCount-- > 0)
        {
            point = SetPoint(info);
            valid = Singleton<GameManager>.Instance.IsPositionValid(point);
        }

        return point;
    }

    /// <summary>
    /// Rounds to the nearest multiple of tileSize and lowers y by half a tile when the snapped x is
    /// an even number, giving offset columns. With tileSize 1, (2.4, 3.6) becomes (2, 3.5) and
    /// (3.4, 3.6) becomes (3, 4).
    /// </summary>
    private Vector2 TiledPosition(Vector2 position)
    {
        var x = Mathf.RoundToInt(position.x / tileSize) * tileSize;
        var y = Mathf.RoundToInt(position.y / tileSize) * tileSize;

        if (x % 2 == 0) { y = y - tileSize / 2; }
        return new Vector2(x, y);
    }

    public Vector3 SetPoint(SkillActivateInfo info)
    {
        Vector3 point = transform.position;
        switch (targetType)
        {
            case TargetSelectType.RANDOM_PLAYER:
                // Unlike the untiled version, this case needs at least one alive player.
                if (Singleton<PlayersManager>.Instance && Singleton<PlayersManager>.Instance.playerList != null && Singleton<PlayersManager>.Instance.ListAlivePlayers().Count >= 1)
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
                }
                break;
            case TargetSelectType.MAP_CENTER:
                point = Singleton<GameManager>.Instance.currentMap.transform.position;
                break;
            case TargetSelectType.SELF:
                break;
        }
        return (Vector3)((normalized ? Random.insideUnitCircle.normalized : Random.insideUnitCircle) * radius) + point;
    }

    private void OnDisable()
    {
        if (UsedTiles != null && UsedTiles.Contains(localTile))
        {
            UsedTiles.Remove(localTile);
        }
    }
}
