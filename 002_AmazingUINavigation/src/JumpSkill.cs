/*
 * A skill asset that hands its work to the owner's dash-jump routine. Activate writes the current
 * skill level into dashJumpSkillParams and passes that object to info.own.DashJumpSkill. The
 * hidden fields are a second source of values that reach the params only when UpdateValues
 * rebuilds them, so editing those fields alone changes nothing at activation.
 */
using System;
using DG.Tweening;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Splines;
using Object = UnityEngine.Object;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skills/JumpSkill (use dash skill)", order = 1)]
public class JumpSkill : Skill
{
    [Header("Dash skill params")] public DashJumpSkillParams dashJumpSkillParams;

    [HideInInspector] public bool ignoreEnemyCollisions = false;
    [HideInInspector] public float dashForce = 3f;
    [HideInInspector] public float jumpForce = 1f;
    [HideInInspector] public float jumpTime = 0.5f;
    [HideInInspector] public SkillStruct onEndSkill;
    [HideInInspector] public SkillStruct onStartSkill;
    [HideInInspector] public float initialTime;
    [HideInInspector] public float endTime;


    public override void Activate(SkillActivateInfo info)
    {
        // This writes into the asset's own params object, so each activation overwrites the same
        // skillLevel just before the call.
        dashJumpSkillParams.skillLevel = info.skillLevel;
        info.own.DashJumpSkill(dashJumpSkillParams);
    }

    public void UpdateValues()
    {
        dashJumpSkillParams = new DashJumpSkillParams();
        dashJumpSkillParams.ignoreEnemyCollisions = ignoreEnemyCollisions;
        dashJumpSkillParams.dashForce = dashForce;
        // The names don't line up: jumpForce feeds jumpHeight, and jumpTime feeds dashTime.
        dashJumpSkillParams.jumpHeight = jumpForce;
        dashJumpSkillParams.dashTime = jumpTime;
        // Clearing before adding leaves one start entry and one end entry, taken from this asset's
        // fields.
        dashJumpSkillParams.onEndSkill.Clear();
        dashJumpSkillParams.onStartSkill.Clear();
        dashJumpSkillParams.onEndSkill.Add((SkillStruct)onEndSkill.Clone());
        dashJumpSkillParams.onStartSkill.Add((SkillStruct)onStartSkill.Clone());
        dashJumpSkillParams.initialTime = initialTime;
        dashJumpSkillParams.endTime = endTime;
    }
}
