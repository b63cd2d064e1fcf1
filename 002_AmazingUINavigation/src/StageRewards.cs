/*
 * Defines stage rewards as polymorphic serializable objects whose CollectReward either writes an
 * unlock flag through SaveManager or adds coins to DataCarrier.
 */
using TMPro;
using System;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public abstract class StageReward
{
    public abstract void CollectReward();
}

[Serializable]
public class BoolStageReward : StageReward
{
    public string key;
    public bool booleano;

    public override void CollectReward()
    {
        SaveManager.SaveBool(this.key, this.booleano);
    }
}

[Serializable]
public class CoinStageReward : StageReward
{
    public int coins;

    public override void CollectReward()
    {
        Singleton<DataCarrier>.Instance.AddCoins(this.coins, false);
    }
}

[Serializable]
public class RelicStageReward : StageReward
{
    public int relicID;

    public override void CollectReward()
    {
        // With relicID 4, the flag is saved under "Relic4Unlocker".
        SaveManager.SaveBool($"Relic{this.relicID}Unlocker", true);
    }
}

[Serializable]
public class CharacterStageReward : StageReward
{
    public CharacterEnum CharacterToUnlock = CharacterEnum.Enemy;

    public override void CollectReward()
    {
        // The enum value's name forms the key, so the default writes "Enemy_unlocker"; renaming an
        // enum member changes the key.
        SaveManager.SaveBool($"{this.CharacterToUnlock}_unlocker", true);
    }
}

[Serializable]
public class StageStageReward : StageReward
{
    public int stageID;

    public override void CollectReward()
    {
        // With stageID 2, the code writes "stage2_unlocker", with a lowercase prefix.
        SaveManager.SaveBool($"stage{this.stageID}_unlocker", true);
    }
}
