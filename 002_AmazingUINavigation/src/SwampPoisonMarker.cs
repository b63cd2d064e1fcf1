/*
 * Applies swamp poison to a living, vulnerable target; its behaviour reads tickInverval and damage
 * from the clone. Reapplying while it is active restarts the timer.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SwampPoisonMarker : Marker
{
    public float tickInverval = 0.2f;
    public int damage;

    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target, skillLevel);

        // Returns before any behaviour is made, but the base ApplyMarkerActions have already run
        // on the target.
        if (target == null || target.ivulnerable || target.status.IsDead())
            return;

        var a = target.HasMarker(this) as SwampPoisonMarkerBehaviour;
        if (a != null)
        {
            a.elapsedTime = 0;
            return;
        }

        SwampPoisonMarkerBehaviour poisonMarkerBehaviour = new();

        markerBehaviour = poisonMarkerBehaviour;

        poisonMarkerBehaviour.ApplyMarker(owner, target, Clone(), damageInfo);

        target.markers.Add(poisonMarkerBehaviour);
    }
}
