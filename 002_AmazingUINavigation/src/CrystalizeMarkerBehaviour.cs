/*
 * Puts a 0.5 multiplicative modifier on the target's SPEED status for markerTime seconds.
 * RemoveMarker takes it off again with the key that AddModifier returned.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class CrystalizeMarkerBehaviour : MarkerBehaviour
{
    /// <summary>
    /// Filled by Trigger's first step, which StartCoroutine runs before ApplyMarker returns.
    /// </summary>
    private string modifierKey = string.Empty;

    public override void ApplyMarker(Actor owner, Actor target, Marker marker, DamageInfo damageInfo = null)
    {
        // There is no base.ApplyMarker call, so the duration gets no per-level bonus.
        this.marker = marker;
        target.StartCoroutine(Trigger(target));
    }

    public override IEnumerator Trigger(Actor target)
    {
        AddVisual(target);

        modifierKey = target.status.status.GetStatus(StatusEnum.SPEED).AddModifier(0.5f, StackMode.Multiplicative);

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
        target.status.status.GetStatus(StatusEnum.SPEED).RemoveModifier(modifierKey);
    }
}
