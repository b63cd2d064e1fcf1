/// <summary>
/// Shared enums for gameplay and options code: characters, boss and targeting modes, damage and
/// element types, stat keys, locomotion styles and wave completion rules. None holds logic, so
/// their integer values matter only where a member is stored, compared or cast.
/// </summary>
public enum BossState { IDLE, CHASING }
public enum PokeballType { POKEBALL, GREATBALL, ULTRABALL, MASTERBALL }
/// <summary>
/// Characters are numbered 0 to 21 without gaps, and the last four entries have explicit values
/// well past that range. Adding characters after LiuKong therefore leaves those four numbers
/// unchanged unless the count reaches 200.
/// </summary>
public enum CharacterEnum { 
    Sid = 0, 
    Braut = 1, 
    Deruto = 2, 
    Haus = 3,
    Kiara = 4,
    Nana = 5,
    Slap = 6,
    Zippy = 7,
    Dex = 8,
    Mossy = 9,
    Kai = 10,
    Juno = 11,
    Snarky = 12,
    Drip = 13,
    Klaus = 14,
    HopHop = 15,
    Lilac = 16,
    Edge = 17,
    Blip = 18,
    Dorian = 19,
    Akari = 20,
    LiuKong = 21,

    Enemy = 200, 
    Companion = 500, 
    Relic = 600, 
    Trait = 700 
}
public enum SupportAimType { SuppToMouse, PlayerDir, Random, Closest }
public enum ComparisonType { GreaterThan, LessThan, EqualTo, GreaterOrEqualTo, LessOrEqualTo }
public enum DamageType { NORMAL, POISON, BURN, TRUE_DAMAGE}
public enum UnlockState { LOCKED, ENABLED }
public enum Gender { MALE, FEMALE }
public enum StageStatusEnum { REWARD_MULTIPLIER, COIN_MULTIPLIER, SPAWN_RATE_MULTIPLIER}

public enum TraitStack {Additive, Substitutive}
public enum InputType { KEYBOARD, JOYSTICK}

public enum StackMode { Additive, Multiplicative }

public enum LocomotionMode {
    BASIC,
    MOVE_WITH_FORCE,
    PREDICT,
    SURROUND,
    ZIGZAG,
    NONE,
    ON_TREE,
    TELEPORT,
    ON_SPECIAL_POINT,
    HEALER,
    COWARD,
    RUNAWAY,
    DIGGER,
    SENOIDAL,
    LINKER,
    BOSS_AIM
}

/// <summary>
/// No member has an explicit value, so each integer is its position: HP is 0, TENACITY 31, REROLLS
/// 32 and HP_REGEN_TIME 35. Inserting a member shifts every later value.
/// </summary>
public enum StatusEnum
{
    HP,
    ARMOR,
    HP_REGEN,
    IVULNERABILITY_TIME,
    REVIVE,
    PICKUP_RANGE,
    SPEED,
    TURN_SPEED,
    XP_MULTIPLIER,
    BASE_DAMAGE,
    CDR,
    CRITICAL_CHANCE,
    CRITICAL_DAMAGE,
    BASE_DAMAGE_MULTIPLIER,
    FIRE_DAMAGE_MULTIPLIER,
    ELETRIC_DAMAGE_MULTIPLIER,
    WATER_DAMAGE_MULTIPLIER,
    GRASS_DAMAGE_MULTIPLIER,
    CRYSTAL_DAMAGE_MULTIPLIER,
    SCALE_MULTIPLIER,
    COIN_MULTIPLIER,
    MAIN_SKILL_DUPLI,
    SUPP_SKILL_DUPLI,
    DAMAGE_RECEIVED_MULTIPLIER,
    HEAL_MULTIPLIER,
    REVIVE_SPEED_MULTIPLIER,
    DASH_FORCE,
    DASH_TIME,
    DASH_IVUL,
    DASH_COOLDOWN,
    STATUS_RESIST,
    TENACITY,
    
    //Extra (not a Status)
    REROLLS,
    
    HEAL_AT_LVLUP,
    SPEED_AT_GETDAMAGE,                     //not a player attribute
    HP_REGEN_TIME
}

public enum Size { SMALL, MEDIUM, LARGE, CUSTOM }
/// <summary>
/// NONE is 0, so a default-initialized Element reads as NONE.
/// </summary>
public enum Element { NONE, FIRE, ELETRIC, WATER, GRASS, CRYSTAL, PRISMATIC }
public enum TargetType
{
    NONE,
    PLAYERFRONT,
    FRONT,
    CLOSESTENEMY,
    RANDOMENEMY,
    RANDOM
}
public enum TargetSelectType
{
    SELF,
    RANDOM_PLAYER,
    TARGET_PLAYER,
    NEAREST_ENEMY,
    RANDOM_ENEMY,
    MAP_CENTER
}

public enum MovimentType
{
    NORMAL,
    FLY,
    GHOST
}

public enum WavePassType
{
    STANDART,               //Time ends without upgrade
    BY_KILLS,               //For kill enemy non elite amount
    KILL_BOSS,              //For kill a boss
    SPECIAL_BEHAVIOR
}
