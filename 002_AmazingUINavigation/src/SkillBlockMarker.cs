/*
 * Blocks a target's acquired skills. Reapplying while a SkillBlockMarkerBehaviour is active
 * restarts its timer instead of adding another one.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SkillBlockMarker : Marker
{
    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target);

        if (target.HasMarker(this) is SkillBlockMarkerBehaviour sizeMarkerBehaviour)
        {
            sizeMarkerBehaviour.elapsedTime = 0;
            return;
        }

        SkillBlockMarkerBehaviour burnMarkerBehaviour = new();

        markerBehaviour = burnMarkerBehaviour;

        burnMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(burnMarkerBehaviour);
    }
}
