using UnityEngine;

/// <summary>
/// Carrier that crosses the field in a straight line at the skill's speed for the skill's time;
/// the missiles it drops are spawned through SpawnProjectile by the behaviour on the same object.
/// </summary>
public class MissileLineProjectile : Projectile
{
    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);
        // Despawn turned the collider off in this pooled object's last life.
        if (col) col.enabled = true;
        if (rb) rb.linearVelocity = GetDir().normalized * skill.GetRandomSpeed(skillLevel);
        StartCoroutine(LifeCoroutine());
    }
}
