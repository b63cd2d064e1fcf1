/*
 * Relic that gives the actor a cloned status upgrade and fills its description text with the
 * upgrade's stat strings.
 */
using UnityEngine;

/// <summary>
///  This relic applies a status to the player.
/// </summary>
[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/StatusRelic", order = 1)]
public class StatusRelic : Relic
{
    public StatusUpgrade statusUpgrade;


    public override void ApplyRelic(Actor actor)
    {
        base.ApplyRelic(actor);

        ((StatusUpgrade)statusUpgrade.Clone()).ApplyStatusBuff(actor);
    }

    public override string GetDescription()
    {
        string desc = base.GetDescription();

        // The base description is a format string: the upgrade at index i fills placeholder {i},
        // e.g. "{0}" gets the first stat text. A placeholder past the upgrade count makes
        // string.Format throw.
        object[] values = new object[statusUpgrade.Upgrades.Count];

        for (int i = 0; i < statusUpgrade.Upgrades.Count; i++)
        {
            values[i] = statusUpgrade.Upgrades[i].GetStatString();
        }

        return string.Format(desc, values);
    }

}
