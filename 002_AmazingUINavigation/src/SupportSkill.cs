using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character's support skill: it calls the support creature beside its owner, which casts skills
/// and leaves. A clone skill has the owner cast the support's skills itself, with no creature.
/// </summary>
[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skills/SupportSkill", order = 1)]
public class SupportSkill : Skill
{
    [Header("Support")]
    public Support supportPrefab;
    public List<Skill> skills = new List<Skill>();
    public SupportAimType aimType = SupportAimType.Closest;
    public float spawnRadius = 1f;
    public bool cloneSkill;

    /// <summary>
    /// The skills the support casts, in order.
    /// </summary>
    public List<Skill> GetSkills()
    {
        return skills.FindAll(s => s != null);
    }

    public override void Activate(SkillActivateInfo info)
    {
        base.Activate(info);
        Actor owner = info.own.GetOwner();

        if (cloneSkill || supportPrefab == null)
        {
            foreach (Skill skill in GetSkills())
            {
                owner.NewAttack(new SkillStruct { skill = skill, skillLevel = info.skillLevel }, true);
            }
            return;
        }

        Vector3 position = owner.center.position + (Vector3)(Random.insideUnitCircle.normalized * spawnRadius);
        Support support = SimplePool.Spawn(supportPrefab.gameObject, position, Quaternion.identity).GetComponent<Support>();
        support.Setup(owner, this, info.skillLevel);
        owner.OnStartSupportSkill?.Invoke(support);
    }
}
