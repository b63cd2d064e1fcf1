/*
 * Holds one actor's runtime combat data: current hit points and revives, a Status of stat values,
 * skill lists picked by the shardPower flag, collision and shadow geometry, and notification
 * events. Heal and Damage change currentHp, keep it between 0 and the HP stat, then raise
 * onChangeHp together with onHeal, or with onGetDamage and onDeath, so listeners hear of every
 * change. Clone gives each copy its own Status, while the lists and UnityEvent objects stay shared
 * with the source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ActorStatus : System.ICloneable {
    public MovimentType movimentType;
    public Element element;

    public float currentHp;
    public int currentRevives;

    public Status status;

    [Header("Random Skills")]
    public bool randomSkill = false;
    public bool dontRepeatPreviousRandom = false;
    public Vector2 randomSkillminMaxValues;

    [Header("SHARD POWER")]
    public bool shardPower;
    public bool lockMov;

    [Header("Actions")]
    [SerializeReference]
    public List<BaseAction> OnStartActions = new List<BaseAction>();

    [Header("On Start Skills")]
    public List<SkillStruct> startSkills = new List<SkillStruct>();

    [Header("Skills")]
    public bool updateSkills = true;
    public List<SkillStruct> skills = new List<SkillStruct>();

    [Header("Skills Shard Power")]
    public List<SkillStruct> skillsShardPower = new List<SkillStruct>();

    public float firstRandomSkillTime = -1;

    public List<SkillStruct> randomTimeSkills = new List<SkillStruct>();

    [Header("On Death Skills")]
    [Range(0, 1)]
    public float onDeathActivationChance = 0.5f;

    public List<SkillStruct> onDeathSkills = new List<SkillStruct>();

    public float mass = 1;

    public Vector3 centerPosition = new Vector3(0, 0.4f, 0);

    public Vector2 offset = new Vector2(0, 0.4f);

    public float radius = 0.28f;

    public Size size;

    public Vector3 shadowPosition = new Vector3(0, 0.071f, 0);
    public Vector3 shadowScale = new Vector3(1.18f, 1, 1);
    public Sprite shadowSprite;
    public UnityEvent<float,Actor> onGetDamage;
    public UnityEvent<float> onHeal;
    public event Action onChangeHp;
    public event Action onGetXp;
    public event Action onLevelUp;
    public event Action onDeath;

    public void LevelUp() {
        if (onLevelUp != null) {
            onLevelUp();
        }
    }

    /// <summary>
    /// The Player check runs first, so a player gets 10 whatever its movimentType; any other actor
    /// gets 7 for FLY, 11 for GHOST and 6 otherwise.
    /// </summary>
    public int GetLayer(Actor actor) {
        if (actor is Player) {
            return 10;
        }

        switch (this.movimentType) {
            case MovimentType.FLY:
                return 7;
            case MovimentType.GHOST:
                return 11;
            default:
                return 6;
        }
    }
    public float GetXpValuePerLevel2(int level) {
        return 3 * level * level + 6 * level - 5;
    }
    /// <summary>
    /// The formula is computed in int before widening to float: level 1 gives 3+6-5 = 4, level 2
    /// gives 12+12-5 = 19, level 0 gives -5.
    /// </summary>
    public float GetXpValuePerLevel(int level) {
        return 3 * level * level + 6 * level - 5;
    }
    public float GetSpeed() {
        return this.status.Speed.Value;
    }
    public float GetDamage() {
        return 0;
    }
    /// <summary>
    /// The heal is scaled by HealMultiplier and capped at the HP stat; the return value is what was
    /// really gained. For example, currentHp 90, HP 100, heal 20 with multiplier 1 gives 110, which
    /// is cut to 100, so 10 is returned. onHeal fires only on a positive gain, but onChangeHp
    /// always fires.
    /// </summary>
    public float Heal(float healValue) {
        float currentHP = this.currentHp;
        this.currentHp += healValue * status.HealMultiplier.Value;
        if (this.currentHp > this.status.HP.Value) {
            this.currentHp = this.status.HP.Value;
        }
        float totalHealed = this.currentHp - currentHP;
        if (totalHealed > 0) {
            if (onHeal != null)
                onHeal.Invoke(totalHealed);
        }
        if (onChangeHp != null)
            onChangeHp();
        return totalHealed;
    }

    public void ChangeHp() {
        if (onChangeHp != null)
            onChangeHp();
    }

    /// <summary>
    /// damageValue is subtracted as given, with no armor or multiplier here. onGetDamage receives
    /// the full value even when it exceeds the remaining hp. onDeath fires on every call that
    /// leaves hp at 0, including hits on an already dead actor. The return value is true when the
    /// actor is dead.
    /// </summary>
    public bool Damage(float damageValue, Actor actor) {
        this.currentHp -= damageValue;
        if (this.currentHp < 0) {
            this.currentHp = 0;
        }
        if (onChangeHp != null)
            onChangeHp();
        if (onGetDamage != null)
            onGetDamage.Invoke(damageValue, actor);
        if (onDeath != null && currentHp <= 0)
            onDeath();
        return (currentHp <= 0);
    }

    /// <summary>
    /// Only the HP stat is recomputed. currentHp is left as it is, so it can sit above a lowered
    /// maximum until a later Heal clamps it.
    /// </summary>
    public void UpdateHp(bool heal = false) {
        float lastMaxHp = this.status.HP.Value;
        
        this.status.HP.UpdateValue();
        if (onChangeHp != null)
            onChangeHp();
    }


    public bool IsDead() {
        return currentHp <= 0;
    }

    public bool IsFullLife() {
        return currentHp >= this.status.HP.Value;
    }

    public object Clone() {
        ActorStatus value = (ActorStatus)this.MemberwiseClone();
        // MemberwiseClone left the copy pointing at the source's Status; without this line, stat
        // changes on one actor would show on the other.
        value.status = (Status)value.status.Clone();
        return value;
    }

    public float GetHPAlphaValue() {
        // For example, 25 current out of 100 HP gives 0.25.
        return currentHp / status.HP.Value;
    }
    public bool isCrit() {
        // The roll is a float from 0 to 100, so the CriticalChance value acts as a percentage.
        return UnityEngine.Random.Range(0f, 100f) <= this.status.GetStatus(StatusEnum.CRITICAL_CHANCE).Value;
    }

    public List<SkillStruct> GetSkills() {
        // This returns the list object itself, so edits by the caller change this actor's skills.
        return shardPower ? skillsShardPower : skills;
    }
    public List<SkillStruct> GetSkills(bool shardPower) {
        return shardPower ? skillsShardPower : skills;
    }
}
