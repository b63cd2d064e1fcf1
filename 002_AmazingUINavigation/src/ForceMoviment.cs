/*
 * Each frame, the actor's rigidbody is pushed along its movement direction with a force that
 * shrinks as the status speed nears maxSpeed, and the velocity is then capped at maxSpeed.
 */
using UnityEngine;

public class ForceMoviment : Moviment
{
    public Actor actor;
    public float speedMultiplier = 1;
    public float minAcceleration = 1;
    public float maxAcceleration = 5;
    public float maxSpeed = 5;
    
    private void Awake()
    {
        actor = GetComponent<Actor>();
    }

    private void Update()
    {
        var speed = actor.status.GetSpeed();
        var dir = actor.movimentDir.normalized;
        
        
        if(actor.lockMovimentInput) return;
        if (actor.CanMove())
        {
            // Lerp clamps t to 0..1. With speed 2.5 and maxSpeed 5, t is 0.5 and the acceleration
            // is 3, while any speed at or above maxSpeed gives minAcceleration.
            var lerpValue = Mathf.Lerp(minAcceleration, maxAcceleration , 1 - speed / maxSpeed);
            actor.rb.AddForce(dir * lerpValue * Time.deltaTime * speedMultiplier,ForceMode2D.Force);
            
            actor.rb.linearVelocity = Vector2.ClampMagnitude(actor.rb.linearVelocity, maxSpeed);
        }
        else
        {
            actor.LockRigidbody();
        }
    }
}
