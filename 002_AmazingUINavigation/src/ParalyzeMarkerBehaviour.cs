/*
 * Sets target.paralyzed and stops its rigidbody. The duration is recomputed every frame from level
 * and the target's StatusResist, and the flag is cleared on removal.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ParalyzeMarkerBehaviour : MarkerBehaviour
{
    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        this.marker = marker;
        target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);

        target.paralyzed = true;

        target.rb.linearVelocity = Vector2.zero;

        // Level 2 with a resist of 0.2 lasts (3 + 1) × 0.8 = 3.2 s. base.ApplyMarker is skipped,
        // so the level bonus is counted only here.
        while (elapsedTime < marker.GetMarkerTime(target, marker.level))
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        RemoveMarker(target);
    }

    public override void RemoveMarker(Actor target)
    {
        base.RemoveMarker(target);
        target.paralyzed = false;
    }
}
