/*
 * Shows a passive upgrade's level, highlights the max level in yellow at a smaller size, and plays
 * a quick scale punch.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeIcon : MonoBehaviour
{
    [Header("Info")]
    public Upgrade Upgrade;

    [Header("UI")]
    public TextMeshProUGUI passiveLevel;

    public void Setup(PassiveUpgrade passiveUpgrade)
    {
        passiveLevel.text = passiveUpgrade.currentLevel.ToString();

        if (passiveUpgrade.currentLevel == passiveUpgrade.maxLevel)
        {
            passiveLevel.color = Color.yellow;
            passiveLevel.fontSize = 11;
        }

        // Finishes any running tween first so the new punch starts from the resting scale.
        transform.DOComplete();
        transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.1f, 10, 1);
    }
}
