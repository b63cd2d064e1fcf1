/*
 * Relic that marks some spawned enemies as wanted. When applied to any player but index 1, it
 * listens for enemy spawns. Each spawn that passes the chance roll gets the status upgrade, the
 * wanted material, full HP and a death listener. When a wanted enemy dies, XP items are scattered
 * around it and every living player is healed.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/WantedRelic", order = 1)]
public class WantedRelic : Relic
{
    [Range(0, 1)]
    public float chance;
    [SerializeField] public Material materialWanted;

    public StatusUpgrade statusUpgrade;
    public Vector2 xpQuantity;
    public float healAmmount = 5;
    public List<Enemy> wantedEnemies = new List<Enemy>();
    public override void ApplyRelic(Actor actor)
    {
        base.ApplyRelic(actor);

        if ((actor as Player).playerIndex == 1)
            return;

        // Player 1 does not subscribe, so each spawn is rolled once, not once per player.
        GameManager.Instance.onSpawnEnemy.AddListener(OnSpawnEnemy);
    }

    public void OnSpawnEnemy(Enemy enemy)
    {
        if(Utils.RandomChance(chance))
        {
            statusUpgrade.Apply(enemy);
            enemy.rend.material = materialWanted;
            enemy.SetFullHp();
            enemy.onDeath.AddListener(Status_onDeath);
            wantedEnemies.Add(enemy);
        }
    }   

    private void Status_onDeath(Actor actor)
    {
        // The float overload of Random.Range is used and then truncated. Example: xpQuantity (2,
        // 5) yields 2 to 4 items, or 5 only when exactly 5 is returned.
        int xpQuantityAmmount = (int)Random.Range(xpQuantity.x, xpQuantity.y);

        for (int i = 0; i < xpQuantityAmmount; i++)
        {
            GameObject myXp = SimplePool.Spawn(GameManager.Instance.GetXPItem(), actor.transform.position, Quaternion.identity);
            if (myXp.GetComponent<Item>() != null)
            {
                // Picks a point exactly one unit from the death position in a random direction,
                // then jumps the item there with height 0.5 over 1 s.
                Vector2 pos = Random.insideUnitCircle.normalized * 1 + (Vector2)actor.transform.position;
                myXp.transform.DOJump(pos, 0.5f, 1, 1f, false);
            }
        }

        foreach (var item in PlayersManager.Instance.ListAlivePlayers())
        {
            item.Heal(healAmmount,true);
        }

        // Unsubscribes so this enemy's later death events don't drop more XP.
        actor.onDeath.RemoveListener(Status_onDeath);
    }
}
