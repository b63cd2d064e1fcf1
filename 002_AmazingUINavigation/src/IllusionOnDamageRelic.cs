/*
 * Whenever the owning actor takes damage, it rolls against chance. On success it spawns the
 * illusion at the actor's center, sets it up with the actor's info and aim direction, and makes
 * the actor invulnerable for invulTime seconds.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/IllusionOnDamageRelic", order = 1)]
public class IllusionOnDamageRelic : Relic
{
    [Range(0, 1f)] public float chance = 1;
    public float invulTime = 3;
    Player player;

    public GameObject item;

    public override void ApplyRelic(Actor actor)
    {
        player = (actor as Player);
        
        actor.status.onGetDamage.AddListener(OnGetDamage);
    }

    public void OnGetDamage(float dano, Actor actor)
    {
        if( RandomUtils.ExBool(chance))
        {
            SimplePool.Spawn(item, actor.center.position, Quaternion.identity).GetComponent<IllusionBehavior>().Setup(actor.actorInfo, actor.aimDir);
            actor.Ivulnerability( invulTime);
        }
    }
}
