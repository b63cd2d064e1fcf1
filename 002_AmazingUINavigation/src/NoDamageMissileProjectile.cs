/*
 * Fires a pooled projectile along the activation direction, or toward the first enemy returned by
 * GetNearestEnemies, then adds a random angular offset and a radial or cone spread for multi-shot
 * skills. Initialize sets the velocity and rotation and starts either the lifetime coroutine or
 * the boomerang coroutine. FixedUpdate can reshape speed with a curve. Update spins a boomerang
 * and, once BoomerangCorou clears ida, pulls it back to the owner. OnTriggerEnter2D screens
 * targets before calling OnHitCall and Hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoDamageMissileProjectile : Projectile
{
    public float velocidadeVolta;
    public float velocidadeRotacao;
    public bool boomerang;
    private bool ida;
    public bool closest;
    public bool deactiveAnimatorOnHit = false;
    public DettachableParticle dettachableParticle;
    public bool colliderStateOnInitialize = true;
    public bool speedByCurve = false;
    [SerializeField]
    private AnimationCurve speedCurve;

    Vector3 direction;
    public bool ownerChild;

    void FixedUpdate()
    {
        // The curve value multiplies direction, which already carries the random speed; with a
        // lifetime of 3 s and a fadeOutTime of 1 s, an elapsedTime of 1 gives percent 0.5.
        if (speedByCurve == false) return;

        float time = skill.GetTime(skillLevel);
        float timeWithoutFade = time - skill.fadeOutTime;
        float percent = elapsedTime / timeWithoutFade;
        float speed = speedCurve.Evaluate(percent);
        rb.linearVelocity = direction * speed;
    }
    public void Update()
    {

        if (boomerang)
        {
            Vector3 rotToEnd = transform.rotation.eulerAngles;
            float newZ = rotToEnd.z + velocidadeRotacao * Time.deltaTime;

            transform.rotation = Quaternion.Euler(rotToEnd.x, rotToEnd.y, newZ);

            if (!ida)
            {
                // A boomerang whose owner is gone has nowhere to return, so it despawns shortly
                // instead.
                if (owner == null)
                {
                    StartCoroutine(Despawn(0.1f));
                    return;
                }

                Vector3 p = owner.center.position;

                // Velocity is zeroed every frame so that physics does not work against the
                // MoveTowards pull back to the owner.
                rb.linearVelocity = Vector3.zero;
                transform.position = Vector3.MoveTowards(transform.position, p, velocidadeVolta * Time.deltaTime);

                // Squared distance 0.04 means the projectile is within 0.2 units of the owner's
                // center.
                if ((transform.position - p).sqrMagnitude < 0.04f)
                {
                    StartCoroutine(Despawn(0.1f));
                }
            }
        }

    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        // ida stays true during the outgoing phase; only BoomerangCorou sets it false.
        ida = true;

        StopAllCoroutines();

        col.enabled = colliderStateOnInitialize;

        rb.linearVelocity = Vector3.zero;

        if (ownerChild)
        {
            if (owner)
            {
                this.transform.SetParent(owner.center);
            }

        }

        float angleMax, randomAngle, cos, sin;
        Vector2 addV;

        if (closest)
        {
            List<Enemy> enemies = new List<Enemy>();

            enemies = Singleton<GameManager>.Instance.GetNearestEnemies(4, info.own.transform.position);

            if (enemies.Count > 0)
            {
                // Aims at the first entry of the list; if the list is empty, a random unit
                // direction is used instead.
                info.dir = (enemies[0].transform.position - info.own.transform.position).normalized;
            }
            else
            {
                info.dir = Random.insideUnitCircle.normalized;
            }
        }

        angleMax = skill.randomOffet * Mathf.Deg2Rad;
        // The offset is centred on the aim direction: randomOffet 30 gives an angle between -15
        // and 15 degrees.
        randomAngle = Random.Range(-angleMax / 2, angleMax / 2);

        cos = Mathf.Cos(randomAngle);
        sin = Mathf.Sin(randomAngle);

        // A standard 2D counter-clockwise rotation of info.dir by randomAngle, scaled by the
        // random speed.
        addV = new Vector2(info.dir.x * cos - info.dir.y * sin, info.dir.x * sin + info.dir.y * cos) * skill.GetRandomSpeed(skillLevel);

        if (skill.radial)
        {
            // Radial shots split 360 degrees evenly; with quantity 4, the shot at attackIndex 2 is
            // turned 180 degrees.
            float angleStep = 360f / info.quantity;
            float radialAngle = info.attackIndex * angleStep;
            addV = RotateVector(addV, radialAngle);
        }

        if (skill.cone)
        {
            // A single shot gets no cone spread, which also avoids dividing by zero; with
            // coneAngle 60 and quantity 3, the shots turn -30, 0 and 30 degrees.
            if (info.quantity > 1)
            {
                float coneAngle = skill.coneAngle;
                float step = coneAngle / (info.quantity - 1);
                float initialAngle = -coneAngle / 2 + info.attackIndex * step;
                addV = RotateVector(addV, initialAngle);
            }
        }

        direction = addV;

        rb.linearVelocity = addV;

        if (skill.randomRotation == true)
        {
            float randomRotationAngle = Random.Range(0f, 360f);
            Quaternion rotation = Quaternion.Euler(0f, 0f, randomRotationAngle);
            transform.rotation = rotation;
        }
        else if (skill.alignDirection == true)
        {
            // Atan2(x, y) measures the angle clockwise from up and is negated for the z rotation,
            // so velocity (1, 0) gives -90 degrees before skill.angle is added.
            float angle = Mathf.Atan2(addV.x, addV.y) * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, -angle + skill.angle));
            transform.rotation = rotation;
        }


        if (boomerang)
        {
            StartCoroutine(BoomerangCorou());
        }
        else
        {
            StartCoroutine(LifeCoroutine());
        }
    }
    private Vector2 RotateVector(Vector2 vector, float angle, bool clockwise = true)
    {
        // Clockwise is the default and negates the angle, so positive angles turn the vector
        // clockwise.
        float direction = clockwise ? -1f : 1f;
        float radianAngle = angle * Mathf.Deg2Rad * direction;
        float x = vector.x * Mathf.Cos(radianAngle) - vector.y * Mathf.Sin(radianAngle);
        float y = vector.x * Mathf.Sin(radianAngle) + vector.y * Mathf.Cos(radianAngle);
        return new Vector2(x, y);
    }
    protected IEnumerator BoomerangCorou()
    {
        // After GetFadeAfter seconds the outgoing phase ends and Update begins the return.
        yield return new WaitForSeconds(skill.GetFadeAfter(skillLevel));


        ida = false;
    }

    public override void OnTriggerEnter2D(Collider2D collision)
    {
        if (canHit == false)
            return;

        Actor targetActor = collision.gameObject.GetComponent<Actor>();
        if (targetActor == null)
            return;
        if (hits <= 0)
            return;
        if (targetActor.status.IsDead())
            return;
        if (targetActor.npc == true)
        {
            return;
        }
        if (targetActor.ivulnerable)
            return;
        if (targetActor.damaged)
            return;

        int targetTeam = targetActor.team;
        // A projectile without an owner is compared against team -1.
        int ownerTeam = owner != null ? owner.team : -1;
        if (targetTeam == ownerTeam)
            return;

        if (deactiveAnimatorOnHit)
        {
            Animator anim = GetComponent<Animator>();
            if (anim)
            {
                anim.enabled = false;
            }
        }

        // Only targets that pass every check above reach OnHitCall and Hit.
        OnHitCall(owner, targetActor, skill, activateInfo);
        Hit();

        if (dettachableParticle)
        {
            dettachableParticle.PlayAndDettach();
        }

    }
}
