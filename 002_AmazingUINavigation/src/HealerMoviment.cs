/*
 * Steers an Enemy toward another enemy, chosen at random by GetLowestHp after 1 s and then every 5
 * s, while that enemy is active and alive. Otherwise it heads for its player. Distance despawning
 * is allowed only while it moves toward a valid ally.
 */
using UnityEngine;

public class HealerMoviment : Moviment
{
    public Enemy actor;   // Referência ao script Enemy
    public float surroundRadius = 5f; // Raio da órbita ao redor do player
    public bool isSurrounding;
    private Enemy lowestHp;
    
    private void OnEnable()
    {
        actor.cantBeDespawn = false;
        InvokeRepeating("GetLowestHp", 1, 5);
    }

    private void Awake()
    {
        actor = GetComponent<Enemy>();
    }
    private void LateUpdate()
    {
        MovimentUpdate();
    }
    
    public void MovimentUpdate()
    {
        // If actor is not set
        if ((object)actor == null)
        {
            return;
        }
        
        var speed = actor.status.GetSpeed();
        var dir = actor.movimentDir.normalized;
        if(actor.lockMovimentInput) return;
        if ( actor.CanMove())
        {
            // Dead or inactive picks are ignored until the next random pick.
            if (lowestHp != null && lowestHp.isActiveAndEnabled && !lowestHp.status.IsDead())
            {
                dir = (lowestHp.transform.position - transform.position).normalized;
                actor.SetAimDir(dir);
                actor.cantBeDespawn = false;
            }
            else
            {
                dir = (actor.player.transform.position - transform.position).normalized;
                actor.cantBeDespawn = true;
            }

            actor.SetVelocity(dir * speed);
        }
        else
        {
            actor.LockRigidbody();
        }
    }

    public void GetLowestHp()
    {
        lowestHp = Singleton<GameManager>.Instance.enemies.GetRandomElement();
    }

    private void OnDisable()
    {
        // Stops the repeating pick so that a disabled pooled healer does not keep choosing
        // targets.
        CancelInvoke("GetLowestHp");
    }
}
