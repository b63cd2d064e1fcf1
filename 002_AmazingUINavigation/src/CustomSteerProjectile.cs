/*
 * Fires a projectile that keeps turning as it flies and can trail a second skill. Initialize picks
 * the steering side from timesUsed and attackIndex. It then rotates info.dir by random noise,
 * radial spread and angleOffset, sets velocity and facing, and starts the trail and life
 * coroutines. FixedUpdate turns the velocity each physics step by localAngularSpeed, can reshape
 * speed with speedCurve, and keeps the sprite aligned to the motion. The launched flag holds
 * FixedUpdate off until Initialize runs and is cleared again in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomSteerProjectile : Projectile
{
    [Header("Steer")]
    public float angularSpeed;
    public float angularAcceleration;
    public float visualAngleOffset;
    public float angleOffset;
    public bool alternateInitialFlipState;
    public bool flipDirectionOnOddAttacks;
    public bool useSpeedCurve;
    public AnimationCurve speedCurve;
    public float speedMultiplierByAttackIndex;

    [Header("Trail Skill")]
    public SkillStruct skillZ;

    private float launchSpeed;   // set at launch
    private float localAngularSpeed; // current effective angular speed
    private bool flipped;  // inverts the steering direction
    private bool launched; // true after Initialize completes, resets on OnDisable
    float t;
    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        StopAllCoroutines();

        // Visual
        FadeIn();
        ScaleIn();
        col.enabled = true;

        // With alternateInitialFlipState, even timesUsed values start flipped, so successive casts
        // steer to alternating sides.
        flipped = alternateInitialFlipState ? info.timesUsed % 2 == 0 : false;

        // Toggles the side again for even attackIndex values, so with this option on, neighbouring
        // projectiles in one volley steer opposite ways.
        if (flipDirectionOnOddAttacks && info.attackIndex % 2 == 0)
            flipped = !flipped;

        // Base physics reset
        rb.linearVelocity = Vector2.zero;

        // Offset — rotate direction by ±randomOffet/2
        float offsetRad = skill.randomOffet * Mathf.Deg2Rad;
        // Picks a random angle within plus or minus half of randomOffet and applies a 2D rotation
        // matrix; randomOffet 20 gives up to ±10 degrees.
        float noise = UnityEngine.Random.Range(-offsetRad / 2f, offsetRad / 2f);
        float cos = Mathf.Cos(noise);
        float sin = Mathf.Sin(noise);
        Vector2 dir = new Vector2(
            info.dir.x * cos - info.dir.y * sin,
            info.dir.x * sin + info.dir.y * cos
        );

        if (skill.radial)
        {
            // Spreads a volley evenly around the circle: quantity 4 puts projectiles 90 degrees
            // apart, so attackIndex 2 is turned 180 degrees.
            float maxAngle = 360f / info.quantity;                  // quantity = number of projectiles
            float indexAngle = info.attackIndex * maxAngle;

            dir = Utils.RotateVector(dir, indexAngle, leftDir: true);
        }

        if (angleOffset != 0)
            dir = Utils.RotateVector(dir, angleOffset, leftDir: !flipped);

        // Later projectiles in a volley go faster: a base speed of 10 with attackIndex 2 and
        // multiplier 0.5 gives 11.
        launchSpeed = info.skill.GetRandomSpeed(0) + (info.attackIndex * speedMultiplierByAttackIndex);
        rb.linearVelocity = dir * launchSpeed;
        float zAngle = Vector2.SignedAngle(Vector2.up, dir);
        transform.eulerAngles = Vector3.forward * zAngle;

        // Init angular speed, inverted when flipped
        localAngularSpeed = angularSpeed * (flipped ? -1f : 1f);

        // Trail skill
        launched = true;

        StartCoroutine(SpawnTrailProjectile());

        t = 0;
        StartCoroutine(LifeCoroutine());
    }

    void FixedUpdate()
    {
        if (!launched) return;

        Vector2 vel = rb.linearVelocity;
        Vector2 forwardDir = vel.normalized;

        // Accelerate angular speed over time
        if (angularAcceleration != 0)
            localAngularSpeed += angularAcceleration * Time.fixedDeltaTime * (flipped ? -1 : 1);

        if (useSpeedCurve)
        {
            // t is clamped to the skill time so the curve is sampled on 0..1; with time 2 and t at
            // 1 it reads speedCurve at 0.5.
            t += Time.fixedDeltaTime;
            if (t > skill.GetTime(skillLevel)) t = skill.GetTime(skillLevel);
            vel = vel.normalized * launchSpeed * speedCurve.Evaluate(t / skill.GetTime(skillLevel));
        }

        // Rotate velocity direction and preserve speed
        float radian = localAngularSpeed * Time.fixedDeltaTime;
        // forwardDir was taken before the speed curve, so only the direction turns here; the
        // magnitude comes from vel, curved or not.
        rb.linearVelocity = Utils.RotateVector(forwardDir, radian, leftDir: true).normalized * vel.magnitude;

        // Sync visual rotation to velocity direction
        float zAngle = Vector2.SignedAngle(Vector2.up, rb.linearVelocity);
        transform.eulerAngles = Vector3.forward * (zAngle + visualAngleOffset);
    }

    IEnumerator SpawnTrailProjectile()
    {
        if (skillZ == null || skillZ.skill == null)
            yield break;

        for (int i = 0; i < skillZ.skill.GetQuantity(0); i++)
        {
            SpawnProjectile(skillZ, transform.position);
            yield return new WaitForSeconds(skillZ.skill.GetDelayBetween(0));
        }
    }
    void OnDisable()
    {
        launched = false;
    }
}
