/*
 * An enemy skill that jumps the enemy to a random spot near its player. The spot comes from
 * GameManager.GetRandomPosition around the player within radius. It is pulled back to maxDistance
 * when out of range, or always pushed out to maxDistance when overshoot is set. A point that is
 * moved must also pass IsPositionValid, or the skill ends before anything visible happens. The
 * rest follows JumpToEnemySkill: marker, locks, facing, charge wait, visual jump plus tween.
 * onEndSkill then fires right on landing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Splines;
using Object = UnityEngine.Object;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ScriptableObjects/Skills/JumpToPlayerSkill", order = 1)]
public class JumpToPlayerSkill : Skill
{
    [Header("Jump skill params")] public float radius = 2f;
    public float maxDistance = 6f;
    public float chargeTime = 2f;
    public float jumpTime = 1f;
    public float jumpHeight = 1f;
    public float afterTime = 0.5f;
    public bool normalized;
    public bool overshoot; // to player position
    public float locationAreaScale = 1f;
    public AnimationCurve jumpCurve;
    public SkillStruct onEndSkill;
    public GameObject location;
    
    public override void Activate(SkillActivateInfo info)
    {
        info.own.StartCoroutine(Jump(info));
    }
    
    public IEnumerator Jump(SkillActivateInfo info)
    {
        Enemy eny = info.own as Enemy;
        // Owners that aren't Enemy end the coroutine with no effect.
        if (eny == null)
        {
            yield break;
        }
        
        Vector3 point = GameManager.Instance.GetRandomPosition(eny.player.transform.position, radius, normalized, true, 0.1f);

        float distance = Vector3.Distance(eny.transform.position, point);
        
        // With overshoot the distance is forced even when the point is closer. Example: a point 2
        // units away with maxDistance 6 ends up 6 units from center, past the chosen spot.
        if (overshoot)
        {
            distance = maxDistance;
        }
         
        if (distance > maxDistance || overshoot)
        {
            distance = maxDistance;
            Vector3 direction = (point - eny.center.position).normalized;
            point = eny.center.position + direction * distance;
            // This runs before the marker and the locks, so a rejected point leaves no trace. A
            // point that was never moved isn't checked here.
            if (!GameManager.Instance.IsPositionValid(point, 0.1f))
            {
                yield break;
            }
        }
        
        if (location)
        {
            GameObject spawnedLocation = SimplePool.Spawn(location, point, Quaternion.identity);
            spawnedLocation.SetActive(true);
            SkillTargetArea skillTargetArea = spawnedLocation.GetComponent<SkillTargetArea>();
            if (skillTargetArea)
            {
                skillTargetArea.Setup(chargeTime + jumpTime, locationAreaScale);
            }
        }

        // afterTime only lengthens the locks; this coroutine never waits for it.
        eny.LockMove(jumpTime + chargeTime + afterTime);
        eny.LockAim(jumpTime + chargeTime + afterTime);
        
        eny.LookAt(point - eny.center.position);
        yield return new WaitForSeconds(chargeTime);

        eny.DoVisualJump(jumpHeight, jumpTime, jumpCurve);
        yield return eny.transform.DOMove(point, jumpTime).WaitForCompletion();

        if (onEndSkill != null && onEndSkill.skill != null)
        {
            // The level isn't assigned here, so onEndSkill keeps whatever skillLevel it already
            // holds.
            eny.NewAttack(onEndSkill);
        }
    }
}
