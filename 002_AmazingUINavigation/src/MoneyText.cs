/*
 * Shows the coin count from DataCarrier in a TextMeshPro label: it subscribes on Start, asks for
 * an immediate update, and unsubscribes on destroy.
 */
using TMPro;
using UnityEngine;

public class MoneyText : MonoBehaviour
{
    public TextMeshProUGUI moneyText;

    private void Start()
    {
        moneyText = GetComponent<TextMeshProUGUI>();
        
        DataCarrier.Instance.onCoinsChange += UpdateCoins;

        DataCarrier.Instance.CallMoneyUpdate();
    }

    void UpdateCoins(int value)
    {
        moneyText.text = value.ToString();
    }

    private void OnDestroy()
    {
        if (DataCarrier.Instance == null) return;
        DataCarrier.Instance.onCoinsChange -= UpdateCoins;
    }
}
