/*
 * Throws this projectile in an arc to a chosen landing point marked by a pooled location object,
 * then spawns SkillZ there and returns to the pool. The root moves straight to the point while
 * projectileChild jumps back to its resting local position, so the visible body arcs over the
 * ground path. One duration drives both tweens and the Animation coroutine that fires SkillZ.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RandonThrowProjectile : Projectile
{
    public Transform projectileChild;
    /// <summary>
    /// Captured in Awake so every throw ends the child at the same local spot.
    /// </summary>
    public Vector3 projectileChildInitialPos;
    public AnimationCurve jumpEase;
    public float jumpTime = 1;
    public float jumpForce = 1;
    public float range;
    public float dist;
    public Vector2 offset = new Vector2(0.108468f, -0.331008f);
    public GameObject location;
    public SkillStruct SkillZ;
    public BaseShadow baseShadow;
    public bool forceInitialFront;
    public bool aimOnPlayer;
    public bool radiusAroundPlayer;
    public bool variantTime;
    public float minJumpTime = 0.2f;

    public override void Awake()
    {
        base.Awake();
        baseShadow = GetComponentInChildren<BaseShadow>();
        projectileChildInitialPos = projectileChild.localPosition;
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        Support support = owner.GetComponent<Support>();

        // The default target lies within range of the owner's centre, pushed dist along the aim
        // unless the owner has a Support component.
        Vector2 randomPosition = Random.insideUnitCircle * range
                                    + (Vector2)info.own.center.position
                                    + (support != null ? Vector2.zero : dist * info.own.aimDir);

        if (aimOnPlayer)
        {
            Enemy enemy = info.own as Enemy;
            if (enemy != null)
            {
                // Aims at the player's centre plus a random offset, then clamps the throw to dist
                // from here. With dist 4 and the player 10 units away, it lands about 4 units
                // toward them.
                if (!radiusAroundPlayer)
                {
                    Vector2 dirPlayer = (Vector2)enemy.player.center.position - (Vector2)transform.position;
                    Vector2 randomDir = Random.insideUnitCircle * range;
                    Vector2 posPlayer = (Vector2)enemy.player.center.position + randomDir - (Vector2)transform.position;

                    posPlayer = Vector2.ClampMagnitude(posPlayer, dist);

                    randomPosition = (Vector2)transform.position + posPlayer;
                }
                else
                {
                    // Lands on a circle of radius range around the player.
                    randomPosition = (Vector2)enemy.player.transform.position + Utils.RotateVector(Vector2.up, UnityEngine.Random.Range(0, 360)) * range;
                }
            }
        }

        // For the first three attack indexes, this overrides any choice above: just behind the
        // centre, halfway along dist, and the full dist along the aim.
        if (forceInitialFront)
        {
            if (info.attackIndex == 0)
            {
                randomPosition = (Vector2)info.own.center.position + -0.1f * info.own.aimDir;
            }

            if (info.attackIndex == 1)
            {
                randomPosition = (Vector2)info.own.center.position + dist / 2 * info.own.aimDir;
            }

            if (info.attackIndex == 2)
            {
                randomPosition = (Vector2)info.own.center.position + dist * info.own.aimDir;
            }
        }

        GameObject baseTarget = SimplePool.Spawn(location, randomPosition, location.transform.rotation);

        if (SkillZ.skill != null)
        {
            SkillZ.skill.upgradeIndexes = new List<int>(skill.upgradeIndexes);
            SkillZ.skill.SetSkillLevel(skillLevel);
            // The target area is sized with SkillZ's scale at this level.
            baseTarget.GetComponent<SkillTargetArea>().Setup(jumpTime, SkillZ.skill.GetScaleMultiplier(skillLevel, info.own));
        }

        float calculateJumpTime = jumpTime;

        // The duration scales with distance over dist, clamped to [minJumpTime, jumpTime]. With
        // jumpTime 1 and dist 4, a 2-unit throw takes 0.5 s, a 0.4-unit throw 0.2 s and a 6-unit
        // throw 1 s.
        if (variantTime)
        {
            float realDistance = Vector2.Distance(transform.position, randomPosition);
            calculateJumpTime = jumpTime * (realDistance / dist);
            calculateJumpTime = Mathf.Clamp(calculateJumpTime, minJumpTime, jumpTime);
        }

        transform.DOMove(randomPosition, calculateJumpTime).SetEase(jumpEase);
        projectileChild.DOLocalJump(projectileChildInitialPos, jumpForce, 1, calculateJumpTime).SetEase(jumpEase);

        FadeIn();
        ScaleIn();
        StartCoroutine(Animation(calculateJumpTime));
    }

    /// <summary>
    /// After the throw, fades out over 0.1 s, spawns SkillZ at the landing point plus offset, and
    /// despawns once the fade is done.
    /// </summary>
    IEnumerator Animation(float jumpTimer)
    {
        yield return new WaitForSeconds(jumpTimer);

        rend.DOColor(Color.clear, 0.1f);

        if (SkillZ.skill != null)
        {
            SpawnProjectile(SkillZ, transform.position + (Vector3)offset);
        }

        yield return new WaitForSeconds(0.1f);
        SimplePool.Despawn(gameObject);
    }
}
