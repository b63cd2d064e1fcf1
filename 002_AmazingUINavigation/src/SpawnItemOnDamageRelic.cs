/*
 * Each time the owning actor takes damage, this sets its dashCounter to the current DashCooldown
 * value and shows the visual.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/SpawnItemOnDamageRelic", order = 1)]
public class SpawnItemOnDamageRelic : Relic
{
    public override void ApplyRelic(Actor actor)
    {
        actor.status.onGetDamage.AddListener(OnGetDamage);
    }

    public void OnGetDamage(float dano, Actor actor)
    {
        ((Player)actor).dashCounter = actor.status.status.DashCooldown.Value;

        SpawnVisual(actor);
    }
}
