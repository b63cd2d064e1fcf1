/// <summary>
/// Coin price of a character upgrade, paid through DataCarrier's coins.
/// </summary>
[System.Serializable]
public class UpgradeCost
{
    public int coins = 1000;

    public bool HasMoney()
    {
        return Singleton<DataCarrier>.Instance.HasCoins(coins);
    }

    /// <summary>
    /// Does not check the balance; callers check HasMoney first.
    /// </summary>
    public void Buy()
    {
        Singleton<DataCarrier>.Instance.RemoveCoins(coins);
    }
}
