using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    // Every character in CharacterEnum order, as its Character asset holds it: texts (their
    // localization keys), element, gender, a blank head (traits and support skills: Squad); and the
    // price of a character upgrade.
    static void Characters(CharacterInfo info)
    {
        for (var c = CharacterEnum.Sid; c <= CharacterEnum.LiuKong; c++)
        {
            var character = ScriptableObject.CreateInstance<Character>();
            character.name = c.ToString();
            character.characterEnum = c;
            character.characterName = c.ToString();
            character.characterTitle = c + "_title";
            character.characterLore = c + "_lore";
            character.characterUnlock = c + "_unlock";
            character.characterElement = (Element)((int)c % 6 + 1);
            character.gender = (Gender)((int)c % 2);
            character.characterHead = new Sprite { name = c + "Head" };
            character.character = Creature(c);
            info.characterList.Add(character);
        }
        info.upgradeCost.coins = 2000;
    }

    // The stages as their StageSO assets hold them: "Stage0" (open from the first launch, its win
    // opens the next and pays coins) and "Stage1" (locked until then). Waves are the run's.
    static void Stages(CharacterInfo info)
    {
        FieldInfo rewards = typeof(StageSO).GetField("stageRewards", BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < 2; i++)
        {
            var stage = ScriptableObject.CreateInstance<StageSO>();
            stage.name = "Stage" + i;
            stage.stageId = (i + 1).ToString("000");
            stage.stageName = "Stage" + i;
            stage.stageLore = "Stage" + i + "_lore";
            stage.StagePortrait = new Sprite { name = "Stage" + i + "Portrait" };
            var list = new List<StageReward> { new CoinStageReward { coins = 500 * (i + 1) } };
            if (i == 0)
            {
                list.Add(new StageStageReward { stageID = 1 });
            }
            rewards.SetValue(stage, list);
            info.stages.Add(stage);
        }
    }
}
