/*
 * Resizes a target for the marker's duration. Reapplying while a SizeMarkerBehavior is active only
 * restarts its timer and keeps the scale already set.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SizeMarker : Marker
{
    /// <summary>
    /// The uniform scale to tween to; 1 leaves the size unchanged.
    /// </summary>
    public float targetScale = 1f;

    public override void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        base.ApplyBehaviour(_owner, _target);

        if (target.HasMarker(this) is SizeMarkerBehavior sizeMarkerBehaviour)
        {
            sizeMarkerBehaviour.elapsedTime = 0;
            return;
        }

        SizeMarkerBehavior burnMarkerBehaviour = new();

        markerBehaviour = burnMarkerBehaviour;

        burnMarkerBehaviour.ApplyMarker(owner, target, Clone());

        target.markers.Add(burnMarkerBehaviour);
    }
}
