/*
 * A card that shows one RewardTier with its translated name, icon and description. Clicking it
 * closes the menus, applies the reward to the menu's player, adds to the saved use count and the
 * selected-rewards statistics, plays the tier's sound and spawns its visual. Clicks, selection and
 * hover are ignored while initialAnim is set, and clicks are also ignored while the trait info
 * menu is open.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class RewardSelectionCard : BaseSelectionCard
{ 
    public Image rewardSprite;

    NewRewardCardMenu newRewardCardMenu;

    public void Initialize(RewardTier rewardTier, NewRewardCardMenu newRewardCardMenu)
    {
        this.newRewardCardMenu = newRewardCardMenu;
        initialAnim = true;

        YellowName.text = LocalizationManager.GetTranslation(rewardTier.RewardName);
        rewardSprite.sprite = rewardTier.rewardIcon;
        Description.text = LocalizationManager.GetTranslation(rewardTier.RewardDescription);
        // Cards are reused between draws, so old handlers are cleared first. Otherwise one click
        // would also apply rewards from earlier draws.
        cardButton.onClick.RemoveAllListeners();
        cardButton.onClick.AddListener(() =>
        {
            if (Singleton<UIManager>.Instance.traitInfoMenu.activeInHierarchy)
                return;

            if (initialAnim) return;
            Singleton<UIManager>.Instance.CloseMenus();

            rewardTier.Reward.Apply(newRewardCardMenu.player);

            // The save key joins "RewardUses_" and the reward ID, so each reward has its own
            // counter.
            SaveManager.AddInt("RewardUses_" + rewardTier.rewardID);

            Singleton<StatisticsManager>.Instance.statisticsData.selected_rewards.Add(rewardTier.rewardID);

            Singleton<AudioManager>.Instance.PlayAttachedAndRelease(rewardTier.sfx.eventReference, Singleton<PlayersManager>.Instance.GetRandomCharacter().gameObject);
            rewardTier.SpawnVisual();
        });
    }

    public override void OnSelect()
    {
        if (initialAnim) return;
        base.OnSelect();
    }

    public override void OnDeselect()
    {
        if (initialAnim) return;
        base.OnDeselect();
    }

    public override void OnHover()
    {
        if (initialAnim) return;
        base.OnHover();
    }
}
