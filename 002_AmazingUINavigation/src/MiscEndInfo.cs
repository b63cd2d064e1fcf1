/*
 * Writes one damage record's total damage and boss damage as text; the end screen uses it for its
 * trait and relic rows.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MiscEndInfo : MonoBehaviour
{
    public TextMeshProUGUI damageText;
    public TextMeshProUGUI damageBossText;

    public void Setup(CharacterDamageData characterDamageData)
    {
        damageText.text = characterDamageData.damage.ToString();
        damageBossText.text = characterDamageData.damage_boss.ToString();
    }
}
