using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A recipe: a stat bonus bought level by level with coins in the lobby and given to the player at
/// the start of a run. currentLevel is loaded from the save by DataCarrier.
/// </summary>
[CreateAssetMenu(fileName = "Blessing", menuName = "ScriptableObjects/Blessing", order = 1)]
public class Blessing : ScriptableObject
{
    [Header("Texts")]
    public string BlessingName;
    public string BlessingDescription;
    public string BlessingStat;
    public Sprite BlessingSprite;

    [Header("Levels")]
    public int currentLevel;
    public int maxLevel = 5;
    // upgradeCost[i] is the price of level i + 1, so it needs maxLevel entries.
    public List<int> upgradeCost = new List<int>();

    // The bonus of one level; it is given once per bought level.
    [Header("Bonus")]
    public StatusUpgrade statusUpgrade = new StatusUpgrade();

    public void ApplyBlessing(Player player)
    {
        for (int i = 0; i < currentLevel; i++)
        {
            ((StatusUpgrade)statusUpgrade.Clone()).ApplyStatusBuff(player);
        }
    }

    public bool CanUpgrade()
    {
        return currentLevel < maxLevel;
    }

    /// <summary>
    /// Price of the next level; at the maximum level there is none and 0 is returned.
    /// </summary>
    public int GetCost()
    {
        return currentLevel < upgradeCost.Count ? upgradeCost[currentLevel] : 0;
    }

    public string GetCurrentValueText()
    {
        return statusUpgrade.GetValueText(currentLevel);
    }

    /// <summary>
    /// At the maximum level the next value is the current one.
    /// </summary>
    public string GetNextValueText()
    {
        return statusUpgrade.GetValueText(Mathf.Min(currentLevel + 1, maxLevel));
    }

    /// <summary>
    /// "%" for the stats that GetValueText shows as percentages.
    /// </summary>
    public string GetSufix()
    {
        switch (statusUpgrade.Upgrades[0].Status)
        {
            case StatusEnum.CRITICAL_DAMAGE:
            case StatusEnum.BASE_DAMAGE_MULTIPLIER:
            case StatusEnum.FIRE_DAMAGE_MULTIPLIER:
            case StatusEnum.ELETRIC_DAMAGE_MULTIPLIER:
            case StatusEnum.WATER_DAMAGE_MULTIPLIER:
            case StatusEnum.GRASS_DAMAGE_MULTIPLIER:
            case StatusEnum.CRYSTAL_DAMAGE_MULTIPLIER:
            case StatusEnum.SCALE_MULTIPLIER:
            case StatusEnum.DAMAGE_RECEIVED_MULTIPLIER:
                return "%";
            default:
                return "";
        }
    }
}
