/*
 * Spawns a wall of projectiles around a random player. Initialize picks a target through the
 * players manager, hides itself if there is none, moves onto the target and starts the spawn and
 * life coroutines. LateUpdate keeps it on the target's center for followTime seconds.
 * SpawnProjectiles despawns the previous wall and lines wallQuantity projectiles up across a
 * chosen direction, distanceToTarget back from the target. They stay inactive for one frame, then
 * are activated, parented to this object, turned to face the direction and faded in.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class WallOfProjectile : Projectile
{
    public enum TargetType { Player, Enemy, Other }
    public TargetType targetType;

    public int wallQuantity = 5;
    public float spaceBetween = 2;
    public float followTime = 2f;
    public float distanceToTarget = 5f;
    public float projectileAngleOffset = 0;

    public List<Vector3> directionOptions;
    public SkillStruct skillData;

    private List<Projectile> projectiles = new List<Projectile>();

    private Actor target;
    float t;
    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        StopAllCoroutines();
        // Finishes any running tween on the renderer before this reuse.
        rend.DOComplete();

        GetTarget();

        if (target == null)
        {
            gameObject.SetActive(false);
            return;
        }

        transform.position = target.center.position;
        // Resetting t lets LateUpdate follow the new target again for followTime seconds.
        t = 0;
        Debug.Log("SpawnProjectiles");
        StartCoroutine(SpawnProjectiles());
        StartCoroutine(LifeCoroutine());
    }
    private void LateUpdate()
    {
        // After followTime the wall stops following and stays at its last world position.
        if (t > followTime)
            return;
        t += Time.deltaTime;

        transform.position = target.center.position;
    }

    void GetTarget()
    {
        // Skips the lookup when the manager is missing or has no players.
        if (!Singleton<PlayersManager>.Instance || Singleton<PlayersManager>.Instance.playerList.Count < 1)
        {
            return;
        }
        target = Singleton<PlayersManager>.Instance.GetRandomCharacter();
    }

    Vector3 GetDirection()
    {
        // An empty option list falls back to straight down.
        if (directionOptions.Count < 1)
        {
            return Vector2.down;
        }

        return directionOptions.GetRandomElement();
    }

    IEnumerator SpawnProjectiles()
    {
        // Destroi os projéteis antigos
        foreach (var proj in projectiles)
        {
            if (proj == null) continue;
            SimplePool.Despawn(proj.gameObject);
        }
        // A new list holds only this wall's projectiles.
        projectiles = new List<Projectile>();

        Vector3 direction = GetDirection().normalized;
        // Vector2.Perpendicular turns the direction 90 degrees counterclockwise, giving the axis
        // along which the wall is laid out.
        Vector3 perpendicular = Vector2.Perpendicular(direction);

        // OFF: instancia e esconde todos os projéteis antes de ativar
        for (int i = 0; i < wallQuantity; i++)
        {
            // Each projectile starts distanceToTarget back along the direction, so it faces toward
            // the target.
            Vector3 pos = transform.position - direction * distanceToTarget;
            // Offsets are centred on the target. Example: wallQuantity 5 with spaceBetween 2 gives
            // factors 2, 1, 0, -1, -2, which means positions 4, 2, 0, -2, -4 along the
            // perpendicular.
            pos += perpendicular * spaceBetween * (wallQuantity / 2f - i - 0.5f);

            Projectile proj = SpawnProjectile(skillData, pos);
            proj.gameObject.SetActive(false); // mantém invisível até configurar tudo
            projectiles.Add(proj);
        }

        // Aguarda 1 frame para garantir que o defaultOffset foi calculado
        yield return null;

        // ON: ativa e configura cada projétil
        foreach (var proj in projectiles)
        {
            if (proj == null) continue;

            proj.gameObject.SetActive(true);
            // Keeping world positions while parenting lets the projectiles ride along while the
            // wall still follows the target.
            proj.transform.SetParent(transform, true);

            // SignedAngle from up gives the Z angle that points a projectile's up along the
            // direction. Example: right gives -90, before projectileAngleOffset is added.
            proj.transform.localEulerAngles = Vector3.forward *
                (Vector2.SignedAngle(Vector2.up, direction) + projectileAngleOffset);

            // Inicia fade da cor
            SpriteRenderer sr = proj.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // Each projectile fades from transparent to white over 0.2 seconds.
                sr.color = Color.clear;
                sr.DOColor(Color.white, 0.2f);
            }
        }
    }
}
