using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the target the stat buffs in statusUpgrades while the marker lasts, markerTime seconds,
/// then removes both.
/// </summary>
[System.Serializable]
public class OverchargeMarkerBehaviour : MarkerBehaviour
{
    public List<string> keys = new();
    public UpgradeStatData upgradeStatData;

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


        // The buffs last until RemoveMarker takes them off with this handle.
        upgradeStatData = target.StatusBuff(m.statusUpgrades);

        // markerTime is read every frame, so extensions from OverchargeMarker lengthen this loop.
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
