/*
 * Provides the base companion: on Start it picks a player from GetRandomCharacter, initializes
 * status and skills, starts a behavior loop and scales up from zero over 0.5 s. BehaviorLoop runs
 * one awaited sub-routine at a time. It follows the player while farther than followDistance, and
 * otherwise patrols to a point from GerarPosicaoSpawn and pauses there. When the main skill is
 * used, OnUseMainSkillFunc aims at the densest group of nearby enemies, falling back to
 * GetNearestEnemy. It then syncs the first skill's level to currentLevel, which Update derives
 * from the current wave.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using ZLinq;
using DG.Tweening;

public class Companion : Actor
{
    public float followDistance = 2f;

    public float patrolRadius = 2.5f;
    public float patrolTime = 2;
    public float attackRange = 5;

    public CompanionState currentState;

    public Player player;

    public Vector3 targetPoint;

    public Enemy targetEnemy;

    public enum CompanionState { Following, Patrolling, Attacking, SpecialBehavior }
    Coroutine currentRoutine;

    public int levelByWaves;
    public int currentLevel;
    public override void Start()
    {
        base.Start();
        col.enabled = false;
        player = Singleton<PlayersManager>.Instance.GetRandomCharacter();
        status.status.Initialize();
        InitializeSkills();
        StartBehavior();
        OnUseMainSkill.AddListener(OnUseMainSkillFunc);
        Singleton<StatisticsManager>.Instance.statisticsData.companions_quantity++;
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.5f);
    }
    public override void Update()
    {
        base.Update();
        // Atan2 takes x before y, giving the angle clockwise from up, and negating it on Z turns
        // centerRot's up axis onto aimDir. For example, aimDir (1,0) gives 90°, a -90° rotation
        // that points up to the right.
        float angle = Mathf.Atan2(aimDir.x, aimDir.y) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, -angle));
        centerRot.rotation = rotation;
        if (levelByWaves > 0)
            currentLevel = Singleton<GameManager>.Instance.currentWave / levelByWaves;
    }
    public void OnUseMainSkillFunc(SkillStruct skill, Actor act)
    {
        // parâmetros
        float range = attackRange;                    // | attackRange | (definido na classe Companion)
        int sectorTotal = 8;                          // número de setores (360 / 8 = 45°)
        float debugDuration = 1f;                     // tempo visível das linhas/destaque de debug
        bool debug = false;                           // ativa logs e desenhos

        // coleta de colliders em um raio circular (equivalente a SphereCastAll no 3D)
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, range);
        if (debug) Debug.Log($"[Companion2D] OverlapCircleAll retornou {hits.Length} colliders.");

        // acumuladores por setor: contagem e soma de posições (para calcular média)
        int[] sectorCounts = new int[sectorTotal];
        Vector3[] sectorPosSum = new Vector3[sectorTotal];

        // There is no layer mask, so every collider in range is checked. GetComponentInParent also
        // counts child colliders, and an enemy is counted once per collider hit.
        foreach (var h in hits)
        {
            if (h == null) continue;
            Enemy enemy = h.GetComponentInParent<Enemy>();
            if (enemy == null) continue;

            Vector3 toEnemy = enemy.transform.position - transform.position;
            float dist = toEnemy.magnitude;
            if (dist < 0.001f) continue; // posição igual, pula

            // ângulo em 2D: usar atan2(y, x) e normalizar em [0,360]
            Vector3 dir = toEnemy.normalized;
            // Angle is measured counterclockwise from +X and moved into 0–360. For example, an
            // enemy up-left at (-1, 1) gives 135°, sector 3. The modulo wraps an angle that rounds
            // to 360 back to sector 0.
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg; // -180..+180
            if (angle < 0f) angle += 360f; // 0..360

            // índice do setor (0..7)
            int idx = Mathf.FloorToInt(angle / (360f / sectorTotal)) % sectorTotal;

            // acumula
            sectorCounts[idx] += 1;
            // Positions are summed per sector so the winning sector's average position can be
            // aimed at.
            sectorPosSum[idx] += enemy.transform.position;

            if (debug)
            {
                Debug.Log($"[Companion2D] Enemy '{enemy.name}' @ {enemy.transform.position} dist={dist:F2} angle={angle:F1} sector={idx}");
                Debug.DrawLine(transform.position, enemy.transform.position, Color.green, debugDuration);
            }
        }

        // escolhe o setor com mais inimigos
        int bestIdx = -1;
        int bestCount = 0;
        for (int i = 0; i < sectorTotal; i++)
        {
            if (debug) Debug.Log($"[Companion2D] Sector {i}: count={sectorCounts[i]}");
            // Strict greater-than means ties keep the lowest-index sector.
            if (sectorCounts[i] > bestCount)
            {
                bestCount = sectorCounts[i];
                bestIdx = i;
            }
        }

        if (bestIdx != -1 && bestCount > 0)
        {
            // posição média do cluster dentro do melhor setor
            Vector3 averagePos = sectorPosSum[bestIdx] / (float)bestCount;

            // calcula direção de mira
            Vector3 toTargetVec = averagePos - transform.position;
            // Avoids normalizing a near-zero vector. If the average sits on the companion, it
            // falls back to GetNearestEnemy with attackRange.
            if (toTargetVec.sqrMagnitude > 0.0001f)
            {
                Vector3 aiming = toTargetVec.normalized;

                // With debug on, this also creates a marker GameObject at the average position and
                // pauses the editor through Debug.Break.
                if (debug)
                {
                    Debug.Log($"[Companion2D] Best sector {bestIdx} (count={bestCount}). avgPos={averagePos} aiming={aiming}");
                    Debug.DrawLine(transform.position, averagePos, Color.red, debugDuration);
                    var obj = new GameObject("d3ebug");
                    obj.transform.position = averagePos;
                    Debug.Break();
                }
                LookAndAimAt(aiming);
            }
            else
            {
                if (debug) Debug.LogWarning("[Companion2D] averagePos == transform.position -> fallback nearest");
                targetEnemy = Singleton<GameManager>.Instance.GetNearestEnemy(attackRange, transform.position);
                if (targetEnemy != null)
                    LookAndAimAt((targetEnemy.transform.position - transform.position).normalized);
            }
        }
        else
        {
            if (debug) Debug.Log("[Companion2D] Nenhum inimigo detectado -> fallback nearest");
            targetEnemy = Singleton<GameManager>.Instance.GetNearestEnemy(attackRange, transform.position);
            if (targetEnemy != null)
                LookAndAimAt((targetEnemy.transform.position - transform.position).normalized);
        }

        // The first skill's level follows the wave-derived currentLevel only when levelByWaves is
        // positive.
        if (levelByWaves > 0)
            Skills[0].skillLevel = currentLevel;
    }
    // Start da rotina de comportamento
    public virtual void StartBehavior()
    {
        // Stopping the previous loop keeps a single behavior loop per companion.
        if (currentRoutine != null) StopCoroutine(currentRoutine);
        currentRoutine = StartCoroutine(BehaviorLoop());
    }
    // Loop principal de comportamento
    public virtual IEnumerator BehaviorLoop()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            // Se estiver longe do player, segue
            if (Vector3.Distance(player.transform.position, transform.position) > followDistance)
            {
                yield return StartCoroutine(SetStateAndRun(CompanionState.Following, FollowPlayerRoutine()));
            }
            else
            {
                // Alterna entre patrulha e comportamento reativo perto do player
                yield return StartCoroutine(SetStateAndRun(CompanionState.Patrolling, PatrolRoutine()));
            }
            // Guarantees at least one frame between passes, even if the chosen sub-routine ends
            // immediately.
            yield return null;
        }
    }
    public virtual IEnumerator SetStateAndRun(CompanionState newState, IEnumerator routine)
    {
        if (currentState != newState)
        {
            currentState = newState;
        }
        // Runs the routine as a nested coroutine and waits for it, so BehaviorLoop resumes only
        // after it ends.
        yield return StartCoroutine(routine);
    }
    public virtual IEnumerator FollowPlayerRoutine()
    {
        while (Vector3.Distance(player.transform.position, transform.position) > followDistance)
        {
            // While lockMovimentInput or lockAim is set, the last direction is left as it is. The
            // direction is zeroed once the companion is within followDistance.
            if (!lockMovimentInput)
                SetMovingDir((player.transform.position - transform.position).normalized);
            if (!lockAim)
                SetAimDir(movimentDir);
            yield return null;
        }
        SetMovingDir(Vector2.zero);
    }
    public virtual IEnumerator PatrolRoutine()
    {
        // A new patrol point is drawn from GerarPosicaoSpawn with patrolRadius around
        // player.center on each pass.
        targetPoint = Singleton<GameManager>.Instance.GerarPosicaoSpawn(player.actorInfo, patrolRadius, player.center);

        // Se movimenta até o ponto
        while (Vector3.Distance(targetPoint, transform.position) > 0.1f)
        {
            if (!lockMovimentInput)
                SetMovingDir((targetPoint - transform.position).normalized);
            if (!lockAim)
                SetAimDir(movimentDir);
            yield return null;
        }

        // Para por patrolTime segundos
        SetMovingDir(Vector2.zero);
        // The companion stands still for patrolTime seconds before BehaviorLoop decides again.
        yield return new WaitForSeconds(patrolTime);
    }
}
