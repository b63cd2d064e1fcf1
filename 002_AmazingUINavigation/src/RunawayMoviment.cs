/*
 * Makes an enemy wander between waypoints. A coroutine alternates between a random map ground
 * point and a ground point picked around the player's center with 4f, and each frame the enemy
 * moves toward the current waypoint. Confused enemies move directly away from the player instead.
 */
using System.Collections;
using UnityEngine;

public class RunawayMoviment : Moviment
{
    public Enemy actor;
    public Vector3 waypoint;
    public int count;
    void Awake()
    {
        this.actor = GetComponent<Enemy>();
    }
    void Update()
    {
        MovimentUpdate();
    }
    IEnumerator Start()
    {
        while (!actor.status.IsDead())
        {
            // Even counts pick anywhere on the map and odd counts pick near the player, so with
            // count starting at 0 the first waypoint is map-wide.
            if (count % 2 == 0)
            {
                waypoint = Singleton<GameManager>.Instance.GetRandomMapGroundPosition();
            }
            else
            {
                waypoint = Singleton<GameManager>.Instance.GetRandomGroundPosition(actor.player.center.position, 4f);
            }

            float timer = 0f;
            const float maxWaitTime = 4f;
            const float arrivalThreshold = 0.1f;

            // Moves on after reaching the waypoint within 0.1 units or after 4 seconds, whichever
            // comes first, so an unreachable waypoint does not hold the loop.
            while (timer < maxWaitTime)
            {
                if (Vector3.Distance(transform.position, waypoint) <= arrivalThreshold)
                    break;

                timer += Time.deltaTime;
                yield return null;
            }

            count++;
        }
    }
    public void MovimentUpdate()
    {
        var velocidadeAtual = actor.status.GetSpeed();
        Vector2 waypointDir = (waypoint - transform.position).normalized;
        actor.aimDir = waypointDir;
        if (actor.lockMovimentInput)
        {
            return;
        }
        if (actor.CanMove())
        {
            if (actor.confused)
            {
                var angle = ((Vector2)(actor.player.transform.position - transform.position).normalized);
                actor.SetVelocity(-angle * velocidadeAtual);
                return;
            }
            actor.SetVelocity(waypointDir * velocidadeAtual);
        }
        else
        {
            actor.LockRigidbody();

        }
    }
}
