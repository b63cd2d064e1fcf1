using System.Collections.Generic;

/// <summary>
/// Handle to stat modifiers put on an actor by Actor.StatusBuff; Remove takes exactly those off
/// again.
/// </summary>
public class UpgradeStatData
{
    public Actor actor;
    public List<UpgradePerStatData> stats = new List<UpgradePerStatData>();

    public UpgradeStatData(Actor actor)
    {
        this.actor = actor;
    }

    public void Add(StatusEnum status, string modifierKey)
    {
        stats.Add(new UpgradePerStatData { Status = status, modifierKey = modifierKey });
    }

    /// <summary>
    /// Removing twice does nothing, since the keys are dropped after the first call.
    /// </summary>
    public void Remove()
    {
        if (actor == null || actor.status == null)
        {
            stats.Clear();
            return;
        }
        foreach (UpgradePerStatData data in stats)
        {
            actor.status.status.GetStatus(data.Status)?.RemoveModifier(data.modifierKey);
        }
        stats.Clear();
        actor.status.UpdateHp();
        actor.RecalculateCds();
    }
}
