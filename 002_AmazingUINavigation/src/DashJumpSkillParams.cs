/*
 * Serializable settings for a dash that can also jump, handed to the owner's DashJumpSkill.
 * GetFullTime adds dashTime, initialTime and endTime, so 0.5, 0.1 and 0.2 give 0.8.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DashJumpSkillParams
{
    public int dashTimes = 1;
    public float dashInvulTime;
    public float dashForce = 3f;
    public float dashTime = 0.5f;
    public float jumpTimes = 1;
    public float jumpHeight;

    public float initialTime;
    public float endTime;
    public bool ignoreEnemyCollisions;
    public bool lookAtDashPos;
    public bool forceAimDir;
    /// <summary>
    /// The range attribute limits the inspector slider to values from 0 through 180.
    /// </summary>
    [Range(0, 180)]
    public float jumpAngleOffset;
    public bool randomizeJumpAngleSide;
    
    public int skillLevel;

    public float GetFullTime()
    {
        return dashTime + initialTime + endTime;
    }

    public List<SkillStruct> onStartSkill = new();
    public List<SkillStruct> onEndSkill = new();
    public bool canUseWhileOtherDash = true;
}
