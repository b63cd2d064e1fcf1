/*
 * Drives an enemy along movimentDir until it is within surroundRadius of the player, then orbits
 * the player each physics step. The orbit direction is rerolled on enable and on each entry into
 * the radius, and orbiting either spirals inward or pulls back toward the radius.
 */
using UnityEngine;

public class SurroundMoviment : Moviment
{
    public float surroundRadius = 5f;
    public float orbitSpeed = 30f;
    public float spiralMultiplier = 1f;
    public Actor actor;
    public bool isSurrounding;
    public bool spiralInward;
    bool clockWise;
    void OnEnable()
    {
        clockWise = RandomUtils.ExBool(0.5f);
    }
    void Awake()
    {
        this.actor = GetComponent<Actor>();
    }
    void FixedUpdate()
    {
        MovimentUpdate();
    }
    public void MovimentUpdate()
    {
        Enemy _actor = actor as Enemy;
        if (_actor == null)
        {
            return;
        }
        var velocidadeAtual = actor.status.GetSpeed();
        Vector2 forwardDir = actor.movimentDir.normalized;

        if (actor.lockMovimentInput)
        {
            return;
        }
        if (actor.CanMove())
        {

            // Compares squared distances to skip a square root: with radius 5 the enemy orbits
            // once the squared distance is 25 or less.
            float distPlayer = (transform.position - _actor.player.transform.position).sqrMagnitude;

            if (distPlayer > surroundRadius * surroundRadius)
            {
                actor.SetVelocity(forwardDir * velocidadeAtual);
                isSurrounding = false;
            }
            else
            {
                if (!isSurrounding)
                {
                    isSurrounding = true;
                    clockWise = RandomUtils.ExBool(0.5f);
                }

                OrbitAroundPlayer(_actor.player.transform);
            }
        }
        else
        {
            actor.LockRigidbody();

        }
    }

    void OrbitAroundPlayer(Transform player)
    {
        var velocidadeAtual = actor.status.GetSpeed();
        Vector2 toPlayer = (Vector2)(player.position - transform.position);
        Vector2 centripetalDir = toPlayer.normalized;

        // The tangential part ignores actor speed: with orbitSpeed 30 and a 0.02 s fixed step its
        // length is 30 × 0.02 × 0.33, about 0.2.
        Vector2 tangential = Vector2.Perpendicular(centripetalDir) * (clockWise ? 1 : -1) * orbitSpeed * Time.fixedDeltaTime * 0.33f;
        Vector2 radial = Vector2.zero;
        if (spiralInward)
        {
            radial = centripetalDir * velocidadeAtual * 0.3f * spiralMultiplier;
        }
        else
        {
            // Positive outside the radius, pulling inward, and negative inside, pushing outward;
            // distance 6 with radius 5 gives deviation 1.
            float deviation = Vector2.Distance(transform.position, player.position) - surroundRadius;
            radial = centripetalDir * deviation * velocidadeAtual * Time.fixedDeltaTime;
        }
        var velocity = tangential + radial;
        actor.SetVelocity(velocity);
    }
}
