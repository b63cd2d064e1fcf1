/// <summary>
/// Close hit that stays where it was spawned (often parented to its owner) for the skill's time.
/// Reflectors leave it alone.
/// </summary>
public class MeleeeProjectile : Projectile
{
    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);
        // Despawn turned the collider off in this pooled object's last life.
        if (col) col.enabled = true;
        StartCoroutine(LifeCoroutine());
    }
}
