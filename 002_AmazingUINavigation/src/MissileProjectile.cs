using UnityEngine;

/// <summary>
/// Homing missile: launched along the aim at the skill's speed, it turns toward the nearest target
/// of the other side by at most turnSpeed degrees a second, and despawns after the skill's time.
/// </summary>
public class MissileProjectile : Projectile
{
    [Header("Missile")]
    public float searchRange = 10f;
    public float turnSpeed = 360f;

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

    void FixedUpdate()
    {
        if (!canHit || rb == null || activateInfo == null) return;
        if (target == null || !target.gameObject.activeInHierarchy || target.status.IsDead())
        {
            target = FindTarget();
        }
        if (target == null) return;

        Vector2 velocity = rb.linearVelocity != Vector2.zero ? rb.linearVelocity : GetDir().normalized * speed;
        Vector2 toTarget = target.center.position - transform.position;
        float maxTurn = turnSpeed * Time.fixedDeltaTime;
        float turn = Mathf.Clamp(Vector2.SignedAngle(velocity, toTarget), -maxTurn, maxTurn);
        rb.linearVelocity = Utils.RotateVector(velocity.normalized, turn, false) * speed;

        if (skill.alignDirection)
        {
            float angle = Mathf.Atan2(rb.linearVelocity.x, rb.linearVelocity.y) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, -angle + skill.angle);
        }
    }

    /// <summary>
    /// Players' missiles seek the nearest enemy in searchRange, the others the nearest player.
    /// </summary>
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
