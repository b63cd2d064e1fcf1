/*
 * Projectile that, on each initialization, clears old coroutines, restarts its fade and scale-in,
 * enables its collider and stops its body. It then tweens its transform along a DOTween spiral
 * around Z and starts its life coroutine. Separately, Update spins it around Z at
 * velocidadeRotacao degrees per second whenever that value is positive.
 */
using DG.Tweening;
using UnityEngine;

public class SpiralProjectile : Projectile
{
    public float velocidadeRotacao;
    public float vibrato;

    public override void Awake()
    {
        base.Awake();
    }

    public void Update()
    {
        // Adiciona rotação constante no eixo Z
        if (velocidadeRotacao > 0)
        {
            // Rebuilding from the current Euler angles keeps X and Y while adding this frame's Z
            // step.
            var eulerAngles = transform.rotation.eulerAngles;
            float newZ = eulerAngles.z + velocidadeRotacao * Time.deltaTime;
            transform.rotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y, newZ);
        }
    }

    public override void Initialize(SkillActivateInfo info)
    {
        base.Initialize(info);

        // Pooled objects are reused, so coroutines from a previous launch are stopped before the
        // new life coroutine starts.
        base.StopAllCoroutines();
        FadeIn();
        ScaleIn();
        col.enabled = true;
        rb.linearVelocity = Vector2.zero;

        float angleRad = skill.randomOffet * Mathf.Deg2Rad;
        // Jitter: a randomOffet of 30 gives a random rotation between -15 and 15 degrees.
        float randomAngle = Random.Range(-angleRad / 2, angleRad / 2);
        float cosA = Mathf.Cos(randomAngle);
        float sinA = Mathf.Sin(randomAngle);

        Vector3 direction = new Vector2(
            info.dir.x * cosA - info.dir.y * sinA,
            info.dir.x * sinA + info.dir.y * cosA
        );

        if (skill.radial == true)
        {
            // Example: quantity 4 gives 90 degrees per shot, so attackIndex 2 is turned 180
            // degrees clockwise.
            var angForEach = 360f / info.quantity;

            var angle = info.attackIndex * angForEach;

            direction = RotateVector(direction, angle, true);
        }

        // Duration comes from skill.GetTime and speed from GetRandomSpeed at skillLevel. Vibrato
        // is passed as the spiral frequency, with depth 1 and linear easing.
        transform.DOSpiral(skill.GetTime(skillLevel), Vector3.forward, SpiralMode.ExpandThenContract, skill.GetRandomSpeed(skillLevel), vibrato, 1f).SetEase(Ease.Linear);

        StartCoroutine(LifeCoroutine());
    }

    /// <summary>
    /// Standard 2D rotation, where clockwise negates the angle. Example: (0,1) turned 90 degrees
    /// clockwise becomes (1,0).
    /// </summary>
    private Vector2 RotateVector(Vector2 vector, float angle, bool clockwise)
    {
        float direction = clockwise ? -1f : 1f;
        float radians = angle * Mathf.Deg2Rad * direction;

        float cos = Mathf.Cos(radians);
        float sin = Mathf.Sin(radians);

        float x = vector.x * cos - vector.y * sin;
        float y = vector.x * sin + vector.y * cos;

        return new Vector2(x, y);
    }


}
