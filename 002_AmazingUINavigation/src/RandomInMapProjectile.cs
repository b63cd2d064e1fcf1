/*
 * On initialization, spawns skillZ once at a random point within range of the owner's centre,
 * pushed dist along the aim direction unless the owner has a Support component.
 */
using UnityEngine;

public class RandomInMapProjectile : Projectile
{
    public SkillStruct skillZ;
    public float range;
    public float dist;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        Support support = owner.GetComponent<Support>();

        Vector2 randomPosition = Random.insideUnitCircle * range
                                    + (Vector2)info.own.center.position
                                    + (support != null ? Vector2.zero : dist * info.own.aimDir);

        rend.color = Color.white;

        SpawnProjectile(skillZ, randomPosition);
    }

}
