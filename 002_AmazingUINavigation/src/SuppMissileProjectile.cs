/*
 * Missile variant that hits allies: on trigger it acts only on a living actor of the owner's team.
 * It fires OnHitEffect, calls Hit and applies every effect to that actor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SuppMissileProjectile : MissileProjectile
{
    [SerializeReference] public List<BaseEffect> effects = new();
    public UnityEvent OnHitEffect;

    private void Start()
    {
        // The event is created when it was not assigned, so Invoke below has an object to call.
        OnHitEffect ??= new();
    }

    public override void OnTriggerEnter2D(Collider2D collision)
    {
        if (!canHit) return;
        // Once hits reaches zero, every later trigger is ignored.
        if (hits <= 0) return;

        var actor = collision.gameObject.GetComponent<Actor>();

        if (actor == null) return;
        if (actor.status.IsDead()) return;

        int targetTeam = actor.team;
        int ownerTeam = owner != null ? owner.team : -1;

        // A missile without an owner uses team -1, so it only matches actors whose team is -1.
        if (targetTeam != ownerTeam) return;

        if (!canHitSameTarget && targets.Contains(actor)) return;

        OnHitEffect.Invoke();

        Hit();


        foreach (var effect in effects)
        {
            effect.Apply(actor);
        }
    }
}
