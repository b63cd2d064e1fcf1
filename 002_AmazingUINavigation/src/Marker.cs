/*
 * Base data and entry point for status effects. ApplyBehaviour stores owner, target and level on
 * this shared instance and runs ApplyMarkerActions on the target. Subclasses then give a Clone to
 * their MarkerBehaviour, so each effect keeps its own timing.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Marker
{
    public Actor owner;
    public Actor target;
    public int level = 0;

    public MarkerBehaviour markerBehaviour;

    public GameObject markerVisual;

    public string marketTag;
    public float probability = 0.25f;
    public float probabilityBonusPerLevel = 0.05f;
    public float markerTime = 3;
    public float markerTimePerLevel = 0.5f;

    [SerializeReference]
    public List<BaseAction> ApplyMarkerActions = new();

    public virtual void ApplyBehaviour(Actor _owner, Actor _target, int skillLevel = 0, DamageInfo damageInfo = null)
    {
        owner = _owner;
        target = _target;

        level = skillLevel;

        // Runs on every application, including ones that a subclass then ignores or turns into a
        // refresh.
        if (ApplyMarkerActions.Count > 0)
        {
            target.ReadActions(ApplyMarkerActions);
        }
    }

    public virtual void RemoveBehaviour(Actor actor)
    {
        return;
    }

    public virtual IEnumerator Trigger(Actor actor)
    {
        yield return null;
    }

    /// <summary>
    /// MemberwiseClone is shallow, so lists such as ApplyMarkerActions and statusUpgrades are
    /// shared between clones.
    /// </summary>
    public Marker Clone()
    {
        return (Marker)MemberwiseClone();
    }

    public float GetProbability(int level)
    {
        // With the defaults, level 2 gives 0.25 + 2 × 0.05 = 0.35.
        return probability + level * probabilityBonusPerLevel;
    }

    public float GetMarkerTime(Actor target, int level)
    {
        // StatusResist shortens the time: 4 s at level 2 with a resist of 0.25 becomes 4 × 0.75 =
        // 3 s.
        return (markerTime + level * markerTimePerLevel) * (1 - target.status.status.StatusResist.Value);
    }

    public float GetMarkerTime(int level)
    {
        return (markerTime + level * markerTimePerLevel);
    }
}
