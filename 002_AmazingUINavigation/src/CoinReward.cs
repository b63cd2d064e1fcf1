/// <summary>
/// Reward that passes its configured coinQuantity to the player's SetMoney.
/// </summary>
[System.Serializable]
public class CoinReward : BaseReward
{
    public int coinQuantity = 100;
    public override void Apply(Player player)
    {
        player.SetMoney(coinQuantity);
    }
}
