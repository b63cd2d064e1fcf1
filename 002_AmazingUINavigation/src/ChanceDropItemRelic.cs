/*
 * For any player whose index is not 1, waits one second and then subscribes to the game manager's
 * enemy-killed event. Each kill rolls against chance and, unless the enemy is a boss, spawns a
 * random item from itens slightly above the enemy's center.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/ChanceDropItemRelic", order = 1)]
public class ChanceDropItemRelic : Relic
{
    public List<GameObject> itens = new List<GameObject>();
    [Range(0, 1)] public float chance = 0.33f;

    public override void ApplyRelic(Actor actor)
    {
        var player = actor as Player;

        if (player.playerIndex == 1)
            return;

        player.StartCoroutine(wait());
    }

    public IEnumerator wait()
    {
        yield return new WaitForSeconds(1);
        Singleton<GameManager>.Instance.onKilledEnemy.AddListener(OnKilledEnemy);
    }

    public void OnKilledEnemy(Enemy enemy)
    {
        Debug.Log(2);
        if (Utils.RandomChance(chance))
        {
            // The boss check comes after the roll, so a boss kill can win the roll and still drop
            // nothing.
            if (enemy.boss) return;
            SimplePool.Spawn(itens.GetRandomElement(), enemy.center.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
        }
    }
}
