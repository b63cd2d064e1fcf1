using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player dash that chains between random nearby enemies for a number of dashes taken from the
/// skill time, then finishes with a long overshoot before returning to the pool.
/// </summary>
public class DashProjectile : Projectile
{
    public Actor target;
    public float velocidade = 20f;
    public float overshootDist = 1f;
    public float range = 100f;
    public float dashWait = 1f;
    public int quantidade;
    public ParticleSystem hit;
    public FMODUnity.StudioEventEmitter source;
    public override void Awake()
    {
        base.Awake();
        source = GetComponent<FMODUnity.StudioEventEmitter>();
    }

    public override void Initialize(SkillActivateInfo info)
    {
        // Owner is set before the base initialize so owner data is ready during it.
        owner = info.own;
        ownerInfo = owner.actorInfo;

        base.Initialize(info);

        // Skill time is reused as the dash count and truncated; 3.7 gives three dashes.
        quantidade = (int)skill.GetTime(skillLevel);

        // Mostra o projetil aos poucos
        ScaleIn();

        StartCoroutine(DashSequence(info.dir));
    }

    private IEnumerator DashSequence(Vector2 initialDir)
    {
        Vector2 dashDir = initialDir.normalized;
        for (int i = 0; i < quantidade; i++)
        {
            if (i > 0)
            {
                // Chaining stops early when no enemy is within range of the owner.
                List<Enemy> possibleEnemies = GameManager.Instance.GetNearestEnemies(range, owner.transform.position);

                // Check if we should stop dashing
                if (possibleEnemies.Count <= 0)
                {
                    // Break out of the loop
                    break;
                }

                target = possibleEnemies.GetRandomElement();
                dashDir = ((Vector2)target.transform.position - (Vector2)transform.position).normalized;
            }

            //  Find the dash target position (Always overshoot)
            Vector2 targetPos = (Vector2)transform.position + dashDir * GetDashDistance(i);

            hit.Play();

            source.Play();

            // Enable col
            col.enabled = true;

            // Calculo para definir o tempo baseado na velocidade e não no tempo
            float duration = Vector2.Distance(transform.position, targetPos) / velocidade;

            // Execute dash
            yield return transform.DOMove(targetPos, duration).SetEase(Ease.Linear).WaitForCompletion();

            // Disable col
            col.enabled = false;            

            // Wait for the impact to hit
            yield return new WaitForSeconds(dashWait);
        }

        // Final dash
        // Find the dash target position (Always overshoot)
        Vector2 overShootDir = (Vector2)transform.position + (dashDir) * 20;

        // Execute dash
        float overDuration = Vector2.Distance(transform.position, overShootDir) / velocidade;
        yield return transform.DOMove(overShootDir, overDuration).SetEase(Ease.Linear).WaitForCompletion(); 

        // Wait for the impact to hit
        yield return new WaitForSeconds(0.1f);

        SimplePool.Despawn(gameObject);
    }

    /// <summary>
    /// First dash uses a fixed 5 units plus overshoot; later ones go past the chosen target by the
    /// overshoot.
    /// </summary>
    private float GetDashDistance(int dashIndex)
    {
        if (dashIndex == 0)
        {
            return overshootDist + 5;
        } else if (target != null)
        {
            return Vector2.Distance(transform.position, target.transform.position) + overshootDist;
        }

        return 5;
    }
}
