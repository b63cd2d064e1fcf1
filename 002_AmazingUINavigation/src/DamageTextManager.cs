/*
 * Spawns pooled floating texts for damage, player damage, heals and coins, each placed at the
 * target's screen position with a random horizontal jitter. Every method does nothing while the
 * damage setting is off.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;

public class DamageTextManager : Singleton<DamageTextManager>
{

    [Header("Combat Text")]
    [SerializeField] FloatingText floatingTextPrefab;
    [SerializeField] Transform floatingTextContainer;

    // Spawna novo TMP mostrando o dano
    public void SpawnCombatText(DamageInfo damageInfo, Actor target, bool crit = false, bool deathBlow = false)
    {
        if (!Singleton<SettingsManager>.Instance.showDamage)
            return;

        FloatingText newText = SimplePool.Spawn(floatingTextPrefab.gameObject, target.center.position, Quaternion.identity).GetComponent<FloatingText>();
        // The spawn position is overwritten below, and SetParent with false keeps the prefab's
        // local layout under the container.
        newText.transform.SetParent(floatingTextContainer.transform, false);
        newText.Initialize(damageInfo,crit, deathBlow);
        // The world offset is x in [-0.15, 0.15] and y 0.3 above the target transform, converted
        // to screen pixels by the main camera.
        newText.transform.position = Camera.main.WorldToScreenPoint(target.transform.position + new Vector3(UnityEngine.Random.Range(-0.15f, 0.15f), 0.3f, 0));
        // Moving the text to the last sibling draws it above older texts in the container.
        newText.transform.SetAsLastSibling();
    }
    public void SpawnCombatPlayerText(DamageInfo damageInfo, Actor target, bool crit = false)
    {
        if (!Singleton<SettingsManager>.Instance.showDamage)
            return;

        FloatingText newText = SimplePool.Spawn(floatingTextPrefab.gameObject, target.center.position, Quaternion.identity).GetComponent<FloatingText>();
        newText.transform.SetParent(floatingTextContainer.transform, false);
        // Player damage shows only the damage number as text, with no crit or death-blow styling.
        newText.InitializeDmgPlayer(damageInfo.damage.ToString());
        newText.transform.position = Camera.main.WorldToScreenPoint(target.transform.position + new Vector3(UnityEngine.Random.Range(-0.15f, 0.15f), 0.3f, 0));
    }
    public void SpawnHealText(float heal, Actor target, bool autoheal = true)
    {
        if (!Singleton<SettingsManager>.Instance.showDamage)
            return;

        FloatingText newText = SimplePool.Spawn(floatingTextPrefab.gameObject, target.center.position, Quaternion.identity).GetComponent<FloatingText>();
        newText.transform.SetParent(floatingTextContainer.transform, false);
        // The cast truncates, so a heal of 12.9 shows as 12.
        newText.InitializeHeal((int)heal, autoheal);
        // Auto-heals sit 0.4 above the target and other heals sit 0.8 above it.
        float autoValue = autoheal ? 0.4f : 0.8f;
        newText.transform.position = Camera.main.WorldToScreenPoint(target.transform.position + new Vector3(UnityEngine.Random.Range(-0.15f, 0.15f), autoValue, 0));
    }
    public void SpawnMoneyText(int value, Actor target)
    {
        if (!Singleton<SettingsManager>.Instance.showDamage)
            return;

        FloatingText newText = SimplePool.Spawn(floatingTextPrefab.gameObject, target.center.position, Quaternion.identity).GetComponent<FloatingText>();
        newText.transform.SetParent(floatingTextContainer.transform,false);
        newText.InitializeCoin(value);
        // Coin text sits 0.7 above the target.
        newText.transform.position = Camera.main.WorldToScreenPoint(target.transform.position + new Vector3(UnityEngine.Random.Range(-0.15f, 0.15f), 0.7f, 0));
    }
}
