/*
 * Tweens the target to the marker's targetScale over 0.5 s with DOTween, holds it for markerTime
 * seconds, then tweens it back to scale 1.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class SizeMarkerBehavior : MarkerBehaviour
{
    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        this.marker = marker;
        target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        // The marker must be a SizeMarker, or m is null when DOScale reads it.
        var m = this.marker as SizeMarker;

        AddVisual(target);
        // DOComplete jumps any running tween on the transform to its end, so a shrink-back still
        // in progress does not fight the new scale.
        target.transform.DOComplete();
        target.transform.DOScale(m.targetScale, 0.5f);

        while (elapsedTime < marker.markerTime)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        RemoveMarker(target);
    }

    public override void RemoveMarker(Actor target)
    {
        base.RemoveMarker(target);
        // Always returns to (1,1,1), not to the scale the target had before.
        target.transform.DOScale(Vector3.one, 0.5f);
    }
}
