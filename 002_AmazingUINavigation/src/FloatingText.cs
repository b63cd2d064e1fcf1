/*
 * Pooled popup text for combat numbers: damage, player damage, heals and coin gains. Each gets its
 * own colour, an optional inline sprite tag and a font size stepped by the amount. Despawn returns
 * the object to SimplePool.
 */
using DG.Tweening;
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    public TMPro.TextMeshProUGUI combatText;
    /// <summary>
    /// Font sizes for amounts below 50, below 100, below 500, and 500 or more.
    /// </summary>
    public int[] sizeSteps = new int[] { 14, 18, 24, 30 };
    public Color poisonColor, burnColor, deathBlowColor;

    private void Awake()
    {
        combatText = GetComponentInChildren<TMPro.TextMeshProUGUI>();
    }

    public void Initialize(DamageInfo damageInfo, bool crit = false, bool deathBlow = false)
    {
        // A crit adds "!" and yellow text. The poison and burn colours below are applied
        // afterwards and override it.
        combatText.text = damageInfo.damage.ToString() + (crit ? "!" : "");
        combatText.color = crit ? Color.yellow : Color.white;
        if (deathBlow)
        {
            combatText.text += $" <size=22><sprite=3>";
        }

        if (damageInfo.damageType == DamageType.POISON)
        {
            combatText.color = poisonColor;
        }
        if (damageInfo.damageType == DamageType.BURN)
        {
            combatText.color = burnColor;
        }

        // Damage is cut to an int to pick the size step, and crits then scale it by 1.25. For
        // example, 120 damage as a crit gives 24 × 1.25 = 30.
        combatText.fontSize = GetFontSize((int)damageInfo.damage) * (crit ? 1.25f : 1f);

    }

    public void InitializeDmgPlayer(string damage)
    {

        combatText.text = damage;

        combatText.color = Color.red;

        combatText.fontSize = sizeSteps[1];


    }

    public void InitializeHeal(int heal, bool autoheal = true)
    {
        combatText.text = heal.ToString();
        if (!autoheal)
            combatText.text += $" <size=26><sprite=1>";
        combatText.color = Color.green;

        // A heal that is not an autoheal gets the sprite tag and 1.25 times the stepped size. For
        // example, a heal of 60 gives 18, or 22.5.
        combatText.fontSize = GetFontSize(heal) * (autoheal ? 1f : 1.25f);
    }

    public void InitializeCoin(int value)
    {
        combatText.text = value.ToString();

        combatText.text += $" <size=15><sprite=2>";

        combatText.color = Color.yellow;

        combatText.fontSize = GetFontSize(value);
    }

    public void Despawn()
    {
        SimplePool.Despawn(gameObject);
    }

    private int GetFontSize(int damage)
    {
        if (damage < 50)
            return sizeSteps[0];
        if (damage < 100)
            return sizeSteps[1];
        if (damage < 500)
            return sizeSteps[2];
        return sizeSteps[3];
    }


}
