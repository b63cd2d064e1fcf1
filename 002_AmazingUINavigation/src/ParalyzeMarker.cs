/*
 * Paralyzes a target unless a ParalyzeMarkerBehaviour is already on it, in which case nothing
 * changes. skillLevel is forwarded, so the duration grows with level.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ParalyzeMarker : Marker
{
    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target, skillLevel);

        if (target.HasMarker(this) is ParalyzeMarkerBehaviour)
            return;

        ParalyzeMarkerBehaviour paralyzeMarkerBehaviour = new();

        markerBehaviour = paralyzeMarkerBehaviour;

        paralyzeMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(paralyzeMarkerBehaviour);
    }
}
