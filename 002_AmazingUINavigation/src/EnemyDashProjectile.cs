/*
 * Moves an enemy projectile through a chain of spin-then-dash runs at the nearest player, then a
 * long final dash before returning it to the pool. The dash count is skill.GetTime cast to int, so
 * 3.7 gives 3 dashes. From the second dash on, the direction is re-aimed at the nearest player,
 * and the chain ends early if none is found. The collider is on only while a counted dash moves.
 * onSpin fires before each spin and onLaunch before each move.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EnemyDashProjectile : Projectile
{
    public Actor target;
    public float velocidade = 20f;
    public float overshootDist = 1f;
    public float dashWait = 1f;
    public int quantidade;
    public ParticleSystem hit;
    public FMODUnity.StudioEventEmitter source;

    public UnityEvent onSpin;
    public UnityEvent onLaunch;
    public override void Awake()
    {
        base.Awake();
        source = GetComponent<FMODUnity.StudioEventEmitter>();
    }

    public override void Initialize(SkillActivateInfo info)
    {
        owner = info.own;
        ownerInfo = owner.actorInfo;

        base.Initialize(info);

        quantidade = (int)skill.GetTime(skillLevel);

        // Mostra o projetil aos poucos
        ScaleIn();

        StartCoroutine(DashSequence(info.dir));
    }

    private IEnumerator DashSequence(Vector2 initialDir)
    {
        Vector2 dashDir = initialDir.normalized;

        // Jumps any running tweens on this transform to their end before the sequence takes over.
        transform.DOComplete();

        for (int i = 0; i < quantidade; i++)
        {
            if (i > 0)
            {
                Player player = PlayersManager.Instance.GetNearestPlayer(transform.position);

                if (player == null)
                {
                    break;
                }

                target = player;
                dashDir = ((Vector2)target.transform.position - (Vector2)transform.position).normalized;
            }

            // Rotação
            float targetAngle = Mathf.Atan2(dashDir.y, dashDir.x) * Mathf.Rad2Deg + 1080f;
            onSpin?.Invoke();
            // The 1080 added to the angle gives three extra full spins over dashWait before facing
            // dashDir; facing up gives 90 + 1080 = 1170.
            yield return transform.DORotate(new Vector3(0f, 0f, targetAngle), dashWait, RotateMode.FastBeyond360).SetEase(Ease.OutCubic).WaitForCompletion();

            // Find the dash target position (Always overshoot)
            Vector2 targetPos = (Vector2)transform.position + dashDir * GetDashDistance(i);

            hit.Play();

            source.Play();

            // Enable col
            col.enabled = true;

            // Calculo para definir o tempo baseado na velocidade e não no tempo
            float duration = Vector2.Distance(transform.position, targetPos) / velocidade;

            // Execute dash
            onLaunch?.Invoke();
            // Duration is distance over speed, so a 12-unit dash at the default 20 takes 0.6
            // seconds.
            yield return transform.DOMove(targetPos, duration).SetEase(Ease.Linear).WaitForCompletion();

            // Disable col
            col.enabled = false;
        }

        // Final dash
        // Find the dash target position (Always overshoot)
        Vector2 overShootDir = (Vector2)transform.position + (dashDir) * 40;

        // Execute dash
        float overDuration = Vector2.Distance(transform.position, overShootDir) / velocidade;
        onLaunch?.Invoke();
        // The final run covers 40 units along the last direction, which is 2 seconds at the
        // default speed, with the collider left off.
        yield return transform.DOMove(overShootDir, overDuration).SetEase(Ease.Linear).WaitForCompletion();

        // Wait for the impact to hit
        yield return new WaitForSeconds(0.1f);

        SimplePool.Despawn(gameObject);
    }

    private float GetDashDistance(int dashIndex)
    {
        if (dashIndex == 0)
        {
            // The first dash has no target yet, so it covers overshootDist + 5, which is 6 with
            // the defaults.
            return overshootDist + 5;
        } else if (target != null)
        {
            return Vector2.Distance(transform.position, target.transform.position) + overshootDist;
        }

        return 5;
    }
}
