/*
 * Runs a homing projectile: Update steers it with forces toward targAct, limits its speed and
 * turns it to face its motion. Initialize resets the pooled instance and starts Life, which
 * shrinks and despawns it after the skill's time, and Chase, which retries finding a target once a
 * second. Each hit calls UpdateTarget to choose a new target.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class HologramProjectile : Projectile
{
    public float velocidadeVolta;
    public float velocidadeRotacao;
    private Vector2 dir;
    private int times;
    
    public float range = 2;
    public Actor targAct;

    public float speedMultiplier = 1f;
    public float minAcceleration = 1f;
    public float maxAcceleration = 5f;
    public float maxSpeed = 5f;
    
    public bool lookAtTarget = true;
    
    private System.Collections.Generic.List<Enemy> enemyList = new();

    private Vector2 movementDir;
    private TrailRenderer[] trailRenderers;
    
    public override void Awake()
    {
        base.Awake();
        trailRenderers = GetComponentsInChildren<TrailRenderer>();
    }

    public void Update()
    {
        // rotaciona
        Vector2 v = rb.linearVelocity;
        if (lookAtTarget && v.sqrMagnitude > 0.01f)
        {
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0f, 0f, angle - 90);
        }

        // The speed is the skill's rolled speed for this frame, not the current velocity. It only
        // sets how strong the force is.
        float speed = skill.GetRandomSpeed(skillLevel);

        if (targAct != null)
        {
            Vector2 targetPos = targAct.center.position;
            movementDir = (targetPos - (Vector2)transform.position).normalized;
            // After its target dies, the projectile keeps the last direction until Chase or a hit
            // finds a new target.
            if (targAct.status.IsDead()) targAct = null;
        }
        
        // Interpola a aceleração com base na velocidade atual (inversamente proporcional)
        var relativeSpeed = 1f - (speed / maxSpeed);
        // For example, speed 1 with maxSpeed 5 gives a t of 0.8, so the acceleration is 1 + 0.8 ×
        // 4 = 4.2. A speed at or above maxSpeed gives minAcceleration.
        float acceleration = Mathf.Lerp(minAcceleration, maxAcceleration, relativeSpeed);
        
        rb.AddForce(movementDir * acceleration * Time.deltaTime * speedMultiplier, ForceMode2D.Force);
        rb.linearVelocity = Vector2.ClampMagnitude(rb.linearVelocity, maxSpeed);
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        movementDir = info.dir;
        // Resetting the target, the hit flag and the collider is needed because pooled instances
        // are launched again.
        targAct = null;
        canHit = true;

        times = (int)info.skill.GetTime(info.skillLevel);

        col.enabled = true;

        foreach (var t in trailRenderers)
            t.emitting = true;

        if (owner is Enemy)
        {
            UpdateTarget();
        }

        // Stopping the old Life and Chase before starting the new ones keeps an earlier launch
        // from despawning this one.
        StopAllCoroutines();

        FadeIn();
        ScaleIn();
        StartCoroutine(Life());
        StartCoroutine(Chase());
    }

    protected IEnumerator Life()
    {
        yield return new WaitForSeconds(skill.GetTime(skillLevel));
        foreach (var renderer in trailRenderers) renderer.emitting = false;
        yield return transform.DOScale(0f, 0.5f).WaitForCompletion();
        SimplePool.Despawn(gameObject);
    }

    protected IEnumerator Chase()
    {
        while (gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(1f);

            if (targAct == null) UpdateTarget();
        }
    }

    public override void OnHit(Actor owner, Actor target, Skill skill, SkillActivateInfo activateInfo)
    {
        // A hit applies no knockback here and only changes the target.
        UpdateTarget();
    }

    public void UpdateTarget()
    {
        if (owner is Player)
        {
            // The search radius here is fixed at 2, whatever the range field holds. When nothing
            // is found, the target stays as it was.
            enemyList = Singleton<GameManager>.Instance.GetNearestEnemies(2, transform.position);
            if (enemyList.Count > 0)
            {
                targAct = enemyList.GetRandomElement();
            }
        }

        if (owner is Enemy enemy)
        {
            targAct = enemy.player;
        }
    }
}
