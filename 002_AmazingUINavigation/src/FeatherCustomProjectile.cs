/*
 * Makes the feather fly at a player instead of along the owner's aim. It first drifts backward at
 * a random angle, as the base class does. It then picks a random character and targets a point on
 * the line from the owner's center in that player's direction. It can turn to face that point,
 * then tweens there and despawns.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class FeatherCustomProjectile : FeatherProjectile
{
    public bool rotateToAim = true;

    protected override IEnumerator ProjectileBehavior()
    {
        float spread = skill.randomOffet * Mathf.Deg2Rad;
        float rand = UnityEngine.Random.Range(-spread / 2f, spread / 2f);
        float cos = Mathf.Cos(rand), sin = Mathf.Sin(rand);
        
        // Clears any rotation left on the object, because this variant runs no spin tween during
        // the backward drift.
        transform.rotation = Quaternion.identity;
        
        Vector2 dEnd = new Vector2(activateInfo.dir.x * cos - activateInfo.dir.y * sin,
                activateInfo.dir.x * sin + activateInfo.dir.y * cos).normalized;
        Vector2 dir = -dEnd;
        
        transform.DOMove(transform.position + (Vector3)dir * speed * reverseDuration, reverseDuration);
        
        yield return new WaitForSeconds(reverseDuration);
        Vector2 dirPlayer = (Singleton<PlayersManager>.Instance.GetRandomCharacter().transform.position - transform.position).normalized;

        Vector2 targetPos = (Vector2)activateInfo.own.center.position + (dirPlayer) * skill.GetTime(skillLevel);

        if (rotateToAim)
        {
            float angle = Mathf.Atan2(dirPlayer.x, dirPlayer.y) * Mathf.Rad2Deg;
            // The extra 180 degrees turns the sprite the opposite way from the base class's
            // heading for the same direction.
            Quaternion targetRot = Quaternion.Euler(new Vector3(0f, 0f, -angle + skill.angle + 180));
            transform.rotation = targetRot;
        }

        yield return transform.DOMove(targetPos, frontMoveTime).SetEase(ease).WaitForCompletion();
        yield return Despawn(despawnDuration);
    }
}
