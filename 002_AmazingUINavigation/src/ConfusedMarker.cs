/*
 * Confuses a target for the marker's duration. If a ConfusedMarkerBehaviour is already on it, the
 * call does nothing and the existing timer is not refreshed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ConfusedMarker : Marker
{
    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target);

        if (target.HasMarker(this) is ConfusedMarkerBehaviour)
            return;

        ConfusedMarkerBehaviour confusedMarkerBehaviour = new();

        markerBehaviour = confusedMarkerBehaviour;

        confusedMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(confusedMarkerBehaviour);
    }
}
