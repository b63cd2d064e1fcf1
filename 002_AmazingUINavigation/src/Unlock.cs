/*
 * Defines serializable unlock entries and the conditions that gate them. A BaseUnlock holds a save
 * key, a reward key and a list that SerializeReference lets hold any AchievmentCondition subclass.
 * CompleteAchievment marks the entry done, saves its key, saves the reward key and fires
 * onComplete. Each condition subclass overrides IsCompleted to test a saved value, a DataCarrier
 * count, active lobby NPCs, players' damage taken or the selected rewards, while the base class
 * always returns false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class BaseUnlock
{
    [SerializeReference] public List<AchievmentCondition> conditions = new List<AchievmentCondition>();
    /// <summary>
    /// Save key for the entry's completed flag, read by both Init and IsCompleted.
    /// </summary>
    public string unlockKey;
    /// <summary>
    /// Cached copy of the saved flag, refreshed by Init and set by CompleteAchievment.
    /// </summary>
    public bool completed;
    public AchievmentReward achievmentReward = new AchievmentReward();
    public UnityEvent onComplete;
    /// <summary>
    /// The flag and save key are written before the reward and the event, so onComplete listeners
    /// already see the entry as completed.
    /// </summary>
    public void CompleteAchievment()
    {
        completed = true;
        SaveManager.SaveBool(unlockKey, true);
        achievmentReward.GiveReward();
        onComplete?.Invoke();
    }

    /// <summary>
    /// Reads the save directly, whereas the completed field reflects the save only after Init or
    /// CompleteAchievment.
    /// </summary>
    public bool IsCompleted()
    {
        return SaveManager.LoadBool(unlockKey);
    }

    public void Init()
    {
        completed = SaveManager.LoadBool(unlockKey);
    }

    public override string ToString()
    {
        return unlockKey;
    }
}

[System.Serializable]
public class AchievmentReward
{
    public string key;

    /// <summary>
    /// The reward is a true flag saved under key.
    /// </summary>
    public void GiveReward()
    {
        SaveManager.SaveBool(key, true);
    }
}

[System.Serializable]
public class AchievmentCondition
{
    public string conditionKey;

    /// <summary>
    /// The base condition is never satisfied, so an entry holding a plain AchievmentCondition can
    /// never complete.
    /// </summary>
    public virtual bool IsCompleted()
    {
        return false;
    }
}

[System.Serializable]
public class BoolAchievmentCondition : AchievmentCondition
{
    public bool value = true;
    public override bool IsCompleted()
    {
        // Passes when the saved flag equals value, so with value false it passes while the saved
        // flag is false.
        return value == SaveManager.LoadBool(conditionKey);
    }
}

[System.Serializable]
public class IntAchievementCondition : AchievmentCondition
{
    public ComparisonType comparison;
    public int value;
    public override bool IsCompleted()
    {
        int savedValue = SaveManager.LoadInt(conditionKey);
        // The saved value is the left operand: GreaterThan with value 3 passes for a saved 4 but
        // not for 3.
        switch (comparison)
        {
            case ComparisonType.GreaterThan:
                return savedValue > value;
            case ComparisonType.LessThan:
                return savedValue < value;
            case ComparisonType.EqualTo:
                return savedValue == value;
            case ComparisonType.GreaterOrEqualTo:
                return savedValue >= value;
            case ComparisonType.LessOrEqualTo:
                return savedValue <= value;
            default:
                return false;
        }
    }
}

[System.Serializable]
public class FloatAchievementCondition : AchievmentCondition
{
    /// <summary>
    /// Nested enum used only by this class; it has the same five comparisons that
    /// IntAchievementCondition handles.
    /// </summary>
    public enum ComparisonType { GreaterThan, LessThan, EqualTo, GreaterOrEqualTo, LessOrEqualTo }

    public ComparisonType comparison;
    public float value;

    public override bool IsCompleted()
    {
        float savedValue = SaveManager.LoadFloat(conditionKey);
        switch (comparison)
        {
            case ComparisonType.GreaterThan:
                return savedValue > value;
            case ComparisonType.LessThan:
                return savedValue < value;
            case ComparisonType.EqualTo:
                // Mathf.Approximately allows a tiny tolerance, since exact float equality rarely
                // holds after arithmetic.
                return Mathf.Approximately(savedValue, value);
            case ComparisonType.GreaterOrEqualTo:
                return savedValue >= value;
            case ComparisonType.LessOrEqualTo:
                return savedValue <= value;
            default:
                return false;
        }
    }
}

[System.Serializable]
public class StringAchievementCondition : AchievmentCondition
{
    public string value;

    public override bool IsCompleted()
    {
        // C# string == compares contents ordinally.
        return SaveManager.LoadString(conditionKey) == value;
    }
}

[System.Serializable]
public class RelicCountAchievmentCondition : AchievmentCondition
{
    public int quantity;
    public override bool IsCompleted()
    {
        return DataCarrier.Instance.GetRelicCount() >= quantity;
    }
}

[System.Serializable]
public class StoryCountAchievmentCondition : AchievmentCondition
{
    public int quantity;
    public override bool IsCompleted()
    {
        return DataCarrier.Instance.GetStoryCount() >= quantity;
    }
}

[System.Serializable]
public class CharacterCountAchievmentCondition : AchievmentCondition
{
    public int quantity;
    public override bool IsCompleted()
    {
        return DataCarrier.Instance.GetCharacterCount() >= quantity;
    }
}

[System.Serializable]
public class NPCCountAchievmentCondition : AchievmentCondition
{
    public int quantity;
    public override bool IsCompleted()
    {
        LobbyManager lobbyManager = LobbyManager.Instance;
        if (lobbyManager == null) return false;
        // Counts lobby NPCs whose objects are active in the hierarchy; with no LobbyManager the
        // condition fails.
        return lobbyManager.npcs.Count(r => r.gameObject.activeInHierarchy) >= quantity;
    }
}

[System.Serializable]
public class CheckIfAnyCharacterWonInMoreThanXFasesCondition : AchievmentCondition
{
    /// <summary>
    /// These defaults bound the scan to 22 characters and 8 stages; keys beyond them are never
    /// read.
    /// </summary>
    public int totalCharacters = 22;
    public int totalStages = 8;
    public int quantity;
    public override bool IsCompleted()
    {
        // Passes as soon as one character has wins on at least quantity different stages; with
        // quantity 3, character 5 winning stages 0, 2 and 6 passes. A quantity of 0 or less still
        // needs one win somewhere, since the test runs only after a win is counted.
        for (int m = 0; m < totalCharacters; m++)
        {
            int qtd = 0;

            for (int i = 0; i < totalStages; i++)
            {
                int wins = SaveManager.LoadInt($"Stage{i}_Character{m}", 0);
                if (wins > 0)
                {
                    qtd++;
                    if (qtd >= quantity)
                    {
                        Debug.Log("more than fases char: " + m);
                        return true;
                    }
                }
            }
        }

        return false;
    }
}

[System.Serializable]
public class AllStagesWinCondition : AchievmentCondition
{
    public override bool IsCompleted()
    {
        // Every stage needs a positive WinsStage count; an empty stage list passes.
        for (int i = 0; i < DataCarrier.Instance.characterInfo.stages.Count; i++)
        {
            int wins = SaveManager.LoadInt($"WinsStage{i}", 0);
            if (wins <= 0)
            {
                return false;
            }
        }

        return true;
    }
}

[System.Serializable]
public class SameStageWinsCondition : AchievmentCondition
{
    public int wins = 3;

    public override bool IsCompleted()
    {
        // Passes when any single stage reaches the wins count on its own; counts are not summed
        // across stages.
        for (int i = 0; i < DataCarrier.Instance.characterInfo.stages.Count; i++)
        {
            int winsSum = SaveManager.LoadInt($"WinsStage{i}", 0);
            if (winsSum >= wins)
            {
                return true;
            }
        }

        return false;
    }
}

[System.Serializable]
public class FullRecipesRewardCondition : AchievmentCondition
{
    public override bool IsCompleted()
    {
        // for building characters
        foreach (Blessing blessing in DataCarrier.Instance.characterInfo.blessings)
        {
            if (blessing.currentLevel < blessing.maxLevel)
            {
                return false; // At least one blessing is not fully upgraded
            }
        }
        return true;
    }
}

[System.Serializable]
public class NoRecipesRewardCondition : AchievmentCondition
{
    public override bool IsCompleted()
    {
        // for challenge
        foreach (Blessing blessing in DataCarrier.Instance.characterInfo.blessings)
        {
            if (blessing.currentLevel > 0)
            {
                return false; // At least one blessing is not 0
            }
        }
        return true;
    }
}

[System.Serializable]
public class AllStagesAllEventsRewardCondition : AchievmentCondition
{
    public override bool IsCompleted()
    {
        // Collects every event from every wave of every stage, duplicates included.
        List<BaseEvent> eventSOs = new List<BaseEvent>();

        foreach (StageSO stage in DataCarrier.Instance.characterInfo.stages)
        {
            foreach (Wave wave in stage.waves)
            {
                if (wave.waveEvents.Count > 0)
                {
                    eventSOs.AddRange(wave.waveEvents);
                }
            }
        }
        foreach (BaseEvent evento in eventSOs)
        {
            // Verifica se o evento foi completado
            int completed = SaveManager.LoadInt($"event_{evento.eventID}", 0);

            // Some events could be removed![(WaveEventSO)] <- because it depends on characters with only one possible relic combination
            if (completed <= 0 && evento is not RescueShardEvent)
            {
                return false; // Evento obrigatório não completado
            }
        }


        return true; // Todos os eventos obrigatórios foram completados
    }
}

[System.Serializable]
public class StageSpecificRewardCondition : AchievmentCondition
{
    public string rewardId;

    public override bool IsCompleted()
    {
        // Passes when rewardId is among the selected rewards in the statistics data.
        return Singleton<StatisticsManager>.Instance.statisticsData.selected_rewards.Contains(rewardId);
    }
}


[System.Serializable]
public class StageDamageReceivedRewardCondition : AchievmentCondition
{
    public float damage;

    public override bool IsCompleted()
    {
        float totalDamageTaken = 0f;
        // Sums the damage taken by every player in the list and passes when the total is at most
        // damage, so an empty player list passes.
        foreach (Player item in PlayersManager.Instance.playerList)
        {
            totalDamageTaken += item.damageTaken;
        }
        return totalDamageTaken <= damage;
    }
}

[System.Serializable]
public class StageSpecificAllRewardCondition : AchievmentCondition
{
    public string rewardId;

    public override bool IsCompleted()
    {
        // Passes only when every selected reward equals rewardId; with no selected rewards All
        // returns true.
        return Singleton<StatisticsManager>.Instance.statisticsData.selected_rewards.All(x => x == rewardId);
    }
}
