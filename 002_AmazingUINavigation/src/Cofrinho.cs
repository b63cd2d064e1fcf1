/*
 * Makes a collectable reward grow each time AddModifier is called. A count kept in SaveManager,
 * set back to 0 when the wave is 0, raises the coin value and the collect time of the first reward
 * each time the object is enabled.
 */
using UnityEngine;

/// <summary>
/// Cofrinho: Aumenta em 25 coins e 0.5 second
/// </summary>
public class Cofrinho : MonoBehaviour
{
    public int coinsToAdd = 25;
    public float timeToAdd = 0.5f;

    private ChargeCollectProp ChargeCollectProp;
    private MoneyCollectReward MoneyCollectReward;
    
    private int initialValue;
    private float initialTime;
    private void Awake()
    {
        if (Singleton<GameManager>.Instance.currentWave == 0)
        {
            SaveManager.SaveInt("pigBankTimes", 0);
        }
        
        ChargeCollectProp = GetComponent<ChargeCollectProp>();
        // The first reward entry is cast to MoneyCollectReward. Its starting value and the collect
        // time are cached once, so the bonuses below are always added to the base values.
        MoneyCollectReward = ChargeCollectProp.chargeCollectRewardBases[0] as MoneyCollectReward;
        initialValue = MoneyCollectReward.moneyValue;
        initialTime = ChargeCollectProp.timeToComplete;
    }

    private void OnEnable()
    {
        var times = SaveManager.LoadInt("pigBankTimes", 0);

        // For example, after 2 calls the reward is 50 coins higher and the collect time is 1
        // second longer.
        MoneyCollectReward.moneyValue = initialValue + times * coinsToAdd;
        ChargeCollectProp.timeToComplete = initialTime + times * timeToAdd;
    }

    public void AddModifier()
    {
        SaveManager.AddInt("pigBankTimes", 1);
    }
}
