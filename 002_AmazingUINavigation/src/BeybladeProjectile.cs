/*
 * Runs a spinning projectile that steers itself with forces toward a target, bounces off other
 * projectiles of the same kind and off what it hits, and disappears after the skill's lifetime.
 * Initialize resets the pooled instance and starts two coroutines. Life ends the projectile, and
 * Chase retries finding a target once a second. Update turns the facing toward the velocity and
 * pushes the body along movementDir. UpdateTarget picks a random nearby enemy for player-owned
 * projectiles and the player for enemy-owned ones.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Object = System.Object;

public class BeybladeProjectile : Projectile
{
    public float knockbackForce = 5f;
    public float minAcceleration = 1f;
    public float maxAcceleration = 5f;
    public float maxSpeed = 5f;
    
    public bool lookAtTarget = true;
    public float range = 2;

    public bool keepTarget;

    public float speedMultiplier = 1f;

    private System.Collections.Generic.List<Enemy> enemyList = new();
    private Actor targAct;

    private Vector2 movementDir;
    private TrailRenderer[] trailRenderers;

    public UnityEvent onHitEvent;
    
    public override void Awake()
    {
        base.Awake();
        trailRenderers = GetComponentsInChildren<TrailRenderer>();
    }

    private void Update()
    {
        // rotaciona
        Vector2 v = rb.linearVelocity;
        if (lookAtTarget && v.sqrMagnitude > 0.01f)
        {
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
            // The 90-degree offset makes the sprite's up side point along the velocity. Below a
            // squared speed of 0.01 the rotation is kept, to avoid jitter.
            transform.rotation = Quaternion.Euler(0f, 0f, angle - 90);
        }

        // This speed is the skill's rolled speed for this frame, not the body's current velocity.
        float speed = skill.GetRandomSpeed(skillLevel);

        if (targAct != null)
        {
            Vector2 targetPos = targAct.center.position;
            movementDir = (targetPos - (Vector2)transform.position).normalized;
            // A dead target is dropped after the direction is set, so the projectile keeps going
            // the last way it was heading.
            if (targAct.status.IsDead()) targAct = null;
        }
        else if (keepTarget)
        {
            // With keepTarget the projectile looks for a new target every frame. Otherwise only
            // Chase retries, once a second.
            UpdateTarget();
        }

        // Interpola a aceleração com base na velocidade atual (inversamente proporcional)
        var relativeSpeed = 1f - (speed / maxSpeed);
        // Lerp clamps to 0..1. For example, speed 2 with maxSpeed 5 gives 0.6, so the acceleration
        // is 1 + 0.6 × 4 = 3.4. A speed at or above maxSpeed gives minAcceleration.
        float acceleration = Mathf.Lerp(minAcceleration, maxAcceleration, relativeSpeed);
        
        rb.AddForce(movementDir * acceleration * Time.deltaTime * speedMultiplier, ForceMode2D.Force);
        // However strong the force and the impulses, the speed never goes above maxSpeed.
        rb.linearVelocity = Vector2.ClampMagnitude(rb.linearVelocity, maxSpeed);
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        foreach (var t in trailRenderers)
            t.emitting = true;

        movementDir = info.dir;
        // Pooled instances reuse this object, so the target, the hit flag and the collider are
        // reset on every launch.
        targAct = null;
        canHit = true;
        col.enabled = true;
        
        if (owner is Enemy)
        {
            UpdateTarget();
        }

        // Clearing the old coroutines keeps a previous Life or Chase from despawning or steering
        // this new launch.
        StopAllCoroutines();
        
        FadeIn();
        ScaleIn();

        StartCoroutine(Life());
        StartCoroutine(Chase());
    }

    private IEnumerator Life()
    {
        yield return new WaitForSeconds(skill.GetTime(skillLevel));
        foreach (var renderer in trailRenderers) renderer.emitting = false;
        // The trails stop emitting first, so they can finish before the shrink and the despawn.
        yield return transform.DOScale(0f, 0.1f).WaitForCompletion();
        SimplePool.Despawn(gameObject);
    }

    private IEnumerator Chase()
    {
        while (gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(1f);

            if (targAct == null) UpdateTarget();
        }
    }

    public override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        BeybladeProjectile collisionBey = collision.gameObject.GetComponent<BeybladeProjectile>();

        if (collisionBey != null)
        {
            // Aplica força na direção do knockback
            Vector2 knockbackDirection = ((Vector2)transform.position - (Vector2)collision.transform.position).normalized;

            // Aplica a força imediatamente (pode ser com ForceMode2D.Impulse)
            rb.AddForce(knockbackDirection * knockbackForce, ForceMode2D.Impulse);
            onHitEvent?.Invoke();
        }
    }

    public override void OnHit(Actor owner, Actor target, Skill skill, SkillActivateInfo activateInfo)
    {
        // The knockback points away from the target's center, and then a new target is picked.
        Vector2 knockbackDirection = ((Vector2)transform.position - (Vector2)target.center.position).normalized;

        // Aplica a força imediatamente (pode ser com ForceMode2D.Impulse)
        rb.AddForce(knockbackDirection * knockbackForce, ForceMode2D.Impulse);
        onHitEvent?.Invoke();
        UpdateTarget();
    }

    public void UpdateTarget()
    {
        // Player ownership is checked on owner.GetOwner(), but the enemy branch checks owner
        // directly. If no enemy is within range, the current target stays.
        if (owner.GetOwner() is Player)
        {
            enemyList = Singleton<GameManager>.Instance.GetNearestEnemies(range, transform.position);
            if (enemyList.Count > 0)
            {
                targAct = enemyList.GetRandomElement();
            }
        }
        else
        {
            if (owner is Enemy enemy)
            {
                targAct = enemy.player;
            }
        }
    }
}
