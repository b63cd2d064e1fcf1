/*
 * Makes the owner jump onto an enemy, or to a point ahead of its aim, one or more times. Activate
 * starts JumpSequence on the owner. JumpSequence runs Jump jumpsCount times, then waits afterTime
 * and fires onEndSkill each round. Jump picks the landing point and clamps it to maxDistance. It
 * can spawn a marker there, locks movement and aim, faces the point, waits chargeTime, then tweens
 * the owner onto the point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZLinq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Splines;
using Object = UnityEngine.Object;

[CreateAssetMenuAttribute(fileName = "Data", menuName = "ScriptableObjects/Skills/JumpToEnemySkill", order = 1)]
public class JumpToEnemySkill : Skill
{
    [Header("Jump skill params")] public float radius = 2f;
    public float maxDistance = 6f;
    public float chargeTime = 2f;
    public float jumpTime = 1f;
    public float jumpHeight = 1f;
    public float afterTime = 0.5f;
    public int jumpsCount = 1;
    public bool normalized;
    public float locationAreaScale = 1f;
    public AnimationCurve jumpCurve;
    public SkillStruct onEndSkill;
    public GameObject location;

    public override void Activate(SkillActivateInfo info)
    {
        info.own.StartCoroutine(JumpSequence(info));
    }

    IEnumerator JumpSequence(SkillActivateInfo info)
    {
        // A jumpsCount of zero or less does nothing at all.
        for (int i = 0; i < jumpsCount; i++)
        {
            yield return Jump(info);
            // The end skill fires only after this wait, not at the moment of landing.
            yield return new WaitForSeconds(afterTime);
        
            if (onEndSkill != null && onEndSkill.skill != null)
            {
                // This sets the level on the asset's own SkillStruct before each attack.
                onEndSkill.skillLevel = info.skillLevel;
                info.own.NewAttack(onEndSkill);
            }
        }
    }

    IEnumerator Jump(SkillActivateInfo info)
    {
        // The Vector2 cast drops z. Example: owner at (0,0), aim (3,4), radius 2 gives (1.2,1.6).
        Vector3 point = (Vector2)info.own.transform.position + radius * info.own.aimDir.normalized;

        List<Enemy> targets = new List<Enemy>();
        targets = GameManager.Instance.GetNearestEnemies(maxDistance, info.own.transform.position);
        if (targets.Count > 0)
        {
            // The last enemy in the returned list replaces the aim-based point, again with z
            // dropped.
            point = (Vector2)targets[targets.Count-1].transform.position;
        }

        float distance = Vector3.Distance(info.own.transform.position, point);

        // The clamp runs only when the point is out of range, and it steps from center.position.
        // Example: a point 10 units along x with maxDistance 6 becomes center + (6,0,0).
        if (distance > maxDistance)
        {
            distance = maxDistance;
            Vector3 direction = (point - info.own.center.position).normalized;
            point = info.own.center.position + direction * distance;
        }
        
        // Spawn position location

        if (location)
        {
            GameObject spawnedLocation = SimplePool.Spawn(location, point, Quaternion.identity);
            spawnedLocation.SetActive(true);
            SkillTargetArea skillTargetArea = spawnedLocation.GetComponent<SkillTargetArea>();
            if (skillTargetArea)
            {
                // The marker lasts chargeTime + jumpTime, until landing (3 s with the defaults).
                skillTargetArea.Setup(chargeTime + jumpTime, locationAreaScale);
            }
        }
        
        // With the defaults this is 2 + 1 + 0.5 = 3.5 s, so the lock also covers the afterTime
        // wait in JumpSequence.
        float finalTotalTime = chargeTime + jumpTime + afterTime;

        info.own.LockMove(finalTotalTime);
        info.own.LockAim(finalTotalTime);
        
        info.own.LookAt(point - info.own.center.position);
        yield return new WaitForSeconds(chargeTime);

        info.own.DoVisualJump(jumpHeight, jumpTime, jumpCurve);
        // DOMove tweens the transform to the point over jumpTime. Waiting for completion makes
        // JumpSequence's afterTime start at landing.
        yield return info.own.transform.DOMove(point, jumpTime).WaitForCompletion();
    }
}
