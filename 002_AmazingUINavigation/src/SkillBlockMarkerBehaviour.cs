/*
 * Sets target.adquiredSkillsBlock for markerTime seconds and clears it in RemoveMarker, so removal
 * from anywhere else also lifts the block.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SkillBlockMarkerBehaviour : MarkerBehaviour
{
    /// <summary>
    /// There is no base.ApplyMarker call, so markerTime gets no per-level bonus.
    /// </summary>
    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        this.marker = marker;
        target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);

        target.adquiredSkillsBlock = true;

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
        target.adquiredSkillsBlock = false;
    }
}
