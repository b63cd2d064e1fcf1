using System.Collections.Generic;

/// <summary>
/// Every reward an event can offer; each offer draws a few different ones.
/// </summary>
[System.Serializable]
public class EventRewardPool
{
    public int rewardsPerOffer = 3;
    public List<EventReward> rewards = new List<EventReward>();

    /// <summary>
    /// Draws up to rewardsPerOffer rewards without repeats, fewer when the pool is smaller.
    /// </summary>
    public List<EventReward> GetRewards()
    {
        List<EventReward> pool = new List<EventReward>(rewards);
        pool.Shuffle();
        if (pool.Count > rewardsPerOffer)
            pool.RemoveRange(rewardsPerOffer, pool.Count - rewardsPerOffer);
        return pool;
    }
}
