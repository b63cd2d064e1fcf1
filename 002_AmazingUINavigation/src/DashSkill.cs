/*
 * Starts a dash-jump on the owner using dashJumpSkillParams, after a visual effect call and after
 * copying in the caller's skill level. UpdateValues copies the hidden single-value fields into
 * those params, so those fields have no effect until it runs.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ScriptableObjects/Skills/DashSkill", order = 1)]
public class DashSkill : Skill
{
    [Header("Dash params")]
    [HideInInspector] public bool ignoreEnemyCollisions;
    [HideInInspector] public float dashForce = 3f;
    [HideInInspector] public float dashTime = 0.5f;
    [HideInInspector] public float initialTime;
    [HideInInspector] public float endTime;
    [HideInInspector] public SkillStruct onStartSkill;
    [HideInInspector] public SkillStruct onEndSkill;

    public DashJumpSkillParams dashJumpSkillParams;

    public override void Activate(SkillActivateInfo info)
    {
        SpecialEffectVisual(info.own);

        // The params object lives on the asset, so every user of this skill sees the level written
        // here.
        dashJumpSkillParams.skillLevel = info.skillLevel;
        info.own.DashJumpSkill(dashJumpSkillParams);
    }

    public void UpdateValues()
    {
        dashJumpSkillParams.ignoreEnemyCollisions = ignoreEnemyCollisions;
        dashJumpSkillParams.dashForce = dashForce;
        dashJumpSkillParams.dashTime = dashTime;

        // Clearing before adding leaves exactly one cloned entry in each list, however often this
        // runs. Cloning means later edits to the hidden fields do not reach the params.
        dashJumpSkillParams.onEndSkill.Clear();
        dashJumpSkillParams.onStartSkill.Clear();

        dashJumpSkillParams.onEndSkill.Add((SkillStruct)onEndSkill.Clone());
        dashJumpSkillParams.onStartSkill.Add((SkillStruct)onStartSkill.Clone());

        dashJumpSkillParams.initialTime = initialTime;
        dashJumpSkillParams.endTime = endTime;
    }
}
