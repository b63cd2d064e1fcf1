/*
 * Moves a boss-spawned actor like a homing shot. Setup picks a target (the active boss aim object,
 * or else a random player's center), launches the rigidbody toward it at the configured speed and
 * starts a lifetime countdown. FixedUpdate then turns the velocity toward the target by a fixed
 * step each physics tick while keeping the launch speed. When the lifetime ends, the actor is
 * removed from the game manager's enemy list if it is an Enemy, then returned to the pool.
 * FixedUpdate does nothing until Setup has assigned target.
 */
using System.Collections;
using UnityEngine;

public class BossAimMoviment : Moviment
{
    private Vector2 initialMovement;
    private Vector2 savedMovement;
    private Transform target;
    private Actor actor;
    private Rigidbody2D rb2d;
    private BossAimParams bossAimParams;

    private float Lifetime
    {
        get
        {
            // A non-positive maxLifeTime falls back to 15 seconds.
            if (bossAimParams.maxLifeTime > 0)
            {
                return bossAimParams.maxLifeTime;
            }

            return 15;
        }
    }
    
    public void Setup(BossAimParams bossAimParams)
    {
        var targetAimObj = BossTargetAim.ActiveAim;
        if (!targetAimObj)
        {
            // With no aim object and no players there is nothing to steer toward, so the actor
            // despawns before any component is cached.
            if (!Singleton<PlayersManager>.Instance || Singleton<PlayersManager>.Instance.playerList.Count < 1)
            {
                Debug.Log($"Despawn on setup");
                Despawn();
                return;
            }

            target = Singleton<PlayersManager>.Instance.GetRandomCharacter().center;
            
        }
        else
        {
            target = targetAimObj.transform;
        }
        
        this.bossAimParams = bossAimParams;
        
        actor = GetComponent<Actor>();
        rb2d = GetComponent<Rigidbody2D>();
        var tarDirection = (target.position - transform.position);
        // The launch velocity is kept so that each later steering step can reuse its magnitude.
        initialMovement = rb2d.linearVelocity = tarDirection.normalized * bossAimParams.speed;

        StartCoroutine(DespawnRoutine(Lifetime));
    }

    private void FixedUpdate()
    {
        if (!target)
        {
            return;
        }

        if (!actor.CanMove())
        {
            actor.LockRigidbody();
            return;
        }
        
        var targetVector = (target.position - transform.position);
        
        // Movement while it can't move 
        var rbVelocity = rb2d.linearVelocity;
        // If physics has zeroed the velocity, the last nonzero velocity is reused so that the
        // rotation below still has a direction to turn.
        if (rbVelocity == Vector2.zero)
        {
            rbVelocity =  savedMovement;
        }
        // angleSign is -1 when the signed angle from velocity to target is positive, and 1
        // otherwise. The turn step is steerRatio × sign × fixedDeltaTime: for example, steerRatio
        // 90 with a 0.02 s step turns by 1.8 in RotateVector's angle unit.
        var angleSign = Vector2.SignedAngle(rbVelocity, targetVector) > 0 ? -1 : 1;
        actor.SetVelocity(Utils.RotateVector(rbVelocity.normalized, 
                bossAimParams.steerRatio * angleSign * Time.fixedDeltaTime).normalized * initialMovement.magnitude);
            
        if (rb2d.linearVelocity != Vector2.zero)
        {
            savedMovement = rb2d.linearVelocity;
        }
        
        actor.LookAt(rb2d.linearVelocity);
    }

    private IEnumerator DespawnRoutine(float time)
    {
        // Aim is locked only after a 0.2 s delay, and despawn follows the full lifetime after
        // that, so the total life is lifetime + 0.2 s.
        yield return new WaitForSeconds(0.2f);
        actor.LockAim(time);
        yield return new WaitForSeconds(time);
        Despawn();
    }

    private void Despawn()
    {
        var enemy = actor as Enemy;
        if (enemy != null)
        {
            Singleton<GameManager>.Instance.RemoveEnemy(enemy);
        }
        
        SimplePool.Despawn(gameObject);
    }
}
