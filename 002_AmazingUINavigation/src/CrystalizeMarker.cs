/*
 * Toggles crystallization. Applying it to a target that already has a CrystalizeMarkerBehaviour
 * removes that behaviour instead of refreshing it. Applying it to a clear target starts a new one.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CrystalizeMarker : Marker
{
    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target);

        var a = target.HasMarker(this) as CrystalizeMarkerBehaviour;
        if (a != null)
        {
            a.RemoveMarker(target);
            return;
        }

        CrystalizeMarkerBehaviour crystalizeMarkerBehaviour = new();

        markerBehaviour = crystalizeMarkerBehaviour;

        crystalizeMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(crystalizeMarkerBehaviour);
    }
}
