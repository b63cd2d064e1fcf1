/*
 * Makes an enemy self-destruct near its player. After being enabled, it finds the Enemy two levels
 * up the hierarchy. Each frame it measures the distance to the player and starts Explode once the
 * player is within triggerDistance. Explode grows the inner warning circle, flashes the outer one
 * and caps the enemy's speed, then fires the skill and kills the enemy.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class KamikazeBehavior : MonoBehaviour
{
    private Enemy enemy;
    private float distance;

    public float triggerDistance;
    public bool exploding = false;
    public float explodingTime;
    public float maxSpeedExploding;
    public SkillStruct skill;
    public SpriteRenderer outerCircle;
    public SpriteRenderer innerCircle;

    /// <summary>
    /// Resets tweens, visuals and state so a re-enabled object starts from scratch.
    /// </summary>
    private void OnEnable()
    {
        outerCircle.DOKill();
        innerCircle.transform.DOKill();
        outerCircle.color = Color.clear;
        innerCircle.transform.localScale = Vector3.zero;

        enemy = null;
        exploding = false;
        StopAllCoroutines();

        // The lookup runs 0.2 s later, and until then enemy is null, so Update does nothing. An
        // object without an Enemy grandparent destroys itself.
        DOVirtual.DelayedCall(0.2f, () =>
        {
            enemy = transform.parent.parent.GetComponent<Enemy>();
            if (enemy == null)
                Destroy(gameObject);
        });
    }

    void Start(){
    }

    // Update is called once per frame
    void Update()
    {
        if (!enemy) return;

        if (enemy.player != null) {
            distance = Vector2.Distance(transform.position, enemy.player.transform.position);
            // The exploding flag is set synchronously when Explode starts, so a second coroutine
            // is never started.
            if (distance <= triggerDistance && !exploding) {
                StartCoroutine(Explode());
            }
        }
        

        if(exploding){
            enemy.rb.linearVelocity = Vector2.ClampMagnitude(enemy.rb.linearVelocity, maxSpeedExploding);
        }

    }

    public IEnumerator Explode()
    {
        enemy.anim.SetBool("Skill", true);
        exploding = true;
        innerCircle.transform.DOScale(1, explodingTime).SetEase(Ease.Linear);
        yield return outerCircle.DOColor(Color.red, 0.3f).WaitForCompletion();
        // The yoyo loop runs without end; the DOKill in OnEnable stops it when the object is
        // reused.
        outerCircle.DOColor(Color.white, 0.1f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(explodingTime);
        enemy.NewAttack(skill, false);
        enemy.Death(true);
    }
}
