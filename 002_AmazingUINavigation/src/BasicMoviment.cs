/*
 * Each frame, the attached Actor moves at its status speed along its normalized movement
 * direction. While it cannot move, its rigidbody is locked instead, and nothing is applied while
 * movement input is locked.
 */
using UnityEngine;

public class BasicMoviment : Moviment
{
    public Actor actor;

    private void Awake()
    {
        actor = GetComponent<Actor>();
    }

    private void Update()
    {
        MovimentUpdate();   
    }

    public void MovimentUpdate()
    {
        var speed = actor.status.GetSpeed();
        var dir = actor.movimentDir.normalized;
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
