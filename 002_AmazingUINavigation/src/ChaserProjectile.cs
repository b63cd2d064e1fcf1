using UnityEngine;

/// <summary>
/// Projectile that keeps chasing: each frame its velocity swings toward the nearest target of the
/// other side by acceleration, at the skill's speed, until the skill's time ends.
/// </summary>
public class ChaserProjectile : Projectile
{
    [Header("Chaser")]
    public float searchRange = 10f;
    public float acceleration = 10f;

    Actor target;
    float speed;

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);
        // Despawn turned the collider off in this pooled object's last life.
        if (col) col.enabled = true;
        target = null;
        speed = skill.GetRandomSpeed(skillLevel);
        if (rb) rb.linearVelocity = GetDir().normalized * speed;
        StartCoroutine(LifeCoroutine());
    }

    void Update()
    {
        if (!canHit || rb == null || activateInfo == null) return;
        if (target == null || !target.gameObject.activeInHierarchy || target.status.IsDead())
        {
            target = FindTarget();
        }
        if (target == null) return;

        Vector2 desired = ((Vector2)(target.center.position - transform.position)).normalized * speed;
        rb.linearVelocity = Vector2.MoveTowards(rb.linearVelocity, desired, acceleration * Time.deltaTime);
    }

    Actor FindTarget()
    {
        if (owner == null) return null;
        if (owner.team == 0)
        {
            return Singleton<GameManager>.Instance != null ? Singleton<GameManager>.Instance.GetNearestEnemy(searchRange, transform.position) : null;
        }
        return Singleton<PlayersManager>.Instance != null ? Singleton<PlayersManager>.Instance.GetNearestPlayer(transform.position) : null;
    }
}
