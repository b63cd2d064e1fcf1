using UnityEngine;

/// <summary>
/// Shows a coin count from the TMP text on this object, replacing any inspector value on Start.
/// </summary>
public class EvoShardsText : MonoBehaviour
{
    public TMPro.TextMeshProUGUI moneyText;

    // Start is called before the first frame update
    private void Start()
    {
        moneyText = GetComponent<TMPro.TextMeshProUGUI>();
    }

    private void UpdateCoins(int value)
    {
        moneyText.text = value.ToString();
    }

    private void OnDestroy()
    {
    }

}
