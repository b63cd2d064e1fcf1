using I2.Loc;

/// <summary>
/// A reward given by an event, the bingo or a reward card. Kept by reference in the assets, so each
/// subclass keeps its own fields.
/// </summary>
[System.Serializable]
public abstract class BaseReward
{
    public string rewardText;

    public abstract void Apply(Player player);

    public virtual string GetRewardText()
    {
        return LocalizationManager.GetTranslation(rewardText);
    }
}
