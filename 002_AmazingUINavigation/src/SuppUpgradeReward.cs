/*
 * Ignores the given player and applies one random supplement upgrade to every player in
 * PlayersManager who has any.
 */
using System.Collections.Generic;
using System;
using Characters;

[System.Serializable]
public class SuppUpgradeReward : BaseReward
{
    public override void Apply(Player player)
    {
        foreach (Player p in PlayersManager.Instance.playerList)
        {
            List<Upgrade> upgrades = p.GetSuppsUpgrades();
            if (upgrades.Count > 0)
            {
                upgrades.GetRandomElement().ApplyUpgrade(p);
            }
        }
    }
}
