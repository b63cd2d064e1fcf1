/*
 * Applied only by player index 0, this relic waits for the bosses-spawned signal. It then runs a
 * loop on the players manager while any boss remains in the current boss list. Every cooldown
 * seconds the loop picks a random boss and spawns a random item from itens at a random position
 * within radius of it, passing the normalized and ground flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PirateRelic", menuName = "ScriptableObjects/Relics/PirateRelic", order = 1)]
public class PirateRelic : Relic
{
    public float cooldown;
    public float elapsedTime;
    public float radius;
    public bool ground;
    public bool normalized;

    public List<GameObject> itens = new List<GameObject>();

    public override void ApplyRelic(Actor actor)
    {
        if (((Player)actor).playerIndex != 0)
        {
            return;
        }

        GameManager.Instance.onBossesSpawned.AddListener(OnBossesSpawn);

    }

    public void OnBossesSpawn()
    {
            Debug.Log(1);
        PlayersManager.Instance.StartCoroutine(Life());
    }

    public IEnumerator Life()
    {
        SpawnVisual(PlayersManager.Instance.playerList[0]);

        // The timer is a field on the shared asset, so without this reset a value left from an
        // earlier run would shorten the first wait.
        elapsedTime = 0;
        Debug.Log(1);
        while (GameManager.Instance.actualBoss.Count > 0)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= cooldown)
            {
                Enemy actor = GameManager.Instance.actualBoss.GetRandomElement();
                Vector3 position = GameManager.Instance.GetRandomPosition(actor.transform.position, radius, normalized, ground, 0.1f);
                SimplePool.Spawn(itens.GetRandomElement(), position, Quaternion.identity);

                elapsedTime = 0;
            }
            yield return null;
        }

        Debug.Log(2);

    }
}
