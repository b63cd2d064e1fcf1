/*
 * Electrocutes a target with a new behaviour. If an EletrocutedMarkerBehaviour is already on it,
 * the call is ignored and that behaviour's timer runs on unchanged.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EletrocutedMarker : Marker
{
    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target);

        if (target.HasMarker(this) is EletrocutedMarkerBehaviour)
            return;

        EletrocutedMarkerBehaviour eletrocutedMarkerBehaviour = new();

        markerBehaviour = eletrocutedMarkerBehaviour;

        eletrocutedMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(eletrocutedMarkerBehaviour);
    }
}
