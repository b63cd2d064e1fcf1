/*
 * Steers an enemy each frame toward a point ahead of its target, leading by the player's movement
 * direction. Actors that are not enemies do nothing.
 */
using UnityEngine;

public class PredictMoviment : Moviment
{
    public float predictDistanceValue = 1f;
    public Actor actor;
    public Transform target;
    void Awake()
    {
        this.actor = GetComponent<Actor>();
    }
    void Update()
    {
        MovimentUpdate();
    }
    public void MovimentUpdate()
    {
        Enemy _actor = actor as Enemy;
        if (_actor == null)
        {
            return;
        }
        target = _actor.GetTargetTransform();
        // Leads the target: with predictDistanceValue 1 and player movimentDir (1,0), it aims one
        // unit right of the target before subtracting this object's position.
        var dir = (Vector2)target.position + _actor.player.movimentDir * predictDistanceValue - (Vector2)transform.position;
        var velocidadeAtual = actor.status.GetSpeed();
        Vector2 final = dir.normalized;
        actor.aimDir = final;
        if (actor.lockMovimentInput)
        {
            return;
        }
        if (actor.CanMove())
        {
            if (actor.confused)
            {
                // Confusion reverses the chosen direction, so the enemy moves away.
                actor.SetVelocity(-final * velocidadeAtual);
                return;
            }
            actor.SetVelocity(final * velocidadeAtual);

        }
        else
        {
            actor.LockRigidbody();

        }
    }
}
