/*
 * Upgrade variant of the card menu. Player.GetUpgrades returns a list and a flag. The list fills
 * one UpgradeSelectionCard per upgrade, and a true flag disables rerolls through the second
 * argument of InitializeCards. Unlike the other menus, lockRoll is not reset here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NewUpgradeCardSelectionMenu : CardSelectionMenu
{
    public void InitializeUpgrades(Player player)
    {
     
        DeactivateCards();
        StopAllCoroutines();
        StartCoroutine(InitializeNewUpgradesCorou(player));
    }

    public IEnumerator InitializeNewUpgradesCorou(Player player)
    {
        InitializePlayerInfo(player);
        yield return StartCoroutine(InitialAnim());
        RandomUpgrades();
    }
    public void RandomUpgrades()
    {
        var upgradesTuple = player.GetUpgrades();
        var upgrades = upgradesTuple.Item1;
        for (int i = 0; i < upgrades.Count; i++)
        {
            int index = i;
            var upgrade = upgrades[index];
            (cards[i] as UpgradeSelectionCard).StartUpgrade(upgrade, player);
        }
      
        // A count of 0 is still raised to one card by the clamp in AnimateCards.
        InitializeCards(upgrades.Count, !upgradesTuple.Item2);
    }


    public override void Reroll()
    {
        if (!CanReroll()) return;
        base.Reroll();
        RandomUpgrades();

    }
}
