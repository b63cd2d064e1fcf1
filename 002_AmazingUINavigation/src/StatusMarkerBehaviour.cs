/*
 * Applies the marker's statusUpgrades as one buff and keeps the UpgradeStatData that comes back.
 * After markerTime seconds, or when removed earlier, it calls Remove on that data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StatusMarkerBehaviour : MarkerBehaviour
{
    StatusMarker myMarker = null;

    public UpgradeStatData upgradeStatData;
    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        base.ApplyMarker(owner, target, marker);
        this.marker = marker;
        // Null if the marker is not a StatusMarker, and Trigger then fails when it reads
        // statusUpgrades.
        myMarker = marker as StatusMarker;
        target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);

        upgradeStatData = target.StatusBuff(myMarker.statusUpgrades);

        // markerTime is read every frame, so extensions from StatusMarker lengthen the run.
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
        if (upgradeStatData != null)
        {
            upgradeStatData.Remove();
        }
    }
}
