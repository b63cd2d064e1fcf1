/*
 * On initialization, spawns skillZ at a random ground position supplied by GameManager and sets
 * the renderer to white.
 */
using UnityEngine;

public class RandomMapProjectile : Projectile
{
    public SkillStruct skillZ;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        Vector2 randomPosition = Singleton<GameManager>.Instance.GetRandomMapGroundPosition();
        rend.color = Color.white;
        SpawnProjectile(skillZ, randomPosition);
    }

}
