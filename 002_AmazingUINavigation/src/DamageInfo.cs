using UnityEngine;

/// <summary>
/// DamageInfo: classe to compact all necessary info to calc and call any damage source
/// </summary>
public class DamageInfo
{
    /// <summary>
    /// Damage is attributed to the enemy side unless set otherwise.
    /// </summary>
    public CharacterEnum character = CharacterEnum.Enemy;
    
    public float damage;
    
    public PokemonScriptable damageOwnerInfo;

    public Element element;

    public DamageType damageType;

    public Actor damageOwner;

    public Actor target;

    public Vector3 damagePosition;

    public bool crit;

    /// <summary>
    /// Defaults to 1, a neutral multiplier.
    /// </summary>
    public float damageBoolTimerMultiplier = 1f;
}
