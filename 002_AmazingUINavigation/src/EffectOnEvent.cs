/*
 * A relic that, once applied by a player other than index 1, listens for the game's event-success
 * signal. One second after each signal it applies all its effects, either to every player in the
 * list or only to the first one, depending on allPlayers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Relics/EffectOnEvent", order = 1)]
public class EffectOnEvent : Relic
{
    [SerializeReference] public List<BaseEffect> effects = new List<BaseEffect>();
    public bool allPlayers;

    public override void ApplyRelic(Actor actor) {
        if ((actor as Player).playerIndex == 1) {
            return;
        }
        GameManager.Instance.onEventSucess.AddListener(OnEventSucess);
    }

    public void OnEventSucess()
    {
        Debug.Log("Evento sucesso");
        // The coroutine runs on the players manager because a ScriptableObject cannot start
        // coroutines itself.
        PlayersManager.Instance.StartCoroutine(Corou());
    }
    public IEnumerator Corou()
    {
        yield return new WaitForSeconds(1);

        if (allPlayers)
        {
            foreach (var player in PlayersManager.Instance.playerList)
            {

                foreach (var effect in effects)
                {
                    effect.Apply(player);
                }

            }
        }
        else
        {
            foreach (var effect in effects)
            {
                effect.Apply(PlayersManager.Instance.playerList[0]);
            }

        }

      
    }
}
