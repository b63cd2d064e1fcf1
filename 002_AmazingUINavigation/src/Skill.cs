using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An attack as an asset: what it spawns, how its projectiles behave and its stats. Stats grow with
/// the level (levelUpgrades once per level) and with the options picked on level-up
/// (upgradeIndexes into UpgradeSkillStatsPossibility). Activate runs one attack.
/// </summary>
public class Skill : ScriptableObject
{
    public enum SkillStat { DAMAGE, COOLDOWN, TIME, SPEED, QUANTITY, DELAY_BETWEEN, HITS_TO_DESTROY, SCALE, FADE_AFTER, BOSS_MULT }

    [Serializable]
    public class SkillStatUpgrade
    {
        public SkillStat stat;
        public float value;
        public StackMode stackMode = StackMode.Additive;
    }

    /// <summary>
    /// One option offered when the skill levels up; text is the localization key shown on the card.
    /// </summary>
    [Serializable]
    public class UpgradePossibility
    {
        public string text;
        public List<SkillStatUpgrade> upgrades = new List<SkillStatUpgrade>();
    }

    [Serializable]
    public class UpgradeStatsPossibilities
    {
        public List<UpgradePossibility> UpgradesPossibilities = new List<UpgradePossibility>();
    }

    [Header("Info")]
    public string skillName;
    public string description;
    public string upgradeDescription;
    public Sprite sprite;
    public CharacterEnum characterIndex;
    public Element element;
    public int maxLevel = 10;

    [Header("Projectile")]
    public Projectile projectilePrefab;
    public bool aimIsMovingDir;
    public bool alignDirection;
    public bool randomRotation;
    public bool radial;
    public bool cone;
    public float coneAngle;
    public float angle;
    public float randomOffet;
    public bool destroyInsta;
    public bool fadeWithScaleToZero;
    public bool onOwner;
    public Color targetColor = Color.white;
    public float fadeInTime = 0.1f;
    public float fadeOutTime = 0.2f;
    public float scaleInitialTime = 0.1f;
    [SerializeReference]
    public List<Marker> marker = new List<Marker>();

    [Header("Enemy")]
    public float enemyWaitTimeToUseSkill;
    public bool lockWhileWait;

    [Header("Visual")]
    public GameObject specialEffectVisual;
    public bool specialEffectVisualOnOwner;

    [Header("Stats")]
    public StatusValue nDamage = new StatusValue(1, 0, 99999);
    public StatusValue nCooldown = new StatusValue(1, 0.05f, 999);
    public StatusValue nTime = new StatusValue(1, 0, 999);
    public StatusValue nSpeedMin = new StatusValue(5, 0, 999);
    public StatusValue nSpeedMax = new StatusValue(5, 0, 999);
    public StatusValue nQuantity = new StatusValue(1, 1, 999);
    public StatusValue nDelayBetween = new StatusValue(0.1f, 0, 999);
    public StatusValue nHitsToDestroy = new StatusValue(1, 1, 9999);
    public StatusValue nScale = new StatusValue(1, 0.01f, 999);
    public StatusValue nFadeAfter = new StatusValue(1, 0, 999);
    public StatusValue nBossMult = new StatusValue(1, 0, 999);
    public StatusValue nDamageBoolTimeMultiplier = new StatusValue(1, 0, 999);

    [Header("Levels")]
    public List<SkillStatUpgrade> levelUpgrades = new List<SkillStatUpgrade>();
    public UpgradeStatsPossibilities UpgradeSkillStatsPossibility = new UpgradeStatsPossibilities();
    public List<int> upgradeIndexes = new List<int>();

    // Keys of the modifiers the current level put on the stats, so a new level replaces them
    // without touching modifiers added from outside (relics).
    [NonSerialized] List<KeyValuePair<StatusValue, string>> levelKeys = new List<KeyValuePair<StatusValue, string>>();
    [NonSerialized] int appliedLevel = -1;
    [NonSerialized] List<int> appliedIndexes;
    [NonSerialized] int appliedIndexCount;

    /// <summary>
    /// Base attack: shows the skill's visual on the caster. Subclasses spawn what they attack with.
    /// </summary>
    public virtual void Activate(SkillActivateInfo info)
    {
        SpecialEffectVisual(info.own);
    }

    public void SpecialEffectVisual(Actor actor)
    {
        if (specialEffectVisual == null || actor == null) return;
        GameObject visual = SimplePool.Spawn(specialEffectVisual, actor.center.position, Quaternion.identity);
        if (specialEffectVisualOnOwner)
        {
            visual.transform.SetParent(actor.center);
            visual.transform.localScale = specialEffectVisual.transform.localScale;
            actor.visuals.Add(visual);
        }
    }

    /// <summary>
    /// Puts the stats at the given level with the chosen upgrade options. Nothing is recalculated
    /// when level and options are unchanged.
    /// </summary>
    public void SetSkillLevel(int level)
    {
        if (levelKeys == null) levelKeys = new List<KeyValuePair<StatusValue, string>>();
        if (upgradeIndexes == null) upgradeIndexes = new List<int>();
        if (level == appliedLevel && upgradeIndexes == appliedIndexes && upgradeIndexes.Count == appliedIndexCount) return;

        foreach (var key in levelKeys)
        {
            key.Key.RemoveModifier(key.Value);
        }
        levelKeys.Clear();

        for (int i = 0; i < level; i++)
        {
            foreach (SkillStatUpgrade upgrade in levelUpgrades)
            {
                AddLevelModifier(upgrade);
            }
        }

        List<UpgradePossibility> possibilities = UpgradeSkillStatsPossibility.UpgradesPossibilities;
        foreach (int index in upgradeIndexes)
        {
            if (index < 0 || index >= possibilities.Count) continue;
            foreach (SkillStatUpgrade upgrade in possibilities[index].upgrades)
            {
                AddLevelModifier(upgrade);
            }
        }

        appliedLevel = level;
        appliedIndexes = upgradeIndexes;
        appliedIndexCount = upgradeIndexes.Count;
    }

    void AddLevelModifier(SkillStatUpgrade upgrade)
    {
        foreach (StatusValue value in GetStats(upgrade.stat))
        {
            levelKeys.Add(new KeyValuePair<StatusValue, string>(value, value.AddModifier(upgrade.value, upgrade.stackMode)));
        }
    }

    IEnumerable<StatusValue> GetStats(SkillStat stat)
    {
        switch (stat)
        {
            case SkillStat.DAMAGE: yield return nDamage; break;
            case SkillStat.COOLDOWN: yield return nCooldown; break;
            case SkillStat.TIME: yield return nTime; break;
            case SkillStat.SPEED: yield return nSpeedMin; yield return nSpeedMax; break;
            case SkillStat.QUANTITY: yield return nQuantity; break;
            case SkillStat.DELAY_BETWEEN: yield return nDelayBetween; break;
            case SkillStat.HITS_TO_DESTROY: yield return nHitsToDestroy; break;
            case SkillStat.SCALE: yield return nScale; break;
            case SkillStat.FADE_AFTER: yield return nFadeAfter; break;
            case SkillStat.BOSS_MULT: yield return nBossMult; break;
        }
    }

    /// <summary>
    /// Drops every modifier, level ones and those added from outside, back to the base values.
    /// </summary>
    public void ResetValues()
    {
        foreach (SkillStat stat in Enum.GetValues(typeof(SkillStat)))
        {
            foreach (StatusValue value in GetStats(stat))
            {
                value.ResetValue();
            }
        }
        nDamageBoolTimeMultiplier.ResetValue();
        if (levelKeys != null) levelKeys.Clear();
        appliedLevel = -1;
    }

    /// <summary>
    /// Damage at the level, scaled by the owner's damage multiplier and the one of the skill's
    /// element. Without an owner status the skill's own damage is returned.
    /// </summary>
    public float GetDamage(int level, ActorStatus ownerStatus)
    {
        SetSkillLevel(level);
        float damage = nDamage.Value;
        if (ownerStatus != null)
        {
            Status status = ownerStatus.status;
            damage *= status.BaseDamageMultiplier.Value * GetElementMultiplier(status);
        }
        return damage;
    }

    float GetElementMultiplier(Status status)
    {
        switch (element)
        {
            case Element.FIRE: return status.FireDamageMultiplier.Value;
            case Element.ELETRIC: return status.EletricDamageMultiplier.Value;
            case Element.WATER: return status.WaterDamageMultiplier.Value;
            case Element.GRASS: return status.GrassDamageMultiplier.Value;
            case Element.CRYSTAL: return status.CrystalDamageMultiplier.Value;
            default: return 1;
        }
    }

    public float GetTime(int level)
    {
        SetSkillLevel(level);
        return nTime.Value;
    }

    public float GetRandomSpeed(int level = 0)
    {
        SetSkillLevel(level);
        return UnityEngine.Random.Range(nSpeedMin.Value, nSpeedMax.Value);
    }

    public int GetHitsToDestroy(int level)
    {
        SetSkillLevel(level);
        return Mathf.RoundToInt(nHitsToDestroy.Value);
    }

    /// <summary>
    /// The skill's scale times the owner's ScaleMulti, never below 0.1.
    /// </summary>
    public float GetScaleMultiplier(int level, Actor owner)
    {
        SetSkillLevel(level);
        float ownerScale = owner != null ? owner.status.status.ScaleMulti.Value : 1;
        return Mathf.Max(0.1f, nScale.Value * ownerScale);
    }

    public int GetQuantity(int level)
    {
        SetSkillLevel(level);
        return Mathf.Max(1, Mathf.RoundToInt(nQuantity.Value));
    }

    public float GetDelayBetween(int level)
    {
        SetSkillLevel(level);
        return nDelayBetween.Value;
    }

    public float GetFadeAfter(int level)
    {
        SetSkillLevel(level);
        return nFadeAfter.Value;
    }
}
