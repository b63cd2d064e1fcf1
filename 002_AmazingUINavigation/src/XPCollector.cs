/*
 * A companion that gathers nearby XP pickups, holds up to maxXPStorage of them hidden, and
 * releases them toward the player once close. Each BehaviorLoop pass collects the nearest XP if
 * there is room, otherwise it follows or patrols based on distance to the player. xpGive keeps a
 * second hand-over from starting while one runs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using TMPro;
using Skills;
using ZLinq;

public class XPCollector : Companion
{
    public float collectRange = 5f;
    public int maxXPStorage = 5;
    public float giveXPRange = 2f;
    public TextMeshProUGUI xpText;
    private List<EffectItem> storedXP = new List<EffectItem>();
    private EffectItem targetXP;

    Coroutine xpGive;

    public override void Start()
    {
        base.Start();
        // LightUpdate runs at once and then every second, so the hand-over range is checked once
        // per second rather than every frame.
        InvokeRepeating("LightUpdate",0,1);
    }

    public void LightUpdate()
    {
        if (storedXP.Count > 0)
        {

            if (Vector3.Distance(player.transform.position, this.transform.position) <= giveXPRange)
            {
                if (xpGive == null)
                {
                    xpGive = StartCoroutine(GiveXPToPlayer());
                }
            }
        }
    }
    public override IEnumerator BehaviorLoop()
    {
        yield return new WaitForSeconds(1);
        while (true)
        {
            if (storedXP.Count < maxXPStorage)
            {
                targetXP = FindNearbyXP();
                if (targetXP != null)
                {
                    // continue skips the follow or patrol step, so the next pass looks for more XP
                    // right after a collection.
                    yield return StartCoroutine(SetStateAndRun(CompanionState.SpecialBehavior, CollectXPRoutine()));
                    continue;
                }
            }
            else
            {
                xpText.text = storedXP.Count.ToString();
            }
            if (Vector3.Distance(player.transform.position, transform.position) > followDistance)
            {
                yield return StartCoroutine(SetStateAndRun(CompanionState.Following, FollowPlayerRoutine()));
            }
            else
            {
                yield return StartCoroutine(SetStateAndRun(CompanionState.Patrolling, PatrolRoutine()));
            }

            yield return null;
        }
    }

    private EffectItem FindNearbyXP()
    {
        Vector3 origin = transform.position;
        // Looks only on the player's xpLayer and keeps active XP items. It sorts by squared
        // distance, which gives the same order as true distance.
        var xps = Physics2D.OverlapCircleAll(origin, collectRange, (int)Singleton<GameManager>.Instance.player.xpLayer)
            .AsValueEnumerable()
            .Select(c => c.GetComponent<EffectItem>())
            .Where(e => e != null && e.IsXp() && e.gameObject.activeSelf)
            .OrderBy(e => Vector3.SqrMagnitude(e.transform.position - origin))
            .ToList();

        return xps.Count > 0 ? xps[0] : null;
    }

    private IEnumerator CollectXPRoutine()
    {
        if (targetXP == null) yield break;

        // Posição do XP pendente de coleta
        var targetPoint = targetXP.transform.position;

        // The point is fixed at the start, so if the item moves, the companion still walks to
        // where it was.
        while (Vector3.Distance(transform.position, targetPoint) > 0.1f)
        {
            if (!lockMovimentInput)
            {
                SetMovingDir((targetPoint - transform.position).normalized);
            }
            if (!lockAim)
            {
                SetAimDir(movimentDir);
            }
            yield return null;
        }

        SetMovingDir(Vector2.zero);
        

        // Armazena e desativa o XP coletado
        if (targetXP != null && targetXP.gameObject.activeSelf)
        {
            // The activeSelf check skips an item that became inactive while the companion walked
            // to it.
            storedXP.Add(targetXP);
            targetXP.gameObject.SetActive(false);
            targetXP = null;
            xpText.text = storedXP.Count.ToString();
            xpText.color = storedXP.Count < maxXPStorage ? Color.white : Color.yellow;
        }
    }

    private IEnumerator GiveXPToPlayer()
    {
        while (storedXP.Count > 0)
        {
            var xp = storedXP[0];
            // Items leave in the order they were stored, one every 0.05 seconds; five stored items
            // take about a quarter second.
            storedXP.RemoveAt(0);

            xp.transform.position = transform.position;
            xp.target = player;
            xp.gameObject.SetActive(true);

            xpText.text = storedXP.Count.ToString();
            xpText.color = storedXP.Count < maxXPStorage ? Color.white : Color.yellow;

            yield return new WaitForSeconds(0.05f);
        }

        // Cleared at the end so LightUpdate can start a new hand-over.
        xpGive = null;
    }
}
