/*
 * Applied only by player index 0, this starts a loop on the players manager that runs while any
 * player is alive. Every cooldown seconds it spawns a random item from itens at a random position
 * within radius of a random character, passing the normalized and ground flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/SpawnItemAroundPlayerRelic", order = 1)]
public class SpawnItemAroundPlayerRelic : Relic
{
    public float cooldown;
    public float elapsedTime;
    public float radius;
    public bool ground;
    public bool normalized;

    public List<GameObject> itens = new List<GameObject>();

    public override void ApplyRelic(Actor actor)
    {
        if(((Player)actor).playerIndex != 0)
        {
            return;
        }

        PlayersManager.Instance.StartCoroutine(Life());
      
    }

    public IEnumerator Life()
    {
        // elapsedTime is a public field on the shared asset, so each run zeroes it first.
        elapsedTime = 0;
        while (PlayersManager.Instance.ListAlivePlayers().Count > 0)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= cooldown)
            {
                Player actor = PlayersManager.Instance.GetRandomCharacter();
                Vector3 position = GameManager.Instance.GetRandomPosition(actor.transform.position, radius,normalized,ground, 0.1f);
                SimplePool.Spawn(itens.GetRandomElement(), position, Quaternion.identity);

                elapsedTime = 0;
            }
            yield return null;
        }
    }
}
