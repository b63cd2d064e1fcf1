/*
 * Serializable settings for a curve-driven dash. GetFullTime returns the dash duration plus the
 * lead-in and trailing times, so the defaults of 0.5, 0 and 0 give 0.5.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DashCurveSkillParams
{
    public int dashTimes = 1;
    [Tooltip("Curva que define a velocidade ao longo do tempo (0-1)")]
    public AnimationCurve dashCurve = AnimationCurve.Linear(0, 1, 1, 0);
    public float dashDuration = 0.5f;
    public float dashMaxSpeed = 10f;

    public float initialTime;
    public float endTime;
    public bool ignoreEnemyCollisions;
    public bool lookAtDashPos;
    public bool forceAimDir;
    
    public int skillLevel;

    public float GetFullTime()
    {
        return dashDuration + initialTime + endTime;
    }

    public List<SkillStruct> onStartSkill = new();
    public List<SkillStruct> onEndSkill = new();
    public bool canUseWhileOtherDash = true;
}
