/*
 * Turns a projectile into a ball: when it hits, it stops, spawns the location object, and jumps to
 * a ground point picked from its owner's center. Near the end of the jump, a player touching it
 * can kick it along the owner's aim at a random skill speed. This also re-enables hitting. Every
 * tween is tagged with this object, so OnEnable can kill them all.
 */
using DG.Tweening;
using UnityEngine;

public class MossyBall : MonoBehaviour
{
    bool canKick;

    public float kickForce = 5;
    public float jumpPower = 2;
    public float jumpTime = 0.4f;

    public NoDamageMissileProjectile projectile;
    public BaseShadow baseShadow;

    public GameObject location;

    Tween tween;

    void Awake()
    {
        baseShadow = GetComponentInChildren<BaseShadow>();
        projectile = GetComponent<NoDamageMissileProjectile>();
        projectile.onHit += Skill;
    }

    void OnEnable()
    {
        projectile.canHit = true;
        // Logs how many tagged tweens were killed.
        Debug.Log(DOTween.Kill(this));
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Actor>() is not Player) return;
        if (canKick)
        {
            Vector2 dir = new Vector2(projectile.owner.aimDir.x, projectile.owner.aimDir.y) * projectile.skill.GetRandomSpeed(projectile.skillLevel);
            projectile.rb.linearVelocity = dir;
            projectile.canHit = true;
        }
    }

    void Skill(Actor owner, Actor target, Skill skill, SkillActivateInfo activateInfo)
    {
        projectile.canHit = false;
        Vector2 dir = Singleton<GameManager>.Instance.GetRandomGroundPosition(owner.center.position, 1);

        projectile.rb.linearVelocity = Vector2.zero;

        SimplePool.Spawn(location, dir, location.transform.rotation);

        transform.DOJump(dir, jumpPower, 1, jumpTime).SetEase(Ease.Linear).SetId(this);
        baseShadow?.OnJump(dir, jumpTime, 1);

        // The kick window opens at 75% of the jump, and CanKick closes it after the remaining 25%;
        // with jumpTime 0.4, kicks count from 0.3s to 0.4s.
        DOVirtual.DelayedCall(jumpTime * 0.75f, () => { CanKick(); }).SetId(this);
    }

    public void CanKick()
    {
        canKick = true;
        DOVirtual.DelayedCall(jumpTime * 0.25f, () => { canKick = false; }).SetId(this);
    }
}
