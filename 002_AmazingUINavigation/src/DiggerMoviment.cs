/*
 * Makes an Enemy burrow repeatedly to a new ground position near a random player. Start attaches
 * an optional pooled visual to the actor's center, then runs dig cycles separated by a random wait
 * until the status reports death. Each cycle plays the vanish trigger, turns the collider off,
 * tweens the transform to the chosen point, turns the collider back on, plays the appear trigger
 * and awaits each end-of-dig action in order. MovimentUpdate is separate velocity steering toward
 * the waypoint and is not called from this class.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class DiggerMoviment : Moviment
{
    public Enemy actor;
    public Vector3 waypoint;
    public int count;
    public DiggerParams DiggerParams;
    private GameObject visual;
    private void Awake()
    {
        actor = GetComponent<Enemy>();
    }
    private void Update()
    {
        
    }

    private IEnumerator Start()
    {
        if (DiggerParams.visual != null)
        {
            visual = SimplePool.Spawn(DiggerParams.visual, actor.center.position, Quaternion.identity);
            visual.transform.SetParent(actor.center);
            actor.visuals.Add(visual);
        }
        
        while (!actor.status.IsDead())
        {
            yield return DigCoroutine();
            yield return new WaitForSeconds(Random.Range(DiggerParams.waitTime.x, DiggerParams.waitTime.y));
        }
    }

    public IEnumerator DigCoroutine()
    {
        actor.anim.SetTrigger("sumir");
        if (visual != null) visual.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        
        // The collider stays off for the whole underground move, so nothing touches the actor
        // until it resurfaces.
        actor.col.enabled = false;
        waypoint = Singleton<GameManager>.Instance.GetRandomGroundPosition(
            Singleton<PlayersManager>.Instance.GetRandomCharacter().center.position, 
            DiggerParams.DigDistanceToPlayer ,false);
        
        // SetSpeedBased makes the second DOMove argument a speed, so travel time grows with
        // distance at the actor's current speed.
        yield return transform.DOMove(waypoint, actor.status.GetSpeed()).SetSpeedBased().SetEase(Ease.Linear).WaitForCompletion();
        if (visual != null) visual.SetActive(false);
        actor.col.enabled = true;

        actor.anim.SetTrigger("aparecer");
        
        foreach (var act in DiggerParams.OnEndDigActions)
        {
            yield return act.Apply(actor);
        }
    }
    
    public void MovimentUpdate()
    {
        var speed = actor.status.GetSpeed();
        var dir = (waypoint - transform.position).normalized;
        actor.aimDir = dir;
        if(actor.lockMovimentInput) return;
        if ( actor.CanMove())
        {
            actor.SetVelocity(dir * speed);
        }
        else
        {
            actor.LockRigidbody();
        }
    }
}
