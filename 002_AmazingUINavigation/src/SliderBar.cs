using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD bar: a fill image with a text over it.
/// </summary>
public class SliderBar : MonoBehaviour
{
    public Image fillImage;
    public TextMeshProUGUI valueText;

    /// <summary>
    /// value is the filled fraction, 0 to 1.
    /// </summary>
    public void UpdateSlider(float value, string text)
    {
        fillImage.fillAmount = Mathf.Clamp01(value);
        valueText.text = text;
    }
}
