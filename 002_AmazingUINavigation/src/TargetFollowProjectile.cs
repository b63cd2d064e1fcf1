/*
 * Homing projectile driven by one coroutine per launch. It flies straight along a jittered
 * direction, then picks a random nearby enemy and steers toward that enemy's last known position.
 * It shrinks and despawns when it comes within hitDistance of that position or when lifeTime runs
 * out. Each frame's speed is baseSpeed times speedCurve sampled on a 0–1 time fraction. Damage is
 * handled separately by the trigger handler, which only hits eligible enemies of another team.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TargetFollowProjectile : Projectile
{
    [Header("Homing Settings")]
    public float searchRange = 10f;
    public float lifeTime = 3f; // tempo máximo para caçar
    [Tooltip("Quanto tempo o míssil voa reto antes de procurar alvo")]
    public float initialStraightTime = 0.3f; // tempo inicial voando reto
    public AnimationCurve speedCurve = AnimationCurve.EaseInOut(0, 0.2f, 1, 1f);
    public float baseSpeed = 5f;
    public float rotateSpeed = 5f;
    public float hitDistance = 0.2f;
    public bool initialColliderState = true;

    private float resizeTime => 0.35f;
    private Transform target;

    private Vector2 lastKnownTargetPos;

    [Header("Back Circle")]
    public SpriteRenderer backCircle;
    public List<Color> backCircleColorOptions;

    public override void Initialize(SkillActivateInfo info)
    {
        // Any running transform tween, such as the shrink from a previous pooled use, is jumped to
        // its end before base setup.
        transform.DOComplete();
        base.Initialize(info);

        StopAllCoroutines();
        FadeIn();
        ScaleIn();
        // The collider starts in the configured state for every reuse.
        col.enabled = initialColliderState;
        if (backCircle && backCircleColorOptions != null && backCircleColorOptions.Count > 0)
            backCircle.color = backCircleColorOptions.GetRandomElement();

        target = null;
        // target is cleared first so a previous launch's enemy is never followed.
        StartCoroutine(ProjectileBehavior(info));
    }

    protected virtual IEnumerator ProjectileBehavior(SkillActivateInfo info)
    {
        float angleRad = skill.randomOffet * Mathf.Deg2Rad;
        // Example: a randomOffet of 30 rotates info.dir by a random angle from -15 to 15 degrees.
        float randomAngle = Random.Range(-angleRad / 2, angleRad / 2);
        float cosA = Mathf.Cos(randomAngle);
        float sinA = Mathf.Sin(randomAngle);

        Vector3 direction = new Vector2(
            info.dir.x * cosA - info.dir.y * sinA,
            info.dir.x * sinA + info.dir.y * cosA
        );

        // This is an aim point 5 units ahead of the owner's owner. Phase two overwrites it in
        // every case.
        lastKnownTargetPos = (Vector2)owner.GetOwner().transform.position + owner.GetOwner().aimDir.normalized * 5f;

        // --- Fase 1: voo reto ---
        float timer = 0f;
        while (timer < initialStraightTime)
        {
            timer += Time.deltaTime;

            // The curve is sampled against lifeTime, not initialStraightTime. With the defaults,
            // the straight phase covers only the first 0.3/3 = 10% of the curve, near its slow
            // start at 0.2.
            float k = speedCurve.Evaluate(timer / lifeTime);
            float currentSpeed = baseSpeed * k;

            transform.position += direction * currentSpeed * Time.deltaTime;

            yield return null;
        }

        // --- Fase 2: busca alvo e curva suave ---
        var e = Singleton<GameManager>.Instance.GetRandomNearestEnemiy(searchRange, owner.GetOwner().transform.position);
        // With no enemy inside searchRange, it heads for a point 3 units along the aim and
        // despawns when it gets there.
        if (e != null)
        {
            target = e.center;
            lastKnownTargetPos = (Vector2)target.position; // posição inicial
        }
        else
        {
            // This fallback point is fixed at search time and does not follow the owner
            // afterwards.
            lastKnownTargetPos = (Vector2)owner.GetOwner().transform.position + owner.GetOwner().aimDir.normalized * 3f;
        }

        float homingTimer = 0f;
        // Steering starts from the straight-flight direction, so the turn toward the target is
        // gradual.
        Vector2 dir = direction; // começa na mesma direção

        // homingTimer starts from zero, so a whole flight can last initialStraightTime plus
        // lifeTime.
        while (homingTimer < lifeTime)
        {
            homingTimer += Time.deltaTime;

            // Atualiza posição do alvo apenas se ainda existir
            if (target != null && target.gameObject.activeInHierarchy)
            {
                // When the target is gone or inactive, the last recorded position stays as the
                // destination, so the projectile still flies there and ends.
                lastKnownTargetPos = (Vector2)target.position;
            }

            Vector2 desiredDir = (lastKnownTargetPos - (Vector2)transform.position).normalized;
            // Lerp by rotateSpeed times deltaTime: with rotateSpeed 5 at 60 fps, each frame moves
            // about 8% of the way toward the desired direction.
            dir = Vector2.Lerp(dir, desiredDir, rotateSpeed * Time.deltaTime);

            float k = speedCurve.Evaluate(homingTimer / lifeTime);
            float currentSpeed = baseSpeed * k;

            transform.position += (Vector3)(dir * currentSpeed * Time.deltaTime);

            // Checa se chegou muito perto do alvo ou da última posição conhecida
            if (Vector2.Distance(transform.position, lastKnownTargetPos) < hitDistance)
            {
                // Arrival shrinks the projectile over resizeTime before returning it to the pool.
                // The coroutine ends here, so the timeout path below does not also run.
                yield return transform.DOScale(0f, resizeTime).WaitForCompletion();
                SimplePool.Despawn(gameObject);
                yield break;
            }

            yield return null;
        }

        // Se o tempo acabar sem chegar no alvo, destrói também
        yield return transform.DOScale(0f, resizeTime).WaitForCompletion();
        // The timeout uses the same shrink-and-despawn, so every flight ends back in the pool.
        SimplePool.Despawn(gameObject);
    }

    /// <summary>
    /// Skips actors that are dead, npc, invulnerable or already damaged. Only actors of a team
    /// other than the owner's are hit.
    /// </summary>
    public override void OnTriggerEnter2D(Collider2D collision)
    {
        if (!canHit)
            return;

        var actor = collision.gameObject.GetComponent<Actor>();

        if (actor == null || hits <= 0)
            return;

        if (actor.status.IsDead()) return;

        if (actor.npc) return;
        if (actor.ivulnerable) return;
        if (actor.damaged) return;

        int targetTeam = actor.team;
        int ownerTeam = owner != null ? owner.team : -1;

        // A projectile without an owner counts as team -1.
        if (targetTeam == ownerTeam)
            return;

        // OnHitCall runs with this launch's skill and activate info before Hit is registered.
        OnHitCall(owner, actor, skill, activateInfo);
        Hit();
    }
}
