/*
 * Chain-lightning projectile. Initialize picks the first target among enemies within range1 of the
 * owner, favouring the one nearest a point ahead along the aim, and sets the strike count from the
 * skill's time value. Update moves toward the current target. On arrival, GetNextTarget enables
 * the collider briefly to land the strike, then either despawns or picks a random enemy within
 * range2 of the current spot. The collider is off while travelling, so damage lands only at each
 * stop.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class ThunderboltProjectile : Projectile
{
    public Actor target;
    public float velocidade;
    public float range1 = 4.5f;
    public float range2 = 3;
    public float porcentagemInteligencia = 30;
    public int quantidade;
    public ParticleSystem hit;
    float DespawnTime => 0.1f;
    public StudioEventEmitter source;
    public override void Awake()
    {
        base.Awake();
        source = GetComponent<StudioEventEmitter>();
    }

    /// <summary>
    /// The running coroutine is kept so that a new arrival stops it before starting another.
    /// </summary>
    Coroutine nextTarg;

    public void Update()
    {
        if (target == null)
        {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, target.center.position, velocidade * Time.deltaTime);
        // 0.04 is 0.2 squared, so arrival means within 0.2 units. Clearing target stops Update
        // from moving while the coroutine runs.
        if ((transform.position - target.center.position).sqrMagnitude <= 0.04f)
        {
            target = null;
            if (nextTarg != null)
            {
                StopCoroutine(nextTarg);
                nextTarg = null;
            }
            nextTarg = StartCoroutine(GetNextTarget());
        }
    }

    public override void Initialize(SkillActivateInfo info)
    {
        owner = info.own;
        ownerInfo = owner.actorInfo;
        base.Initialize(info);
        ScaleIn();

        List<Enemy> nearest = new();
        nearest = Singleton<GameManager>.Instance.GetNearestEnemies(range1, info.own.center.position);

        // The skill's time value is used as the strike count. Example: 4 strikes the first target,
        // then makes three jumps, because each target taken lowers quantidade and the coroutine
        // ends once it reaches 0.
        quantidade = (int)skill.GetTime(skillLevel);

        // With no enemy in range1, it only plays the sound and despawns after 0.1 seconds.
        if (nearest.Count <= 0)
        {
            source.Play();
            StartCoroutine(Despawn(DespawnTime));
            return;
        }

        rend.color = Color.white;

        col.enabled = false;

        target = nearest[0];

        float minimalDistance = Mathf.Infinity;
        // The preferred point lies half of range1 along info.dir from the owner's center, 2.25
        // units with the default 4.5. nearest[0] is replaced by the enemy closest to that point.
        Vector2 prefDirection = (Vector2)(info.own.center.position) + ((range1 / 2) * info.dir);

        foreach (Enemy e in nearest)
        {
            float dest = Vector2.Distance(e.transform.position, prefDirection);
            if (dest < minimalDistance)
            {
                target = e;
                minimalDistance = dest;
            }
        }
        quantidade--;

    }

    public IEnumerator GetNextTarget()
    {
        hit.Play();
        col.enabled = true;
        source.Play();
        // Strikes can only register during this 0.2-second collider window.
        yield return new WaitForSeconds(0.2f);
        col.enabled = false;
        if (quantidade <= 0)
        {
            target = null;
            yield return new WaitForSeconds(0.15f);
            yield return Despawn(DespawnTime);
            yield break;
        }

        List<Enemy> nearest = new();
        nearest = Singleton<GameManager>.Instance.GetNearestEnemies(range2, transform.position);

        // When no enemy is within range2 of the current spot, the chain ends and the projectile
        // despawns after a short pause.
        if (nearest.Count <= 0)
        {
            yield return new WaitForSeconds(0.15f);
            target = null;
            yield return Despawn(DespawnTime);
            yield break;
        }

        // The pick is uniform among enemies in range, so it can land on the enemy just struck.
        target = nearest[Random.Range(0, nearest.Count)];
        quantidade--;
    }
}
