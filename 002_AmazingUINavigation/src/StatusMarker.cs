/*
 * Applies stat buffs grouped by marketTag. If the target has a StatusMarkerBehaviour with the same
 * tag, this marker's markerTime is added to its run. Otherwise a new behaviour buffs the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StatusMarker : Marker
{
    public List<UpgradeStatInfo> statusUpgrades = new();

    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target);

        StatusMarkerBehaviour statusMarkerBehaviour = null;
        // Every marker is scanned; if several share the tag, the last one in the list is extended.
        foreach (var item in target.markers)
        {
            if (item is StatusMarkerBehaviour marker)
            {
                if (marker.marker.marketTag == marketTag)
                    statusMarkerBehaviour = marker;
            }
        }

        if (statusMarkerBehaviour != null)
        {
            // For example, 1 s into a 3 s run, a second 3 s application makes it end at 6 s
            // elapsed.
            statusMarkerBehaviour.marker.markerTime += this.markerTime;
            return;
        }

        StatusMarkerBehaviour eletrocutedMarkerBehaviour = new();

        markerBehaviour = eletrocutedMarkerBehaviour;

        eletrocutedMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(eletrocutedMarkerBehaviour);
    }
}
