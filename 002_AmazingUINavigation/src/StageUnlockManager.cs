/*
 * Tests unlock entries by reloading each entry's saved completed flag and checking whether all of
 * its conditions pass. CheckUnlocks completes each newly satisfied entry in Unlocks, which saves
 * it, gives its reward and fires its event. CheckNewUnlockContentInMenu walks the five category
 * lists and only adds each newly satisfied entry to the statistics unlock count, leaving the entry
 * itself uncompleted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using ZLinq;

public class StageUnlockManager : Singleton<StageUnlockManager>
{
    public List<BaseUnlock> Unlocks = new List<BaseUnlock>();
    [Space]
    public List<BaseUnlock> Characters = new List<BaseUnlock>();
    public List<BaseUnlock> Stages = new List<BaseUnlock>();
    public List<BaseUnlock> Relics = new List<BaseUnlock>();
    public List<BaseUnlock> Stories = new List<BaseUnlock>();
    public List<BaseUnlock> Npcs = new List<BaseUnlock>();

    public void CheckUnlocks()
    {
        foreach (BaseUnlock unlock in Unlocks)
        {
            // Init reloads completed from the save, so an entry finished in an earlier session is
            // skipped.
            unlock.Init();
            if (!unlock.completed)
            {
                // Every condition must pass; an entry with no conditions counts as satisfied,
                // because All returns true on an empty sequence.
                bool completed = unlock.conditions.AsValueEnumerable().All(ach => ach.IsCompleted());

                if (completed)
                {
                    unlock.CompleteAchievment();
                }
            }

        }
    }
    /// <summary>
    /// Applies the same satisfied-but-not-completed test as CheckUnlocks to Stages, Relics,
    /// Stories, Characters and Npcs, but only counts the matches.
    /// </summary>
    public void CheckNewUnlockContentInMenu()
    {
        foreach (BaseUnlock unlock in Stages)
        {
            unlock.Init();
            if (!unlock.completed)
            {
                bool completed = unlock.conditions.AsValueEnumerable().All(ach => ach.IsCompleted());

                if (completed)
                {
                    Singleton<StatisticsManager>.Instance.statisticsData.unlocks_quantity += 1;
                }
            }

        }
        foreach (BaseUnlock unlock in Relics)
        {
            unlock.Init();
            if (!unlock.completed)
            {
                bool completed = unlock.conditions.AsValueEnumerable().All(ach => ach.IsCompleted());

                if (completed)
                {
                    Singleton<StatisticsManager>.Instance.statisticsData.unlocks_quantity += 1;
                }
            }

        }
        foreach (BaseUnlock unlock in Stories)
        {
            unlock.Init();
            if (!unlock.completed)
            {
                bool completed = unlock.conditions.AsValueEnumerable().All(ach => ach.IsCompleted());

                if (completed)
                {
                    Singleton<StatisticsManager>.Instance.statisticsData.unlocks_quantity += 1;
                }
            }

        }
        foreach (BaseUnlock unlock in Characters)
        {
            unlock.Init();
            if (!unlock.completed)
            {
                bool completed = unlock.conditions.AsValueEnumerable().All(ach => ach.IsCompleted());

                if (completed)
                {
                    Singleton<StatisticsManager>.Instance.statisticsData.unlocks_quantity += 1;
                }
            }

        }
        foreach (BaseUnlock unlock in Npcs)
        {
            unlock.Init();
            if (!unlock.completed)
            {
                bool completed = unlock.conditions.AsValueEnumerable().All(ach => ach.IsCompleted());

                if (completed)
                {
                    Singleton<StatisticsManager>.Instance.statisticsData.unlocks_quantity += 1;
                }
            }

        }
    }

    /// <summary>
    /// The key is "relic" + id + "_unlocker", so id "7" saves "relic7_unlocker".
    /// </summary>
    public void UnlockRelic(string relicId)
    {
        SaveManager.SaveBool("relic" + relicId + "_unlocker", true);
    }
}
