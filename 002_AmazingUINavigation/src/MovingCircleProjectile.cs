/*
 * Spins a ring of child projectiles around the owner's owner and grows it from MIN_RADIUS to
 * radius while it is held. After holdTime it detaches and flies the whole ring at a random player,
 * steering toward that player until within followRange. Initialize spawns the children, resets the
 * timers and starts the lifetime coroutine; Update follows the holder and calls Launch;
 * FixedUpdate grows the ring or steers it. The attached flag separates the hold phase from the
 * flight phase.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class MovingCircleProjectile : Projectile
{
    [Header("Movement")]
    public float radiusGrowTime = 1.5f;
    public float holdTime = 2f;

    [Header("Steering")]
    public float followRange = 3f;
    public float steerRatio = 0.1f;

    /// <summary>
    /// Starting ring radius; it is also used below as the 0.2-second duration of the child fade
    /// tweens.
    /// </summary>
    const float MIN_RADIUS = .2f;

    public GameObject projectilePrefab;
    public float radius = 2f;
    public float rotationSpeed = 60f;
    public bool lockProjectilesRotation = true;
    public float projectileLocalRotation = 90;
    public bool randomRotationDirection = false;
    public SkillStruct SkillZ;

    /////////////////////////////////////////////

    float rotationDirection;
    float radiusT;
    float holdT;
    float currentRadius;
    bool attached;

    Vector2 launchDirection;
    Transform target;

    Actor ownerRot;

    public override void Awake()
    {
        base.Awake();
    }
    public void Update()
    {

        if (owner != null)
        {
            if (owner.status.IsDead())
            {
                Destroy(this.gameObject);
            }
        }
        transform.Rotate(Vector3.forward * this.rotationSpeed * rotationDirection * Time.deltaTime);

        if (attached)
        {
            // While holding, the ring moves toward ownerRot's center at 100 units per second, so
            // in practice it tracks the holder every frame.
            transform.position = Vector3.MoveTowards(transform.position, ownerRot.center.position, 100 * Time.deltaTime);
            holdT += Time.deltaTime;
            if (holdT > holdTime)
            {
                Launch();
            }
        }


    }

    private void FixedUpdate()
    {
        transform.Rotate(Vector3.forward * this.rotationSpeed * rotationDirection * Time.fixedDeltaTime);

        if (attached)
        {
            radiusT += Time.deltaTime;

            if (radiusT > radiusGrowTime)
            {
                radiusT = radiusGrowTime;
            }
            // The radius eases linearly and stays at radius once radiusT reaches radiusGrowTime;
            // with radius 2 and radiusGrowTime 1.5, after 0.75 s it is Lerp(0.2, 2, 0.5) = 1.1.
            currentRadius = Mathf.Lerp(MIN_RADIUS, radius, radiusT / radiusGrowTime);

            // Each child keeps its angle on the ring and is only pushed out along its own local
            // direction.
            foreach (Transform child in transform)
            {
                Vector2 direction = child.localPosition.normalized;
                child.localPosition = direction * currentRadius;
            }
        }
        else
        {
            // Steer towards target.
            if (steerRatio > 0 && target != null)
            {
                var dirToTarget = (Vector2)(target.position - transform.position);
                // Each step bends launchDirection a steerRatio fraction toward the target; once
                // within followRange the target is dropped and this code stops changing the
                // velocity.
                if (dirToTarget.magnitude > followRange)
                    launchDirection = Vector2.Lerp(launchDirection, dirToTarget.normalized, steerRatio);
                else
                    target = null;
                rb.linearVelocity = launchDirection * skill.GetRandomSpeed();
            }
        }


        

        if (this.lockProjectilesRotation)
        {
            //Lock projectile rotation.
            foreach (Transform child in transform)
            {
                // Resetting each child's world rotation to the prefab's cancels the spin it
                // inherits from the rotating parent.
                child.rotation = this.projectilePrefab.transform.rotation;
            }
        }
    }

    void Launch()
    {
        attached = false;
        transform.parent = null;

        Player target = Singleton<PlayersManager>.Instance.GetRandomCharacter();

        // If no player is found, the ring stays detached with no velocity set here and no steering
        // target.
        if (!target)
            return;

        this.target = target.transform;
        launchDirection = ((Vector2)(this.target.position - transform.position)).normalized;
        rb.linearVelocity = launchDirection * skill.GetRandomSpeed();
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);
        ownerRot = this.owner.GetOwner();
        // Reset before spawning so that new children are placed at MIN_RADIUS and the ring grows
        // from there.
        this.currentRadius = MIN_RADIUS;
        SpawnProjectiles(skill.GetHitsToDestroy(skillLevel));

        // The object returns to SimplePool rather than being destroyed, so a lifetime coroutine
        // from its previous use is stopped here.
        StopAllCoroutines();

        holdT = radiusT = 0;
        attached = true;
        rotationDirection = 1f;
        if (randomRotationDirection)
        {
            rotationDirection = Random.Range(0, 2) == 0 ? 1 : -1;
        }
        StartCoroutine(DestroyCorouX());
    }

    void SpawnProjectiles(int numberOfProjectiles)
    {
        //Remove old projectiles.

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        for (var i = 0; i < numberOfProjectiles; ++i)
        {
            //Calculate rotation.
            float angle = i * Mathf.PI * 2f / numberOfProjectiles;

            Vector3 pos = transform.position + new Vector3(Mathf.Cos(angle) * currentRadius, Mathf.Sin(angle) * currentRadius, 0);
            var newProjectile = SpawnProjectile(SkillZ, pos);
            newProjectile.transform.parent = transform;
            // Each child faces along its spoke plus projectileLocalRotation; a child on the right
            // has SignedAngle(up, right) = -90, so the default 90 gives it 0 degrees.
            newProjectile.transform.localEulerAngles = Vector3.forward * (Vector2.SignedAngle(Vector2.up, newProjectile.transform.localPosition.normalized) + projectileLocalRotation);
            SpriteRenderer s = newProjectile.GetComponent<SpriteRenderer>();
            s.color = Color.clear;
            s.DOColor(Color.white, MIN_RADIUS);
        }
    }
    protected IEnumerator DestroyCorouX()
    {
        // Waits until fadeOutTime before the skill's lifetime ends, fades the children to clear,
        // then returns the object to the pool.
        yield return new WaitForSeconds(skill.GetTime(skillLevel) - skill.fadeOutTime);

        foreach (Transform child in transform)
        {
            child.GetComponent<SpriteRenderer>().DOColor(Color.clear, MIN_RADIUS);
        }
        yield return new WaitForSeconds(MIN_RADIUS);
        SimplePool.Despawn(this.gameObject);
    }

}
