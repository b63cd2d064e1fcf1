using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data: every character, relic, stage, story, trait and recipe. The lists are indexed
/// by the enums and save slots that read them, so their order must match (characterList by
/// CharacterEnum, elementColors by Element, relics with the empty entry at index 0).
/// </summary>
[CreateAssetMenu(fileName = "CharacterInfo", menuName = "ScriptableObjects/CharacterInfo", order = 1)]
public class CharacterInfo : ScriptableObject
{
    [Header("Characters")]
    public List<Character> characterList = new List<Character>();
    public List<Trait> traits = new List<Trait>();
    public List<Color> elementColors = new List<Color>();
    public UpgradeCost upgradeCost = new UpgradeCost();

    [Header("Relics")]
    public List<RelicInfo> relics = new List<RelicInfo>();

    [Header("Stages")]
    public List<StageSO> stages = new List<StageSO>();
    public List<Story> stories = new List<Story>();

    [Header("Recipes")]
    public List<Blessing> blessings = new List<Blessing>();

    [Header("Events")]
    public EventRewardPool EventRewards = new EventRewardPool();

    /// <summary>
    /// Returns null when no relic has that id.
    /// </summary>
    public RelicInfo GetRelicById(string id)
    {
        return relics.Find(r => r.relic != null && r.relic.id == id);
    }
}
