/*
 * Sets target.confused for markerTime seconds, counted frame by frame, and clears it in
 * RemoveMarker, whichever path removes the behaviour.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ConfusedMarkerBehaviour : MarkerBehaviour
{
    /// <summary>
    /// base.ApplyMarker is not called, so the duration is the clone's unscaled markerTime, and
    /// owner, target and character stay unset.
    /// </summary>
    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        this.marker = marker;
        target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);

        target.confused = true;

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
        target.confused = false;
    }
}
