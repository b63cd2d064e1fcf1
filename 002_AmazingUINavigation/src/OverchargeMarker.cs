/*
 * Applies a tagged stat buff. If the target's Overcharge behaviour has the same tag, this marker's
 * markerTime is added to that run instead of stacking. A different tag starts a new behaviour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OverchargeMarker : Marker
{
    public List<UpgradeStatInfo> statusUpgrades = new();

    public string tag;

    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target);

        var a = target.HasMarker(this) as OverchargeMarkerBehaviour;
        if (a != null)
        {
            // Only the behaviour that HasMarker returns is checked. If its tag differs, a second
            // Overcharge behaviour is added beside it.
            var hasSameTag = ((OverchargeMarker)a.marker).tag == tag;

            if (hasSameTag)
            {
                // For example, 1 s into a 3 s run, another 3 s makes the loop end at 6 s elapsed.
                a.marker.markerTime += this.markerTime;
                return;
            }
        }

        OverchargeMarkerBehaviour eletrocutedMarkerBehaviour = new();

        markerBehaviour = eletrocutedMarkerBehaviour;

        eletrocutedMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(eletrocutedMarkerBehaviour);
    }
}
