/*
 * Spawns the melee hit object near the owner and then chooses where it sits and what it follows.
 * It spawns at the owner's center, offset by dir scaled per axis, and is initialized with info. An
 * owner with a Support component can move it onto the support's owner or parent it to either
 * actor. Otherwise it can be parented to the owner and added to the owner's visuals.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ScriptableObjects/Skills/MeleeSkill", order = 1)]
public class MeleeSkill : Skill
{
    public bool ownerChild;
    public bool rotateToAim;
    public bool suppChild;
    public Vector2 directionMultiplier = new Vector2(0.3f, 0.3f);
    
    public override void Activate(SkillActivateInfo info)
    {
        base.Activate(info);
        // Example: dir (1,0) with multiplier (0.3,0.3) spawns 0.3 units right of center.
        GameObject instance = SimplePool.Spawn(projectilePrefab.gameObject, info.own.center.position + new Vector3(info.dir.x * directionMultiplier.x, info.dir.y * directionMultiplier.y, 0f), Quaternion.identity);
        Projectile projectileInstance = instance.GetComponent<Projectile>();
        // Initialize runs before any move or reparent below, so it sees the offset spawn position.
        projectileInstance.Initialize(info);
        
        Support supp = info.own.GetComponent<Support>();
        if (supp != null && onOwner)
        {
            instance.transform.position = supp.owner.centerRot.position;
        }
        
        if (supp != null)
        {
            // If both ownerChild and suppChild are set, the suppChild parent is applied last and
            // wins.
            if (ownerChild)
            {
                instance.transform.SetParent(rotateToAim ? supp.owner.centerRot: supp.owner.center);
                // A zero local position snaps to the parent and drops the aim offset.
                instance.transform.localPosition = Vector3.zero;
            }
            if (suppChild)
            {
                instance.transform.SetParent(rotateToAim ? supp.centerRot:supp.center);
                instance.transform.localPosition = Vector3.zero;
                instance.transform.localEulerAngles = Vector3.forward * angle;
            }
        }
        else
        {
            if (ownerChild)
            {
                // SetParent keeps world position by default, so here the aim offset survives
                // parenting.
                instance.transform.SetParent(rotateToAim ? info.own.centerRot : info.own.center);
                instance.transform.localEulerAngles = Vector3.forward * angle;
                info.own.visuals.Add(instance.gameObject);
            }
        }
    }
}
