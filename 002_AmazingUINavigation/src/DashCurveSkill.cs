/*
 * Passes activation to the owner's DashCurveSkill. It first writes the caller's skill level onto
 * the params stored on this asset, and every activation shares those params.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ScriptableObjects/Skills/DashCurveSkill", order = 1)]
public class DashCurveSkill : Skill
{
    [Header("Dash skill params")]
    public DashCurveSkillParams dashJumpSkillParams;

    public override void Activate(SkillActivateInfo info)
    {
        dashJumpSkillParams.skillLevel = info.skillLevel;
        info.own.DashCurveSkill(dashJumpSkillParams);
    }
}
