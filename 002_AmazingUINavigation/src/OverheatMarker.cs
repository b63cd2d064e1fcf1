/*
 * Toggles overheat. A target that already has an OverheatMarkerBehaviour loses it. Otherwise a new
 * behaviour fires the marker's skill and applies its statusUpgrades.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OverheatMarker : Marker
{
    public List<UpgradeStatInfo> statusUpgrades = new();
    public SkillStruct skill;


    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        // skillLevel is forwarded, so the clone's markerTime includes the per-level bonus.
        base.ApplyBehaviour(_owner, _target, skillLevel);

        var a = target.HasMarker(this) as OverheatMarkerBehaviour;

        if (a != null)
        {
            a.RemoveMarker(target);
            return;
        }

        OverheatMarkerBehaviour overchargeMarkerBehaviour = new();

        markerBehaviour = overchargeMarkerBehaviour;

        overchargeMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(overchargeMarkerBehaviour);
    }
}
