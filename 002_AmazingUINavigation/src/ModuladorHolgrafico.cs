/*
 * Makes a projectile look like an enemy type. When enabled, it picks one at random from the
 * recorded enemy deaths, or the first enemy of the first wave if none are recorded, and copies its
 * shadow, animator and collider shape. Each frame it mirrors the sprite to match the projectile's
 * velocity.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class ModuladorHolgrafico : MonoBehaviour
{
    public ChaserProjectile projectile;

    public PokemonScriptable actorInfo;

    public Transform shadow;
    public Animator anim;
    public SpriteRenderer rend;

    public bool facingRight = false;
    public bool facingDown = false;

    private void Awake()
    {
        projectile = GetComponent<ChaserProjectile>();
    }

    private void OnEnable()
    {
        actorInfo = null;

        // With no deaths recorded yet, the first enemy of the first wave is used.
        if (Singleton<StatisticsManager>.Instance.statisticsData.enemy_death_data.Count <= 0)
        {
            actorInfo = Singleton<GameManager>.Instance.stage.waves[0].enemies[0].enemy;
        } else
        {
            actorInfo = Singleton<StatisticsManager>.Instance.statisticsData.enemy_death_data.GetRandomElement().enemyInfo;
        }
        
        if (actorInfo == null)
        {
            // If no enemy data is found, the object is destroyed instead of being left blank.
            Destroy(gameObject);
            return;
        }

        shadow.localPosition = actorInfo.status.shadowPosition;
        shadow.localScale = actorInfo.status.shadowScale;

        if (actorInfo.status.shadowSprite != null)
            shadow.GetComponent<SpriteRenderer>().sprite = actorInfo.status.shadowSprite;

        anim.runtimeAnimatorController = actorInfo.skins[actorInfo.currentSkin];

        var col = GetComponent<CircleCollider2D>();
        // The collider takes the enemy's radius and offset, so the hit area matches the borrowed
        // look.
        col.radius = actorInfo.status.radius;
        col.offset = actorInfo.status.offset;
    }

    private void Update()
    {
        // Update does nothing until an appearance has been chosen.
        if (actorInfo == null) return;
        
        Vector2 dir = projectile.rb.linearVelocity;

        FlipControl(dir);
    }

    public void FlipControl(Vector2 aimDir)
    {
        // The 0.1 dead zone stops horizontal flipping when the movement is nearly vertical. The
        // vertical facing changes at any sign change of y.
        if (facingRight && aimDir.x < -0.1f) FlipHor();
        if (!facingRight && aimDir.x > 0.1f) FlipHor();
        if (!facingDown && aimDir.y < 0) FlipVer();
        if (facingDown && aimDir.y > 0) FlipVer();
        // The animator's Vertical value is -1 when the sprite faces down and 1 when it faces up.
        anim.SetFloat("Vertical", facingDown ? -1 : 1);
    }

    public void FlipHor()
    {
        facingRight = !facingRight;
        // flipX turns on while facing right.
        rend.flipX = facingRight;
    }

    public void FlipVer()
    {
        facingDown = !facingDown;
    }
}
