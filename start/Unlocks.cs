using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    // The unlocks stage n's data holds, each condition kind of the scripts among them but the NPC
    // count (it holds only in the lobby): what a run there earns (the next stage, a character, a
    // relic, a story) under its conditions, saved as the "_unlocker" keys that UnlockManager queues
    // for the lobby's reveal.
    public static List<BaseUnlock> StageUnlocks(int stage)
    {
        string wins = "WinsStage" + stage;
        return new List<BaseUnlock>
        {
            Unlock($"stage{stage}_clear", $"stage{stage + 1}_unlocker",
                new IntAchievementCondition { conditionKey = wins, comparison = ComparisonType.GreaterOrEqualTo, value = 1 }),
            Unlock($"stage{stage}_character", $"{(CharacterEnum)(stage + 1)}_unlocker",
                new SameStageWinsCondition { wins = 3 },
                new CheckIfAnyCharacterWonInMoreThanXFasesCondition { quantity = stage + 1 }),
            Unlock($"stage{stage}_relic", $"relic{stage + 1:000}_unlocker",
                new IntAchievementCondition { conditionKey = wins, comparison = ComparisonType.GreaterOrEqualTo, value = 1 },
                new StageDamageReceivedRewardCondition { damage = 100 },
                new NoRecipesRewardCondition(),
                new StageSpecificAllRewardCondition { rewardId = "Coins" }),
            Unlock($"stage{stage}_story", $"story{stage}_unlocker",
                new StoryCountAchievmentCondition { quantity = stage },
                new IntAchievementCondition { conditionKey = "Runs", comparison = ComparisonType.GreaterOrEqualTo, value = stage + 1 },
                new StringAchievementCondition { conditionKey = "Version", value = "0.6" }),
            Unlock($"stage{stage}_mastery", $"{CharacterEnum.Akari}_unlocker",
                new BoolAchievmentCondition { conditionKey = "FinishedMainHistory" },
                new AllStagesWinCondition(),
                new AllStagesAllEventsRewardCondition(),
                new FullRecipesRewardCondition(),
                new StageSpecificRewardCondition { rewardId = "Heal" },
                new RelicCountAchievmentCondition { quantity = stage + 1 },
                new CharacterCountAchievmentCondition { quantity = 10 },
                new FloatAchievementCondition { conditionKey = "SkillsAlpha", comparison = FloatAchievementCondition.ComparisonType.GreaterThan, value = 0f }),
        };
    }

    static BaseUnlock Unlock(string key, string reward, params AchievmentCondition[] conditions)
    {
        var unlock = new BaseUnlock { unlockKey = key, onComplete = new UnityEvent() };
        unlock.onComplete.AddListener(() => AchievementManager.Instance.UnlockAchievement(key));
        unlock.conditions.AddRange(conditions);
        unlock.achievmentReward.key = reward;
        return unlock;
    }
}
