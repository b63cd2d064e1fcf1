using System.Collections.Generic;

/// <summary>
/// One kind of event reward in its tiers; an offer shows one tier of it.
/// </summary>
[System.Serializable]
public class EventReward
{
    public List<RewardTier> tiers = new List<RewardTier>();

    public RewardTier GetReward()
    {
        return tiers.GetRandomElement();
    }
}
