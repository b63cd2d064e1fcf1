/*
 * A chaser that locks onto a random player and drives its 2D rigidbody toward them, alternating
 * attack and rest phases of attackTime and restTime seconds. While attacking, its speed grows with
 * distance beyond minDistance. The sprite flips to face the target, and red-line particles speed
 * up as it closes in. Touching any player zeroes their HP and kills them; a dead target is
 * replaced, and the component disables itself when none is left.
 */
using DG.Tweening;
using UnityEngine;
public class RelentlessFollower : MonoBehaviour
{
    [SerializeField] private float followSpeed = 1;

    [SerializeField] private SpriteRenderer mainVisuals;
    [SerializeField] private ParticleSystem redLinesPS;

    [SerializeField] private float minDistance = 2;
    [SerializeField] private float distanceMultiplier = 5;
    [SerializeField] private float attackTime = 10;
    [SerializeField] private float restTime = 10;

    private ParticleSystem.MainModule redLinesPSmain;
    private Player target;
    private bool lookingRight;
    private bool attacking;
    private float stateT;

    private Rigidbody2D rb2d;

    private void OnEnable()
    {
        rb2d = GetComponent<Rigidbody2D>();

        if (redLinesPS)
        {
            redLinesPSmain = redLinesPS.main;
            // Lines start still; FixedUpdate only raises their speed while inside minDistance.
            redLinesPSmain.startSpeed = 0;
        } 
    }


    private void Start()
    {
        // Setup runs one second later through DOTween; until then target is null and FixedUpdate
        // does nothing.
        DOVirtual.DelayedCall(1, Setup);
    }

    private void Setup()
    {
        if (!PlayersManager.Instance)
        {
            return;
        }
        
        target = PlayersManager.Instance.GetRandomCharacter();

        if(target == null)
        {
            return;
        }

        // lookingRight starts false, so passing true makes the first flip actually apply.
        UpdateLookingDirection(true);
        SetAttackingState(true);
    }

    private void SetAttackingState(bool value)
    {
        stateT = 0;
        attacking = value;
    }

    private void UpdateLookingDirection(bool lookRight)
    {
        if (lookingRight == lookRight)
        {
            return;
        }
        
        lookingRight = lookRight;

        if (mainVisuals)
        {
            mainVisuals.flipX = lookingRight;
        }
    }

    private void Update()
    {
        if (target && target.status.IsDead())
        {
            target = PlayersManager.Instance.GetRandomCharacter();

            if (target == null)
            {
                enabled = false;
                return;
            }
        }
    }

    private void FixedUpdate()
    {
        if (target == null)
        {
            return;
        }

        Vector2 direction = target.transform.position - transform.position;
        Vector2 normalized = direction.normalized;

        UpdateLookingDirection(normalized.x > 0);

        stateT += Time.deltaTime;

        if(attacking && stateT > attackTime)
        {
            SetAttackingState(false);
        }

        if (!attacking && stateT > restTime)
        {
            SetAttackingState(true);
        }

        float speed = followSpeed;

        if (attacking && direction.magnitude > minDistance)
        {
            // Example: followSpeed 1, minDistance 2, multiplier 5 and distance 4 give 1 × (4 − 2 +
            // 1) × 5 = 15; the +1 keeps the factor from dropping toward zero just past
            // minDistance.
            speed *= (direction.magnitude - minDistance + 1) * distanceMultiplier;
        }

        rb2d.linearVelocity = normalized * speed * Time.fixedDeltaTime;

        if (redLinesPS)
        {
            float trialSpeed = 0;
            var trialPSmain = redLinesPS.main;

            if (direction.magnitude < minDistance)
            {
                // Example: minDistance 2 and distance 0.5 give t = 0.75, so start speed is 2 +
                // 0.75 × 6 = 6.5; at or beyond minDistance it stays 0.
                trialSpeed = Mathf.Lerp(2f, 8f, ((minDistance - direction.magnitude) / minDistance));
            }

            trialPSmain.startSpeed = trialSpeed;
        }
    }

    private void OnDisable()
    {
        if (rb2d)
        {
            rb2d.linearVelocity = Vector2.zero;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Player player = collision.gameObject.GetComponent<Player>();
        if (player != null)
        {
            player.status.currentHp = 0;
            player.Death(false);
        }
    }
}
