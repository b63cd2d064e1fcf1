/*
 * Runs a coin-flip loop, started only for player index 0, while any player is alive. The loop
 * stops for good once the coin store can't cover cost for each alive player. Whenever elapsedTime
 * reaches skillTime, each alive player in turn gets a coin showing either its win child or its
 * lose child. After 1.5 seconds a win spawns the visual and applies every effect, while a loss
 * takes cost money from that player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/CoinFlipRelic", order = 1)]
public class CoinFlipRelic : Relic
{
    public float skillTime;
    public float elapsedTime;
    public GameObject coinPrefab;
    public int cost = 10;

    [SerializeReference]
    public List<BaseEffect> effects = new();

    public override void ApplyRelic(Actor actor)
    {
        var player = ((Player)actor);
        if (player.playerIndex != 0)
        {
            return;
        }
        Singleton<PlayersManager>.Instance.StartCoroutine(Life());
    }

    public IEnumerator Life()
    {
        // elapsedTime is a field stored on the asset, so it is reset here to start each run from
        // zero.
        elapsedTime = 0f;
        while (Singleton<PlayersManager>.Instance.ListAlivePlayers().Count > 0)
        {
            elapsedTime += Time.deltaTime;
            // Example: cost 10 with two alive players needs 20 coins, otherwise the loop ends.
            if (!Singleton<DataCarrier>.Instance.HasCoins(cost * Singleton<PlayersManager>.Instance.ListAlivePlayers().Count))
            {
                break;
            }
            if (elapsedTime >= skillTime)
            {
                foreach (Player play in Singleton<PlayersManager>.Instance.ListAlivePlayers())
                {
                    var win = Utils.RandomChance(0.5f);

                    var coin = SimplePool.Spawn(coinPrefab, play.center.position, Quaternion.identity).transform;

                    coin.SetParent(play.center);

                    coin.GetChild(0).gameObject.SetActive(win);
                    coin.GetChild(1).gameObject.SetActive(!win);

                    // The wait is per player and elapsedTime does not advance during it, so a
                    // round with two players takes 3 seconds before the timer restarts.
                    yield return new WaitForSeconds(1.5f);

                    if (win == true)
                    {
                        SpawnVisual(play);

                        foreach (var item in effects)
                        {
                            item.Apply(play);
                        }
                    }
                    else
                    {
                        play.SetMoney(-cost);
                    }

                    // The coin is unparented before it goes back to the pool, so it does not stay
                    // attached to the player.
                    coin.SetParent(null);
                    SimplePool.Despawn(coin.gameObject);
                }

                // The timer restarts after the whole round, so the next round starts skillTime
                // after the last flip finishes.
                elapsedTime = 0f;
            }
            yield return null;
        }
    }
}
