using UnityEngine;

/// <summary>
/// A skill asset as one actor holds it: its level, the cooldown timer that counts up to Cooldown,
/// how many times it was used and the coroutine that runs it.
/// </summary>
[System.Serializable]
public class SkillStruct : System.ICloneable
{
    public Skill skill;
    public int skillLevel;
    [HideInInspector] public int timesUsed;
    [HideInInspector] public float timer;
    /// <summary>
    /// Set by the holder's RecalculateCds from its cooldown reduction; 1 leaves the skill's own
    /// cooldown unchanged.
    /// </summary>
    [HideInInspector] public float cooldownMultiplier = 1;
    public Coroutine skillCorou;

    /// <summary>
    /// Seconds between uses at the current level, never below 0.05.
    /// </summary>
    public float Cooldown
    {
        get
        {
            if (skill == null) return 0;
            skill.SetSkillLevel(skillLevel);
            float multiplier = cooldownMultiplier > 0 ? cooldownMultiplier : 1;
            return Mathf.Max(0.05f, skill.nCooldown.Value * multiplier);
        }
    }

    public bool MaxLevel()
    {
        return skill == null || skillLevel >= skill.maxLevel;
    }

    /// <summary>
    /// Copies level and counters; the skill asset itself is shared. The copy starts with its own
    /// timer but no running coroutine.
    /// </summary>
    public object Clone()
    {
        SkillStruct clone = (SkillStruct)MemberwiseClone();
        clone.skillCorou = null;
        return clone;
    }
}
