/*
 * Describes a bundle of stat modifiers and applies them to an actor's status values, keeping the
 * key each modifier returns so the same modifiers can later be removed. Apply adds one modifier
 * per UpgradeStatInfo and stores the keys in order, so keys[i] belongs to Upgrades[i]; Remove
 * relies on that pairing and then clears the keys, and Active reports whether keys are held.
 * Separate helpers turn stat values into display text, and Clone copies the entries while giving
 * the copy no keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class UpgradeStatInfo
{
    public StatusEnum Status;
    public float value = 1;
    public StackMode StackMode = StackMode.Additive;
    public float time = -1;

    /// <summary>
    /// Field-by-field copy, used by StatusUpgrade.Clone so each clone gets its own entry objects.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();

    }

    /// <summary>
    /// Returns the absolute value as text; the listed stats are shown as percentages, so 0.5
    /// becomes "50" and -0.25 becomes "25", while all other stats print unscaled.
    /// </summary>
    public string GetStatString()
    {
        var v = Mathf.Abs(value);
        switch (Status)
        {   
            case StatusEnum.XP_MULTIPLIER:
            case StatusEnum.CRITICAL_DAMAGE:
            case StatusEnum.BASE_DAMAGE_MULTIPLIER:
            case StatusEnum.FIRE_DAMAGE_MULTIPLIER:
            case StatusEnum.ELETRIC_DAMAGE_MULTIPLIER:
            case StatusEnum.WATER_DAMAGE_MULTIPLIER:
            case StatusEnum.GRASS_DAMAGE_MULTIPLIER:
            case StatusEnum.CRYSTAL_DAMAGE_MULTIPLIER:
            case StatusEnum.SCALE_MULTIPLIER:
            case StatusEnum.MAIN_SKILL_DUPLI:
            case StatusEnum.SUPP_SKILL_DUPLI:
            case StatusEnum.DAMAGE_RECEIVED_MULTIPLIER:
            case StatusEnum.DASH_COOLDOWN:
                v *= 100;
                break;
        }

        return v.ToString();
    }
}

[System.Serializable]
public class StatusUpgrade
{
    public List<UpgradeStatInfo> Upgrades = new List<UpgradeStatInfo>();

    public List<string> keys = new List<string>();

    /// <summary>
    /// Apply(Actor) already recalculates cooldowns; this overload also refreshes HP through
    /// UpdateHp(true).
    /// </summary>
    public void ApplyStatusBuff(Actor actor)
    {
        Apply(actor);
        actor.status.UpdateHp(true);
        actor.RecalculateCds();

    }

    public void ApplyStatusBuff(ActorStatus actor)
    {

        Apply(actor);


    }

    public void Apply(ActorStatus stats)
    {
        // Keys are rebuilt on every call; entry i's key lands at keys[i], the pairing Remove
        // depends on.
        keys.Clear();

        for (int i = 0; i < Upgrades.Count; i++)
        {
            UpgradeStatInfo upgrade = Upgrades[i];
            
            
            StatusValue status = stats.status.GetStatus(upgrade.Status);

            string key = status.AddModifier(upgrade.value, upgrade.StackMode);
            
            keys.Add(key);
        }
    }

    public void Apply(Actor actor)
    {
        Apply(actor.status);
        actor.RecalculateCds();
    }

    public void Remove(Actor actor)
    {
        Remove(actor.status);
        actor.RecalculateCds();
    }

    public void Remove(ActorStatus stats)
    {
        Debug.Log(Upgrades.Count);
        Debug.Log(keys.Count);
        // Removal runs only when a key exists for every entry; otherwise nothing is removed and
        // the keys are kept.
        if (keys.Count >= Upgrades.Count)
        {
            for (int i = 0; i < Upgrades.Count; i++)
            {
                var upgrade = Upgrades[i];

                StatusValue status = stats.status.GetStatus(upgrade.Status);

                status.RemoveModifier(keys[i]);
                
            }
            // With no keys left, Active reports false.
            keys.Clear();
        }
    }

    public bool Active()
    {
        return keys.Count > 0;
    }

    /// <summary>
    /// Sums the first entry's value once per level, so value 2 at level 3 gives 6; level 0 or below
    /// returns 0 without touching Upgrades.
    /// </summary>
    public float GetValue(int level)
    {
        var value = 0f;

        for (int i = 0; i < level; i++)
        {
            value += Upgrades[0].value;
        }

        return value;
    }

    /// <summary>
    /// Reads Upgrades[0] unconditionally, so Upgrades must not be empty. REROLLS starts from 3
    /// before the per-level sum, so value 1 at level 2 reads "5". Unlike GetStatString, no absolute
    /// value is taken.
    /// </summary>
    public string GetValueText(int level)
    {
        var value = 0f;

        if(Upgrades[0].Status == StatusEnum.REROLLS){
            value = 3;
        }

        for (int i = 0; i < level; i++)
        {
            value += Upgrades[0].value;
        }

        // Percentage stats are scaled by 100 and rounded to whole numbers (0.05 at level 3 gives
        // "15"); pickup range and speed round to two decimals; others print as summed.
        switch (Upgrades[0].Status)
        {
            case StatusEnum.CRITICAL_DAMAGE:
            case StatusEnum.BASE_DAMAGE_MULTIPLIER:
            case StatusEnum.FIRE_DAMAGE_MULTIPLIER:
            case StatusEnum.ELETRIC_DAMAGE_MULTIPLIER:
            case StatusEnum.WATER_DAMAGE_MULTIPLIER:
            case StatusEnum.GRASS_DAMAGE_MULTIPLIER:
            case StatusEnum.CRYSTAL_DAMAGE_MULTIPLIER:
            case StatusEnum.SCALE_MULTIPLIER:
            case StatusEnum.DAMAGE_RECEIVED_MULTIPLIER:
                value *= 100;
                value = Mathf.Round(value);
            break;
            case StatusEnum.PICKUP_RANGE:
            case StatusEnum.SPEED:
                value = MathF.Round(value,2);
            break;
        }
        return value.ToString();
    }

    public object Clone()
    {
        // MemberwiseClone would share both lists, so each is replaced: entries are copied one by
        // one and the clone starts with no keys, therefore inactive.
        var clone = (StatusUpgrade)this.MemberwiseClone();
        clone.Upgrades = new List<UpgradeStatInfo>();

        foreach (var item in Upgrades)
        {
            clone.Upgrades.Add((UpgradeStatInfo)item.Clone());
        }
        clone.keys = new List<string>();
        return clone;
    }
}
