/*
 * Burns a target. If a BurnMarkerBehaviour is already on it, only that behaviour's timer restarts.
 * Otherwise a new one runs on a clone of this marker and is added to target.markers.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BurnMarker : Marker
{
    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        // Only owner and target are passed, so level becomes 0 and the burn gets no per-level
        // duration.
        base.ApplyBehaviour(_owner, _target);

        var a = target.HasMarker(this) as BurnMarkerBehaviour;
        if (a != null)
        {
            a.elapsedTime = 0;
            return;
        }

        BurnMarkerBehaviour burnMarkerBehaviour = new();

        markerBehaviour = burnMarkerBehaviour;

        burnMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(burnMarkerBehaviour);
    }
}
