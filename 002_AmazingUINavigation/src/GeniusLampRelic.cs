/*
 * When a player other than index 1 applies this relic, it picks three waves evenly spread across
 * the stage and listens for new waves. When one of those waves starts, it shows the visual on the
 * first player and waits delay seconds. It then spawns itensPerActivation pickups around that
 * player, each drawn from the money list with 40% odds and otherwise from the xp list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/GeniusLampRelic", order = 1)]
public class GeniusLampRelic : Relic
{
    public List<int> waves = new List<int>();
    public int itensPerActivation = 50;
    public float delay = 4;

    public List<GameObject> moneyItens;
    public List<GameObject> xpItens;
    public override void ApplyRelic(Actor actor)
    {
        if ((actor as Player).playerIndex == 1)
        {
            return;
        }

        GameManager.Instance.onNewWave.AddListener(OnNewWave);

        GetEquidistantWaves(GameManager.Instance.stage.waves.Count, 3);
    }

    public void OnNewWave()
    {
        if (waves.Contains(GameManager.Instance.currentWave) == false) { return; }
        Player player = PlayersManager.Instance.playerList[0];
        if (player == false)
        {
            return;
        }
        player.StartCoroutine(SpawnItemsRoutine(player));
    }


    private IEnumerator SpawnItemsRoutine(Player player)
    {
     
        SpawnVisual(PlayersManager.Instance.playerList[0]);

        yield return new WaitForSeconds(delay);

        for (int i = 0; i < itensPerActivation; i++)
        {
            GameObject item = SimplePool.Spawn(GetRandomItem(), GameManager.Instance.GetRandomPosition(PlayersManager.Instance.playerList[0].transform.position, 24, false,true, 0.1f), Quaternion.identity);
            EffectItem effectItem = item.GetComponent<EffectItem>(); 



        }
    }

    void GetEquidistantWaves(int maxWave, int count)
    {
        waves.Clear();

        for (int i = 1; i <= count; i++)
        {
            // Example: a 10-wave stage with count 3 gives 2.5, 5 and 7.5. Mathf.RoundToInt rounds
            // halves to the even integer, so the waves are 2, 5 and 8.
            int wave = Mathf.RoundToInt((float)i / (count + 1) * maxWave);
            waves.Add(wave);
        }

      
    }


    public GameObject GetRandomItem()
    {
        if (Random.value < 0.4f)
        {
            return moneyItens.GetRandomElement();
            
        }
        else
        {
            return xpItens.GetRandomElement();
        }
    }
}
