/*
 * Reward that ignores the player it is given and, two seconds later through a DOTween delayed
 * call, hands out upgrades to every player in PlayersManager. In each round, every player gets one
 * random upgrade from their item and supplement upgrades merged into one list. A player whose two
 * lists are both empty is skipped.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Characters;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class ItemOrSuppUpgradeReward : BaseReward
{
    public int upgradesQuantity = 1;

    public override void Apply(Player player)
    {
        // Use DOTween to call Apply after 2 seconds
        DOVirtual.DelayedCall(2f, Apply);
    }

    private void Apply()
    {
        int tempUpgradesQuantity = upgradesQuantity;

        // Exactly two players caps the rounds at one. With upgradesQuantity 3, a single player
        // gets three upgrades, but two players get one each.
        if (PlayersManager.Instance.playerList.Count == 2)
            tempUpgradesQuantity = 1;

        for (int i = 0; i < tempUpgradesQuantity; i++)
        {
            foreach (Player currPlayer in PlayersManager.Instance.playerList)
            {
                List<Upgrade> itemUpgrades = currPlayer.GetItensUpgrades();
                List<Upgrade> suppUpgrades = currPlayer.GetSuppsUpgrades();
                List<Upgrade> Upgrades = new List<Upgrade>();
                Upgrades.AddRange(itemUpgrades);
                Upgrades.AddRange(suppUpgrades);

                if (Upgrades.Count > 0)
                {
                    // Select a random element from the combined list
                    Upgrade upgrade = Upgrades.GetRandomElement();
                    upgrade.ApplyUpgrade(currPlayer);
                }

            }
        }
    }
}
