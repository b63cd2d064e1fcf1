using UnityEngine;

/// <summary>
/// One reward option shown on a reward card: its texts, icon, tier colour, the reward itself, and
/// the sound and visual played when it is picked.
/// </summary>
[System.Serializable]
public class RewardTier
{
    public string rewardID;
    public string RewardName;
    public string RewardDescription;
    public Sprite rewardIcon;
    /// <summary>
    /// Indexes the card colours: 0 yellow, 1 green, 2 blue.
    /// </summary>
    public int tier;
    [SerializeReference] public BaseReward Reward;

    [Header("Feedback")]
    public SFX sfx = new SFX();
    public GameObject specialEffectVisual;

    /// <summary>
    /// Spawns the visual on every player, since most rewards reach them all; skipped when there is
    /// no visual.
    /// </summary>
    public void SpawnVisual()
    {
        if (specialEffectVisual == null) return;

        foreach (Player player in Singleton<PlayersManager>.Instance.playerList)
        {
            SimplePool.Spawn(specialEffectVisual, player.center.position, Quaternion.identity);
        }
    }
}
