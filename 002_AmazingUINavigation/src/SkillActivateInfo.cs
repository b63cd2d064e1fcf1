/*
 * Data bag passed to skills: who acts, aim directions, level, counts and upgrades.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillActivateInfo
{
    public Actor own;
    public PokemonScriptable ownInfo;
    public Vector2 initialDir;
    public Vector2 dir;
    public int attackIndex;
    public int attackTimes;
    public Skill skill;
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<int> upgradesIndexes = new();
    public int skillLevel;
    public int quantity;
    public int timesUsed;
}
