using System.Collections;
using Skills;
using UnityEngine;

public class ZigZagMoviment : Moviment
{
    public float zigzagFrequency = 5f;
    public float zigzagAmplitude = 1f;
    public Actor actor;
    public Enemy enemy;

    public int initialSign = 1;

    public float variation = 1f;
    public float distanceApproachRatio = 0f; // a serem definidos nos prefabs
    public float minDistance = 0f;           // distância mínima desejada (parar de aproximar)

    // Atenuação lateral perto do player (zigue-zague)
    public float reduceLateralBelowDistance = 2f; // começa a atenuar quando dist < esse valor
    public float minLateralMultiplier = 0.3f;     // multiplicador de amplitude mínimo próximo ao player

    void Awake()
    {
        this.actor = GetComponent<Actor>();
        this.enemy = GetComponent<Enemy>();
        // Random initial side so enemies do not all swing the same way.
        initialSign = RandomUtils.ExBool(0.5f) ? 1 : -1;
    }
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        while (true)
        {
            // Every second the zigzag amplitude is rescaled by a random factor between 0.8 and
            // 1.5.
            variation = Random.Range(.8f, 1.5f);
            yield return new WaitForSeconds(1);
        }
    }
    void Update()
    {
        MovimentUpdate();
    }

    public void MovimentUpdate()
    {
        var velocidadeAtual = actor.status.GetSpeed();

        Vector2 forwardDir = actor.movimentDir.normalized;
        Vector2 lateralDir = Vector2.Perpendicular(forwardDir);
        if (actor.lockMovimentInput)
        {
            return;
        }
        if (actor.CanMove())
        {
            // Distância até o player (usa componentes se existirem)
            float distToPlayer = float.MaxValue;
            // Without an enemy or player the distance stays at float.MaxValue, which disables both
            // lateral attenuation and approach.
            if (enemy && enemy.player)
            {
                distToPlayer = Vector2.Distance(enemy.center.gameObject.transform.position, enemy.player.center.gameObject.transform.position);
            }

            // 1) Atenuação da componente lateral (zig-zag) quando próximo ao player
            float lateralMultiplier = 1f;
            if (reduceLateralBelowDistance > 0f && distToPlayer < reduceLateralBelowDistance)
            {
                // t = 0 (colado no player) .. 1 (no threshold)
                float t = distToPlayer / reduceLateralBelowDistance;
                // E.g. threshold 2 and distance 1 gives t 0.5, so the multiplier is halfway
                // between 0.3 and 1, 0.65.
                lateralMultiplier = Mathf.Lerp(minLateralMultiplier, 1f, t);
            }

            // Sine uses global Time.time, so enemies with the same frequency swing in phase apart
            // from initialSign.
            Vector2 zigzag = lateralDir * Mathf.Sin(Time.time * zigzagFrequency) * zigzagAmplitude * initialSign * variation * lateralMultiplier;

            // 2) Aproximação enquanto acima de minDistance
            Vector2 approachVector = Vector2.zero;
            if (distanceApproachRatio > 0f && enemy && enemy.player && distToPlayer > minDistance)
            {
                // distância acima da mínima
                float overshoot = distToPlayer - minDistance;
                // Extra push grows linearly with distance beyond minDistance, e.g. 3 units past it
                // with ratio 0.5 adds 1.5 times the move direction.
                approachVector += enemy.movimentDir * overshoot * distanceApproachRatio;
            }
            // The combined vector is not normalised, so approach and zigzag both add to the base
            // speed.
            actor.SetVelocity((forwardDir + approachVector + zigzag) * velocidadeAtual);
        }
        else
        {
            actor.LockRigidbody();

        }
    }
}
