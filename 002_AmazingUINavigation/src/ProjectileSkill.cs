using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Skills/ProjectileSkill", order = 1)]
public class ProjectileSkill : Skill
{
    public override void Activate(SkillActivateInfo info)
    {
        base.Activate(info);
        SpawnProjectile(info, info.dir);
    }

    /// <summary>
    /// Spawns the prefab at the caster's center and initializes it. Projectile subclasses move and
    /// despawn themselves; a plain Projectile is sent straight along dir for the skill's time.
    /// </summary>
    protected Projectile SpawnProjectile(SkillActivateInfo info, Vector2 dir)
    {
        GameObject instance = SimplePool.Spawn(projectilePrefab.gameObject, info.own.center.position, projectilePrefab.transform.rotation);
        Projectile projectile = instance.GetComponent<Projectile>();
        // Despawn turned the collider off in this pooled object's last life; subclasses that start
        // without it turn it off again in Initialize.
        Collider2D collider = instance.GetComponent<Collider2D>();
        if (collider) collider.enabled = true;
        info.dir = dir;
        projectile.Initialize(info);
        if (projectile.GetType() == typeof(Projectile))
        {
            if (projectile.rb) projectile.rb.linearVelocity = projectile.GetDir().normalized * GetRandomSpeed(info.skillLevel);
            projectile.StartCoroutine(projectile.LifeCoroutine());
        }
        return projectile;
    }
}
