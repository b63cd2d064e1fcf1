/*
 * Applies a clone of the stat upgrade to the actor once. After that, each time that player's dash
 * collides with an enemy, it applies every configured effect to the enemy.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/EffectOnDashCollision", order = 1)]
public class EffectOnDashCollision : Relic
{
    [SerializeReference]
    public List<BaseEffect> effects = new();

    public StatusUpgrade statusUpgrade;

    public override void ApplyRelic(Actor actor)
    {
        var player = actor.GetComponent<Player>();
        ((StatusUpgrade)statusUpgrade.Clone()).ApplyStatusBuff(actor);
        player.onDashCollision.AddListener(OnGetDamage);
    }

    /// <summary>
    /// The enemy hit by the dash is the target of the effects, not the player.
    /// </summary>
    public void OnGetDamage(Enemy damagedActor)
    {
        foreach (var item in effects)
        {
            item.Apply(damagedActor);
        }
    }
}
