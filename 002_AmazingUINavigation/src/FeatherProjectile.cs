/*
 * Drives a feather that first drifts and spins backward, then darts to a point ahead of its owner.
 * Initialize stops any coroutine left from earlier use, fades and scales the object in, enables
 * its collider and starts ProjectileBehavior. Subclasses override ProjectileBehavior to change the
 * flight.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class FeatherProjectile : Projectile
{
    public float reverseDuration = 1f;
    public float speed = 10f;

    public float rotationSpeed = 360;

    public float frontMoveTime = 0.7f;
    
    public float despawnDuration = 0.01f;

    public Ease ease = Ease.InQuart;
    
    public override void Awake()
    {
        base.Awake();
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);
        StopAllCoroutines();
        FadeIn();
        ScaleIn();

        col.enabled = true;

        StartCoroutine(ProjectileBehavior());
    }

    protected virtual IEnumerator ProjectileBehavior()
    {
        // randomOffet is the full spread in degrees, so 30 gives a random angle within ±15°. The
        // next lines apply it as a 2D rotation to the cast direction, then reverse it.
        float spread = skill.randomOffet * Mathf.Deg2Rad;
        float rand = UnityEngine.Random.Range(-spread / 2f, spread / 2f);
        float cos = Mathf.Cos(rand), sin = Mathf.Sin(rand);

        Vector2 dEnd = new Vector2(activateInfo.dir.x * cos - activateInfo.dir.y * sin,
                activateInfo.dir.x * sin + activateInfo.dir.y * cos).normalized;
        Vector2 dir = -dEnd;
        
        transform.DOMove(transform.position + (Vector3)dir * speed * reverseDuration, reverseDuration);
        transform.DORotate(new Vector3(0, 0, rotationSpeed*reverseDuration), reverseDuration, RotateMode.FastBeyond360);
        
        yield return new WaitForSeconds(reverseDuration);

        Vector2 targetPos = (Vector2)activateInfo.own.center.position + owner.aimDir.normalized * skill.GetTime(skillLevel);

        Vector2 pointDir = (targetPos - (Vector2)transform.position).normalized;
        // Atan2(x, y) measures clockwise from +Y, so (0,1) gives 0 and (1,0) gives 90. Negating it
        // converts to Unity's counter-clockwise z, and then skill.angle is added.
        float angle = Mathf.Atan2(pointDir.x, pointDir.y) * Mathf.Rad2Deg;
        Quaternion targetRot = Quaternion.Euler(new Vector3(0f, 0f, -angle + skill.angle));
        transform.rotation = targetRot;

        yield return transform.DOMove(targetPos, frontMoveTime).SetEase(ease).WaitForCompletion();
        yield return Despawn(despawnDuration);
    }
}
