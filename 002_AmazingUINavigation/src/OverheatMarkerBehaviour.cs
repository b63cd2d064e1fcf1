/*
 * Fires the marker's skill from the target at the marker's level. Each statusUpgrade gets a time
 * equal to the level-scaled markerTime, and the behaviour waits that long, then detaches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OverheatMarkerBehaviour : MarkerBehaviour
{
    public List<string> keys = new();

    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        base.ApplyMarker(owner, target, marker);
        this.marker = marker;
        target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);

        // The marker must be an OverheatMarker, or this cast throws.
        var m = (OverheatMarker)this.marker;
        m.skill.skillLevel = m.level;
        target.StartCoroutine(target.NewAttackCoroutine(m.skill));

        if (this.marker is not OverheatMarker om)
            yield break;

        foreach (var item in om.statusUpgrades)
        {
            // At 3 s plus 0.5 s per level, level 2 gives each upgrade 4 s.
            item.time = marker.markerTime;
            target.StatusBuff(item);
        }

        // The wait is fixed when it is reached, so later changes to markerTime neither shorten nor
        // extend it.
        yield return new WaitForSeconds(marker.markerTime);

        RemoveMarker(target);
    }

    /// <summary>
    /// Takes no buff back; the upgrades keep only the time given above.
    /// </summary>
    public override void RemoveMarker(Actor target)
    {
        base.RemoveMarker(target);
    }
}
