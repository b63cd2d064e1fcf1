/*
 * Groups every StatusValue stat an actor has, plus a dash trail colour and a jump height.
 * GetStatus maps a StatusEnum to the matching field, so callers can read or change a stat by enum.
 * Clone gives a copy its own StatusValue objects, and Initialize runs a reset pass over the stats
 * followed by an update pass. ActorStatus keeps one Status and reads HP, Speed, HealMultiplier and
 * CriticalChance from it.
 */
using UnityEngine;

[System.Serializable]
public class Status : System.ICloneable {
    /// <summary>
    /// Each stat is a separate StatusValue object built from three numbers whose meaning belongs to
    /// StatusValue. Adding a stat here also means adding it to Clone, to the Initialize passes it
    /// should join, and to GetStatus if it is to be reachable by StatusEnum. ActorStatus uses
    /// HP.Value as the ceiling for currentHp in Heal and IsFullLife, and as the divisor in
    /// GetHPAlphaValue.
    /// </summary>
    public StatusValue HP = new StatusValue(1, 0, 100000);
    /// <summary>
    /// ActorStatus.GetSpeed returns Speed.Value directly.
    /// </summary>
    public StatusValue Speed = new StatusValue(0.1f, 0, 999);
    public StatusValue BaseDamage = new StatusValue(0, 0, 999);
    public StatusValue Armor = new StatusValue(0, -100, 999);
    public StatusValue HpRegen = new StatusValue(0, 0, 999);
    public StatusValue HpRegenTime = new StatusValue(3, 0, 999);
    public StatusValue IvulnerabilityTime = new StatusValue(0.05f, 0, 5);
    public StatusValue Revive = new StatusValue(0, 0, 5);
    public StatusValue PickupRange = new StatusValue(1, 1, 999);
    public StatusValue TurnSpeed = new StatusValue(0, 0, 999);
    public StatusValue XPMultiplier = new StatusValue(1, 1, 999);
    public StatusValue CoinMultiplier = new StatusValue(1, 1, 999);
    /// <summary>
    /// ActorStatus.Heal multiplies every heal by this value before capping at HP. For example, 1.5
    /// turns a heal of 10 into 15.
    /// </summary>
    public StatusValue HealMultiplier = new StatusValue(1, 0, 999);
    public StatusValue ReviveSpeedMultiplier = new StatusValue(1, 0, 999);
    public StatusValue Rerolls = new StatusValue(3, 0, 999);
    public StatusValue HealAtLvlUp = new StatusValue(0, 0, 999);
    public StatusValue SpeedAtGetDamage = new StatusValue(0, 0, 999);

    public StatusValue DashForce = new StatusValue(5, 0, 999);
    public StatusValue DashTime = new StatusValue(0.3f, 0, 999);
    public StatusValue DashInvulTime = new StatusValue(0, 0, 999);
    public StatusValue DashCooldown= new StatusValue(10, 0, 999);
    /// <summary>
    /// dashTrailColor is a plain Color, not a StatusValue, so GetStatus and Initialize have no
    /// entry for it.
    /// </summary>
    public Color dashTrailColor = Color.white;

    public StatusValue StatusResist = new StatusValue(0, 0, 1);
    public StatusValue Tenacity = new StatusValue(0, 0, 0.99f);

    public StatusValue CooldownReduction = new StatusValue(0,-1,999);
    /// <summary>
    /// ActorStatus.isCrit compares a 0 to 100 roll against this value, so any value of 100 or more
    /// makes every roll a crit.
    /// </summary>
    public StatusValue CriticalChance = new StatusValue(0, 0, 100);
    public StatusValue CriticalDamage = new StatusValue(0, 0, 999);
    public StatusValue ScaleMulti = new StatusValue(1,-0.9f,999);
    public StatusValue MainSkillDuplicationChance = new StatusValue(0, 0, 999);
    public StatusValue SuppSkillDuplicationChance = new StatusValue(0, 0, 999);
    public StatusValue DamageReceivedMultiplier = new StatusValue(1, -1, 999);

    public StatusValue BaseDamageMultiplier = new StatusValue(1, 0, 999);
    public StatusValue FireDamageMultiplier = new StatusValue(1, 0, 999);
    public StatusValue EletricDamageMultiplier = new StatusValue(1, 0, 999);
    public StatusValue WaterDamageMultiplier = new StatusValue(1, 0, 999);
    public StatusValue GrassDamageMultiplier = new StatusValue(1, 0, 999);
    public StatusValue CrystalDamageMultiplier = new StatusValue(1, 0, 999);
    /// <summary>
    /// Like dashTrailColor, jumpHeight has no StatusEnum case and is not touched by Initialize.
    /// </summary>
    public float jumpHeight = 0f;
    /// <summary>
    /// MemberwiseClone copies only references for the StatusValue fields, so each one is cloned
    /// again by hand. StatusValue fields not listed here stay shared with the
    /// source; dashTrailColor and jumpHeight are value types and are copied anyway.
    /// </summary>
    public object Clone() {
        // MemberwiseClone first copies every field, then each line below swaps one StatusValue
        // reference for a fresh clone. If a line were missing, that stat would stay shared, and a
        // change made through the copy would also appear on the source.
        Status status = (Status)MemberwiseClone();
        status.HP = (StatusValue)HP.Clone();
        status.Armor = (StatusValue)Armor.Clone();
        status.HpRegen = (StatusValue)HpRegen.Clone();
        status.HpRegenTime = (StatusValue)HpRegenTime.Clone();
        status.IvulnerabilityTime = (StatusValue)IvulnerabilityTime.Clone();
        status.Revive = (StatusValue)Revive.Clone();

        status.PickupRange = (StatusValue)PickupRange.Clone();

        status.Speed = (StatusValue)Speed.Clone();
        status.TurnSpeed = (StatusValue)TurnSpeed.Clone();
        status.XPMultiplier = (StatusValue)XPMultiplier.Clone();
        status.CoinMultiplier = (StatusValue)CoinMultiplier.Clone();
        status.HealMultiplier = (StatusValue)HealMultiplier.Clone();
        status.ReviveSpeedMultiplier = (StatusValue)ReviveSpeedMultiplier.Clone();
        status.Rerolls = (StatusValue)Rerolls.Clone();
        status.HealAtLvlUp = (StatusValue)HealAtLvlUp.Clone();
        status.SpeedAtGetDamage = (StatusValue)SpeedAtGetDamage.Clone();

        status.DashForce = (StatusValue)DashForce.Clone();
        status.DashTime = (StatusValue)DashTime.Clone();
        status.DashInvulTime = (StatusValue)DashInvulTime.Clone();
        status.DashCooldown = (StatusValue)DashCooldown.Clone();

        status.MainSkillDuplicationChance = (StatusValue)MainSkillDuplicationChance.Clone();
        status.SuppSkillDuplicationChance = (StatusValue)SuppSkillDuplicationChance.Clone();

        status.Tenacity = (StatusValue)Tenacity.Clone();
        status.StatusResist = (StatusValue)StatusResist.Clone();

        status.BaseDamage = (StatusValue)BaseDamage.Clone();
        status.CooldownReduction = (StatusValue)CooldownReduction.Clone();
        status.CriticalChance = (StatusValue)CriticalChance.Clone();
        status.CriticalDamage = (StatusValue)CriticalDamage.Clone();

        status.DamageReceivedMultiplier = (StatusValue)DamageReceivedMultiplier.Clone();

        status.BaseDamageMultiplier = (StatusValue)BaseDamageMultiplier.Clone();
        status.FireDamageMultiplier = (StatusValue)FireDamageMultiplier.Clone();
        status.EletricDamageMultiplier = (StatusValue)EletricDamageMultiplier.Clone();
        status.WaterDamageMultiplier = (StatusValue)WaterDamageMultiplier.Clone();
        status.GrassDamageMultiplier = (StatusValue)GrassDamageMultiplier.Clone();
        status.CrystalDamageMultiplier = (StatusValue)CrystalDamageMultiplier.Clone();
        // After this line, every StatusValue field declared above has been replaced. The order of
        // the lines does not matter, because each clone reads only the source's own field.
        status.ScaleMulti = (StatusValue)ScaleMulti.Clone();
        return status;
    }

    /// <summary>
    /// Each handled StatusEnum value maps to exactly one field, and each StatusValue field has a
    /// case. The object returned is the live field, not a copy, so changing it changes this Status.
    /// ActorStatus.isCrit fetches CRITICAL_CHANCE this way.
    /// </summary>
    public StatusValue GetStatus(StatusEnum status) {
        switch (status) {
            case StatusEnum.HP:
                return HP;
            case StatusEnum.ARMOR:
                return Armor;
            case StatusEnum.HP_REGEN:
                return HpRegen;
            case StatusEnum.HP_REGEN_TIME:
                return HpRegenTime;
            case StatusEnum.IVULNERABILITY_TIME:
                return IvulnerabilityTime;
            case StatusEnum.REVIVE:
                return Revive;
            case StatusEnum.PICKUP_RANGE:
                return PickupRange;
            case StatusEnum.SPEED:
                return Speed;
            case StatusEnum.TURN_SPEED:
                return TurnSpeed;

            case StatusEnum.XP_MULTIPLIER:
                return XPMultiplier;

            case StatusEnum.BASE_DAMAGE:
                return BaseDamage;
            case StatusEnum.CDR:
                return CooldownReduction;
            case StatusEnum.CRITICAL_CHANCE:
                return CriticalChance;
            case StatusEnum.CRITICAL_DAMAGE:
                return CriticalDamage;

            case StatusEnum.BASE_DAMAGE_MULTIPLIER:
                return BaseDamageMultiplier;
            case StatusEnum.FIRE_DAMAGE_MULTIPLIER:
                return FireDamageMultiplier;
            case StatusEnum.ELETRIC_DAMAGE_MULTIPLIER:
                return EletricDamageMultiplier;
            case StatusEnum.WATER_DAMAGE_MULTIPLIER:
                return WaterDamageMultiplier;
            case StatusEnum.GRASS_DAMAGE_MULTIPLIER:
                return GrassDamageMultiplier;
            case StatusEnum.CRYSTAL_DAMAGE_MULTIPLIER:
                return CrystalDamageMultiplier;
            case StatusEnum.SCALE_MULTIPLIER:
                return ScaleMulti;
            case StatusEnum.COIN_MULTIPLIER:
                return CoinMultiplier;
            case StatusEnum.MAIN_SKILL_DUPLI:
                return MainSkillDuplicationChance;
            case StatusEnum.SUPP_SKILL_DUPLI:
                return SuppSkillDuplicationChance;
            case StatusEnum.DAMAGE_RECEIVED_MULTIPLIER:
                return DamageReceivedMultiplier;
            case StatusEnum.HEAL_MULTIPLIER:
                return HealMultiplier;
            case StatusEnum.REVIVE_SPEED_MULTIPLIER:
                return ReviveSpeedMultiplier;

            case StatusEnum.DASH_FORCE:
                return DashForce;
            case StatusEnum.DASH_COOLDOWN:
                return DashCooldown;
            case StatusEnum.DASH_IVUL:
                return DashInvulTime;
            case StatusEnum.DASH_TIME:
                return DashTime;

            case StatusEnum.STATUS_RESIST:
                return StatusResist;
            case StatusEnum.TENACITY:
                return Tenacity;
            case StatusEnum.REROLLS:
                return Rerolls;
            case StatusEnum.SPEED_AT_GETDAMAGE:
                return SpeedAtGetDamage;
            case StatusEnum.HEAL_AT_LVLUP:
                return HealAtLvlUp;

        }
        // This is reached only for an enum value with no case above. It logs an error and returns
        // null, and a caller that reads .Value on the result without a check, as isCrit does, then
        // throws a NullReferenceException.
        Debug.LogError("Status not found!");
        return null;
    }

    

    /// <summary>
    /// Works in two passes: every ResetValue call comes before any UpdateValue call, so no stat is
    /// updated while another is still unreset. The passes cover different fields: Tenacity and
    /// StatusResist appear only in the update pass, while HpRegenTime, ReviveSpeedMultiplier,
    /// Rerolls, SpeedAtGetDamage, HealAtLvlUp and the four dash stats appear only in the reset
    /// pass. A new stat must be added to whichever passes it should take part in.
    /// </summary>
    public void Initialize() {
        this.HP.ResetValue();
        this.Armor.ResetValue();
        this.HpRegen.ResetValue();
        this.HpRegenTime.ResetValue();
        this.IvulnerabilityTime.ResetValue();
        this.Revive.ResetValue();

        this.PickupRange.ResetValue();

        this.Speed.ResetValue();
        this.TurnSpeed.ResetValue();
        this.XPMultiplier.ResetValue();

        this.BaseDamage.ResetValue();
        this.CooldownReduction.ResetValue();
        this.CriticalChance.ResetValue();
        this.CriticalDamage.ResetValue();

        this.BaseDamageMultiplier.ResetValue();
        this.FireDamageMultiplier.ResetValue();
        this.EletricDamageMultiplier.ResetValue();
        this.WaterDamageMultiplier.ResetValue();
        this.GrassDamageMultiplier.ResetValue();
        this.CrystalDamageMultiplier.ResetValue();
        this.ScaleMulti.ResetValue();
        this.CoinMultiplier.ResetValue();
        this.MainSkillDuplicationChance.ResetValue();
        this.SuppSkillDuplicationChance.ResetValue();

        this.DamageReceivedMultiplier.ResetValue();
        this.HealMultiplier.ResetValue();
        this.ReviveSpeedMultiplier.ResetValue();
        this.Rerolls.ResetValue();
        this.SpeedAtGetDamage.ResetValue();
        this.HealAtLvlUp.ResetValue();

        this.DashForce.ResetValue();
        this.DashTime.ResetValue();
        this.DashCooldown.ResetValue();
        this.DashInvulTime.ResetValue();

        // The update pass starts here, only after all the resets above have run.
        this.HP.UpdateValue();
        this.Armor.UpdateValue();
        this.HpRegen.UpdateValue();
        this.IvulnerabilityTime.UpdateValue();
        this.Revive.UpdateValue();

        this.PickupRange.UpdateValue();

        this.Speed.UpdateValue();
        this.TurnSpeed.UpdateValue();
        this.XPMultiplier.UpdateValue();

        this.BaseDamage.UpdateValue();
        this.CooldownReduction.UpdateValue();
        this.CriticalChance.UpdateValue();
        this.CriticalDamage.UpdateValue();

        this.BaseDamageMultiplier.UpdateValue();
        this.FireDamageMultiplier.UpdateValue();
        this.EletricDamageMultiplier.UpdateValue();
        this.WaterDamageMultiplier.UpdateValue();
        this.GrassDamageMultiplier.UpdateValue();
        this.CrystalDamageMultiplier.UpdateValue();
        this.ScaleMulti.UpdateValue();
        this.CoinMultiplier.UpdateValue();
        this.MainSkillDuplicationChance.UpdateValue();
        this.SuppSkillDuplicationChance.UpdateValue();

        this.DamageReceivedMultiplier.UpdateValue();
        this.HealMultiplier.UpdateValue();

        // Tenacity and StatusResist are updated here even though the reset pass has no line for
        // them.
        this.Tenacity.UpdateValue();
        this.StatusResist.UpdateValue();
    }
}
