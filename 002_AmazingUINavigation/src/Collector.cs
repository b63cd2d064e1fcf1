/*
 * Runs a helper that gathers pickups for the player returned by GetRandomCharacter, using three
 * states set by CollectorCoroutine. It follows the player until within 2 units, idles for 2–4 s,
 * then goes after a random eligible item within radius 5. Update steers toward the current target
 * each frame and switches state on arrival. A reached item has its target set to the player, and
 * the collector then either collects again or, with a 40% chance, returns to following.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using ZLinq;

public enum CollectorStates
{
    IDLE,
    FOLLOWPLAYER,
    COLLECT,
}

public class Collector : Actor
{
    public Player player;
    public CollectorStates state;

    public Transform target;

    public float speedFollow;
    public float speedCollect;
    public override void Start()
    {
        base.Start();
        col.enabled = false;
        player = Singleton<PlayersManager>.Instance.GetRandomCharacter();
        Singleton<StatisticsManager>.Instance.statisticsData.companions_quantity++;
        StartCoroutine(CollectorCoroutine(CollectorStates.FOLLOWPLAYER));
    }
    public override void Update()
    {
        Vector2 dirDistance = Vector2.zero;
        // movimentDir is cleared each frame, so the collector stays still unless a branch below
        // sets it before base.Update runs.
        movimentDir = Vector2.zero;
        if (target != null && state == CollectorStates.FOLLOWPLAYER)
        {
            float distance = (target.position - transform.position).sqrMagnitude;
            // A squared distance of 4 means 2 units, and within it the collector goes idle.
            // StartCoroutine runs the new state up to its first yield at once, so state and target
            // are already updated for the checks that follow.
            if (distance > 4)
            {
                dirDistance = target.transform.position - transform.position;
                movimentDir = dirDistance.normalized;
                aimDir = movimentDir;
            }
            else
            {
                StartCoroutine(CollectorCoroutine(CollectorStates.IDLE));
            }
        }
        if (target != null && state == CollectorStates.COLLECT)
        {
            float distance = (target.position - transform.position).sqrMagnitude;
            // A squared distance of 0.01 is 0.1 units, the pickup threshold.
            if (distance > 0.01f)
            {
                dirDistance = target.transform.position - transform.position;
                movimentDir = dirDistance.normalized;
                aimDir = movimentDir;
            }
            else
            {
                Item item = target.GetComponent<Item>();
                if (item != null)
                {
                    item.target = player;
                }
                StartCoroutine(CollectorCoroutine(Utils.RandomChance(0.4f) ? CollectorStates.FOLLOWPLAYER : CollectorStates.COLLECT));
            }
        }
        else if (state == CollectorStates.COLLECT)
        {
            StartCoroutine(CollectorCoroutine(CollectorStates.FOLLOWPLAYER));
        }

        base.Update();
    }

    public override void SpecialEffectsUpdate()
    {

    }

    public IEnumerator CollectorCoroutine(CollectorStates _state)
    {
        state = _state;
        switch (state)
        {
            case CollectorStates.IDLE:
                target = null;
                rb.linearVelocity = Vector2.zero;
                yield return new WaitForSeconds(Random.Range(2f, 4f));
                StartCoroutine(CollectorCoroutine(CollectorStates.COLLECT));
                break;
            case CollectorStates.FOLLOWPLAYER:
                status.status.Speed.baseValue = speedFollow;
                status.status.Initialize();
                target = player.center;
                break;
            case CollectorStates.COLLECT:
                status.status.Speed.baseValue = speedCollect;
                status.status.Initialize();
                CollectXP();
                break;
        }
    }
    void CollectXP()
    {
        // Only colliders on the player's xpLayer within radius 5 whose Item reports CanGet are
        // kept, and one is chosen at random rather than the nearest.
        var nearbyPowerUps = Physics2D
            .OverlapCircleAll(transform.position, 5, Singleton<GameManager>.Instance.player.xpLayer)
            .AsValueEnumerable()
            .Where(x => x.GetComponent<Item>().CanGet())
            .ToList();

        if (nearbyPowerUps.Count > 0)
            target = nearbyPowerUps[Random.Range(0, nearbyPowerUps.Count)].transform;
        else
        {
            StartCoroutine(CollectorCoroutine(CollectorStates.FOLLOWPLAYER));
        }
    }
}
