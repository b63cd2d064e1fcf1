/*
 * Environmental hazard that, on each enable, moves to a random point within 4.5 units of the
 * GameManager player's center. It then damages any living Actor from another team that enters its
 * trigger.
 */
using UnityEngine;

public class EnvDamage : MonoBehaviour
{
    public bool randomAroundPlayer;
    public int team;
    public int damage;

    void OnEnable()
    {
        Vector2 targetPosition = (Vector2)Singleton<GameManager>.Instance.player.center.position + Random.insideUnitCircle * 4.5f;
        transform.position = targetPosition;   
    }

    public virtual void OnTriggerEnter2D(Collider2D collision)
    {
        Actor targetActor = collision.gameObject.GetComponent<Actor>();
        if (targetActor == null)
            return;

        if (team != targetActor.team && !targetActor.status.IsDead())
        {
            targetActor.GetDamage(new DamageInfo() { damage = damage });
        }
    }
}
