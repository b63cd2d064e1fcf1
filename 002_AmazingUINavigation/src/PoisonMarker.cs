/*
 * Applies stacking poison to a living target. An existing PoisonMarkerBehaviour gets its timer
 * reset and more stacks. Otherwise a new behaviour starts with those stacks.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PoisonMarker : Marker
{
    public int stacksToApply = 1;
    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target, skillLevel);

        if (target == null || target.status.IsDead())
            return;

        var a = target.HasMarker(this) as PoisonMarkerBehaviour;
        if (a != null)
        {
            a.elapsedTime = 0;
            // stacksToApply plus one on a critical hit, so 1 stack becomes 2 when damageInfo.crit
            // is set.
            a.AddStacks(stacksToApply + ((damageInfo != null && damageInfo.crit) ? 1 : 0));
            return;
        }

        PoisonMarkerBehaviour poisonMarkerBehaviour = new();

        markerBehaviour = poisonMarkerBehaviour;

        // damageInfo is passed on so that the first application also counts the crit.
        poisonMarkerBehaviour.ApplyMarker(owner, target, Clone(), damageInfo);

        target.markers.Add(poisonMarkerBehaviour);
    }
}
