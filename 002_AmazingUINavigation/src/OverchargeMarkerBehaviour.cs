using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives each entry in statusUpgrades a duration equal to markerTime, then removes the marker after
/// that wait.
/// </summary>
[System.Serializable]
public class OverchargeMarkerBehaviour : MarkerBehaviour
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

        if (this.marker is not OverchargeMarker m)
            yield break;


        foreach (var item in m.statusUpgrades)
        {
            // This writes onto list items shared with the source marker through the shallow clone.
            item.time = marker.markerTime;
            target.StatusBuff(item);
        }

        // Because this waits a fixed time, a later extension of markerTime does not delay this
        // removal.
        yield return new WaitForSeconds(marker.markerTime);

        RemoveMarker(target);
    }

    public override void RemoveMarker(Actor target)
    {
        base.RemoveMarker(target);
    }
}
