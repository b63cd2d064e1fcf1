using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A playable character: its creature data, support skill, traits, element, portraits and
/// localization keys. unlocked is filled from the save by DataCarrier.
/// </summary>
[CreateAssetMenu(fileName = "Character", menuName = "ScriptableObjects/Character", order = 1)]
public class Character : ScriptableObject, System.ICloneable
{
    public CharacterEnum characterEnum;
    public PokemonScriptable character;

    [Header("Texts")]
    public string characterName;
    public string characterTitle;
    public string characterUnlock;
    public string characterLore;

    [Header("Info")]
    public Element characterElement;
    public Gender gender;
    public Sprite characterHead;
    public Sprite characterPortraitFixedSize;
    public List<Trait> traits = new List<Trait>();

    [Header("Support")]
    public SkillStruct characterSupp;

    [Header("Unlock")]
    public bool unlocked;
    public bool shardPower;
    /// <summary>
    /// Disabled characters are left out of the game: hidden in menus and not counted.
    /// </summary>
    public bool isEnabled = true;
    /// <summary>
    /// Characters unlocked by a special condition stay hidden from trait lists until unlocked.
    /// </summary>
    public bool specialCondition;

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public bool HasSpecialCondition()
    {
        return specialCondition;
    }

    /// <summary>
    /// A runtime copy of the asset with its own support skill entry, so level changes on the copy
    /// leave the asset alone.
    /// </summary>
    public object Clone()
    {
        Character clone = Instantiate(this);
        clone.name = name;
        if (characterSupp != null) clone.characterSupp = (SkillStruct)characterSupp.Clone();
        return clone;
    }
}
