/*
 * Reward variant of the card menu. It clears the cards, shows the header, and after InitialAnim
 * fills the cards with one RewardTier per entry from the character info's EventRewards. Reroll
 * redraws the rewards only when CanReroll allows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NewRewardCardMenu : CardSelectionMenu
{
    public void InitializeNewRewards(Player player)
    {
        lockRoll = false;
        DeactivateCards();
        StopAllCoroutines();
        StartCoroutine(InitializeNewRewardsCorou(player));
    }

    public IEnumerator InitializeNewRewardsCorou(Player player)
    {
        InitializePlayerInfo(player);
        yield return StartCoroutine(InitialAnim());
        // InitializeCards inside RandomRewards calls StopAllCoroutines, so this coroutine ends
        // with it.
        RandomRewards();
    }
    public void RandomRewards()
    {

        var rewards = Singleton<DataCarrier>.Instance.characterInfo.EventRewards.GetRewards();
        List<RewardTier> rewardTiers = new List<RewardTier>();
        for (int i = 0; i < rewards.Count; i++)
        {
            rewardTiers.Add(rewards[i].GetReward());
        }

        // Each reward tier fills the card with the same index. cards must hold at least as many
        // RewardSelectionCard entries as there are tiers.
        for (int i = 0; i < rewardTiers.Count; i++)
        {
            int index = i;
            (cards[i] as RewardSelectionCard).Initialize(rewardTiers[index], this);
        }

        // Three cards are always requested, whatever the number of tiers.
        InitializeCards(3);
    }

    public override void Reroll()
    {
        if (!CanReroll()) return;
        base.Reroll();
        RandomRewards();
    }
}
