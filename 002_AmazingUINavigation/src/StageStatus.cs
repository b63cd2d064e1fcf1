/*
 * Tracks stage-wide multipliers and enemy upgrades for a run, chosen by the saved difficulty
 * level. StageStatus.Initialize resets the three multipliers and clears Upgrades. It then lets one
 * StageDifficultyParams entry apply its modifiers through ApplyModifier and GetStatus and append a
 * copy of its enemy upgrade.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class StageStatusUpgrade
{
    public StageStatusEnum Status;
    public float value = 1f;
    public StackMode StackMode;
}

[Serializable]
public class StageDifficultyParams
{
    public List<StageStatusUpgrade> stageStatusUpgrade = new List<StageStatusUpgrade>();

    public StatusUpgrade statusEnemy;

    public void Apply(StageStatus stageStatus)
    {
        foreach (var stat in this.stageStatusUpgrade)
        {
            stageStatus.ApplyModifier(stat);
        }

        // A clone is added rather than the configured instance, so the list never holds the
        // serialized object itself.
        var enemyStatus = (StatusUpgrade)statusEnemy.Clone();
        stageStatus.Upgrades.Add(enemyStatus);
    }
}

[Serializable]
public class StageStatus
{
    public StatusValue RewardMultiplier = new StatusValue(1, 0, 100_000);
    public StatusValue CoinMultiplier = new StatusValue(1, 0, 100_000);
    public StatusValue SpawnRateMultiplier = new StatusValue(1, 0, 100_000);
    public List<StatusUpgrade> Upgrades = new List<StatusUpgrade>();

    [Header("Difficulty")]
    public List<StageDifficultyParams> StageDifficultyParams = new List<StageDifficultyParams>();

    public void Initialize()
    {
        // Resetting before applying keeps modifiers from stacking across runs.
        this.RewardMultiplier.ResetValue();
        this.CoinMultiplier.ResetValue();
        this.SpawnRateMultiplier.ResetValue();

        this.Upgrades.Clear();

        // The saved stage number picks the key: stage 3 reads "DifficultyLevelSt3", defaulting to
        // 0.
        var levelDificuldade = SaveManager.LoadInt($"DifficultyLevelSt{SaveManager.LoadInt("stage", 0)}", 0);

        // Level 0 uses entry 1 and level 2 uses entry 0; any other level applies nothing, and the
        // list needs at least two entries for level 0.
        if(levelDificuldade == 0)
        {
            this.StageDifficultyParams[1].Apply(this);
        }

        if (levelDificuldade == 2)
        {
            this.StageDifficultyParams[0].Apply(this);
        }
    }

    public StatusValue GetStatus(StageStatusEnum status)
    {
        switch (status)
        {
            case StageStatusEnum.REWARD_MULTIPLIER:
                return this.RewardMultiplier;
            case StageStatusEnum.COIN_MULTIPLIER:
                return this.CoinMultiplier;
            case StageStatusEnum.SPAWN_RATE_MULTIPLIER:
                return this.SpawnRateMultiplier;
        }

        // Unmatched values log an error and return null, so ApplyModifier throws a
        // NullReferenceException for them.
        Debug.LogError("Status not found!");
        return null;
    }

    public void ApplyModifier(StageStatusUpgrade stageStatusUpgrade)
    {
        this.GetStatus(stageStatusUpgrade.Status).AddModifier(stageStatusUpgrade.value, stageStatusUpgrade.StackMode);
    }
}
